using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers {
    /// <summary>
    /// Handler for Copy SandboxLocation commands
    /// </summary>
    public class CopySandboxLocationCommandHandler : CommandHandler {
        private TreeView parent;
        private SandboxWorkingCopy sandbox;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentUI">parent UI element</param>
        /// <param name="command">command</param>
        public CopySandboxLocationCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command) {
            this.parent = parentUI;
            // The selection is read once, in the constructor. The cast throws if nothing is
            // selected, and it is not refreshed later.
            TreeItem selectedTreeItem = (TreeItem)this.parent.SelectedItem;
            if (selectedTreeItem.Handle is SandboxWorkingCopy) {
                sandbox = selectedTreeItem.Handle as SandboxWorkingCopy;
            }

        }

        /// <summary>
        /// Perform the copy sandbox location operation
        /// </summary>
        /// <param name="sender">command sender</param>
        /// <param name="args">event arguments</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            // This copies DisplayName, which this code treats as the sandbox's path.
            ClipboardUtils.CopyToClipboardAsText(sandbox.DisplayName);
        }

        /// <summary>
        /// Returns the title of the action
        /// </summary>
        public override string ActionTitle {
            get { return "CopySandboxLocation"; }
        }

        /// <summary>
        /// Returns the error message if the work fails.
        /// </summary>
        protected override string ErrorMessage {
            get {
                // The sandbox captured by the constructor is used for the error text as well.
                return string.Format(FilesystemUILibraryResources.COPY_SANDBOX_LOCATON_FAILED_MESSAGE, sandbox.DisplayName);
            }
        }
    }
}
