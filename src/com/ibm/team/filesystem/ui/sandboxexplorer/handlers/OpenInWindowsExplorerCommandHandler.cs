using System;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers {

    /// <summary>
    /// Handler for Open In Windows Explorer commands
    /// </summary>
    public class OpenInWindowsExplorerCommandHandler : CommandHandler {
        /// <summary>
        /// The command source.  Used if the action is performed from either the menu or a toolbar button.
        /// </summary>
        public enum CommandSource { CONTEXTMENU, BUTTON, SANDBOX_CONTROL = BUTTON }
        private TreeView parent;
        private String folder;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentUI">parent UI element</param>
        /// <param name="command">command</param>
        public OpenInWindowsExplorerCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command) {
            this.parent = parentUI;
        }

        /// <summary>
        /// Determines whether the Open In Windowns Explorer command is available for the CurrentSandbox in the
        /// Sandbox explorer's "Sandboxes" pane.
        /// </summary>
        /// <param name="sender">command sender</param>
        /// <param name="args">Event argument.  containing the parameter indicating the source of the command</param>
        /// <returns>whether the command can be executed</returns>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            return ResolveFolder(args.Parameter);
        }

        private bool ResolveFolder(Object parameter) {
            folder = null;
            Object commandSource = parameter;
            if (commandSource is CommandSource && ((CommandSource)commandSource) == CommandSource.BUTTON) {
                // The button uses the copy file area, and the command is disabled when that area
                // is null or empty.
                folder = SyncCache.Instance.GetCopyFileArea();
                if (string.IsNullOrEmpty(folder)) {
                    return false;
                }
            } else if (parameter is TreeView) {
                TreeItem treeItem = (parameter as TreeView).SelectedItem as TreeItem;
                if (treeItem != null) {
                    if (treeItem.Handle is SandboxWorkingCopy) {
                        SandboxWorkingCopy sandbox = treeItem.Handle as SandboxWorkingCopy;
                        // The folder is resolved again from the parameter when the command
                        // is performed.
                        folder = sandbox.DisplayName;
                    } else if (treeItem.Handle is SandboxItemWrapper) {
                        SandboxItemWrapper item = treeItem.Handle as SandboxItemWrapper;
                        if (item.Handle is System.IO.DirectoryInfo) {
                            folder = (item.Handle as System.IO.DirectoryInfo).FullName;
                        } else {
                            // Only directories can be opened. A file item disables the command.
                            return false;
                        }
                    }
                }
            }
            // A selection that is not a sandbox or a sandbox item leaves no folder, which
            // disables the command.
            return !string.IsNullOrEmpty(folder);
        }

        /// <summary>
        /// opens in the widows explorer.
        /// </summary>
        /// <param name="sender">command sender</param>
        /// <param name="args">Event argument.  containing the parameter indicating the source of the command</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            if (ResolveFolder(args.Parameter)) {
                Shell32.OpenFolder(folder);
            }
        }

        /// <summary>
        /// Returns the title of the action
        /// </summary>
        public override String ActionTitle {
            get {
                return "OpenInWinExplorer";
            }
        }

        /// <summary>
        /// Returns the error message if the work fails.
        /// </summary>
        protected override String ErrorMessage {
            get {
                return string.Format(FilesystemUILibraryResources.OPEN_IN_WINDOWS_EXPLORER_FAILED_MESSAGE, folder);
            }
        }
    }
}
