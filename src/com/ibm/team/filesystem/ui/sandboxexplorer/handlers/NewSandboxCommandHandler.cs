using System;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers {

    /// <summary>
    /// Handler for New Sandbox commands
    /// </summary>
    public class NewSandboxCommandHandler : CommandHandler {
        private TreeView parent;
        private String chosenSandbox;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentUI">parent UI element</param>
        /// <param name="command">command</param>
        public NewSandboxCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command) {
            this.parent = parentUI;
        }

        /// <summary>
        /// Perform the create sandbox operation
        /// </summary>
        /// <param name="sender">command sender</param>
        /// <param name="args">event arguments</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            NewSandboxUtil newSandboxUtil = new NewSandboxUtil(parent);
            // The chosen sandbox is stored so that ErrorMessage can name it if creation fails.
            chosenSandbox = newSandboxUtil.SetASandbox();
        }

        /// <summary>
        /// Returns the title of the action
        /// </summary>
        public override String ActionTitle {
            get {
                return "NewSandbox";
            }
        }

        /// <summary>
        /// Returns the error message if the work fails.
        /// </summary>
        protected override String ErrorMessage {
            get {
                // If creation fails before SetASandbox returns, chosenSandbox is still null and
                // the message is formatted with an empty value.
                return string.Format(FilesystemUILibraryResources.SET_SANDBOX_FAILED_MESSAGE, chosenSandbox);
            }
        }
    }
}
