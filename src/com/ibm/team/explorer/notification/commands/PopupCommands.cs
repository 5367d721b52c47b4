/*
 * Creates one PendingChangesCommand in the static constructor and exposes it as a static property,
 * so every caller shares that instance.
 */
using System.Windows.Input;

namespace com.ibm.team.explorer.notification.commands {
    class PopupCommands {

        private static ICommand showPendingChanges;

        static PopupCommands() {
            showPendingChanges = new PendingChangesCommand();
        }

        public static ICommand ShowPendingChanges {
            get {
                return showPendingChanges;
            }
        }
    }
}
