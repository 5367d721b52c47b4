/*
 * Command that opens a local path through ShellBrowserUtils with pending changes shown. It is
 * always executable and never raises CanExecuteChanged.
 */
using System.Windows.Input;
using System;
using com.ibm.team.foundation.ui.explorer.utils.interop;

namespace com.ibm.team.explorer.notification.commands {
    public class PendingChangesCommand : ICommand {
        public bool CanExecute(object parameter) {

            return true;
        }

        public event EventHandler CanExecuteChanged {
            // Handlers are dropped, since CanExecute never changes its answer.
            add {}
            remove {}
        }

        public void Execute(object parameter) {
            // Non-string, null or empty parameters are ignored without error.
            string localpath = parameter as string;
            if (!string.IsNullOrEmpty(localpath)) {
                ShellBrowserUtils.OpenWithPendingChanges(localpath);
            }
        }
    }
}
