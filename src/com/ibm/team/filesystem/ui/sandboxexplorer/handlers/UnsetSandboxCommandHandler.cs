using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers {

    /// <summary>
    /// Handler for Unset Sandbox commands
    /// </summary>
    public class UnsetSandboxCommandHandler : CommandHandler {
        private TreeView parent;
        private SandboxWorkingCopy sandbox;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentUI">parent UI element</param>
        /// <param name="command">unset command</param>
        public UnsetSandboxCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command) {
            this.parent = parentUI;
            // The sandbox is captured when the handler is built and again each time the command
            // runs, so the progress message names the sandbox current at that time.
            this.sandbox = SyncCache.Instance.CurrentSandbox;
        }

        /// <summary>
        /// Perform the unset sandbox operation
        /// </summary>
        /// <param name="sender">command sender</param>
        /// <param name="e">event arguments</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e) {
            CustomTreeView tree = e.Parameter as CustomTreeView;

            if (tree != null) {
                // This cast throws if the selected item is not a TreeItem. The item is passed
                // through to the callbacks, but the unset itself works on the current sandbox.
                TreeItem selectedItem = (TreeItem)tree.SelectedItem;

                // The helper may refuse, for example after asking the user, and then nothing is
                // changed.
                if (!FilesystemClientUIEnvironment.CurrentSandboxHelper.CanDisconnectSandbox(parent)) {
                    return;
                }

                string dialogTitle = IsBasicModeOfOperation() ? FilesystemUILibraryResources.UNSET_WORKAREA_DIALOG_TITLE : FilesystemUILibraryResources.UNSET_SANDBOX_DIALOG_TITLE;
                this.sandbox = SyncCache.Instance.CurrentSandbox;

                new OperationRunner<TreeItem, Object>(new ProgressMonitorDialog(parent, dialogTitle)) {
                    // IsBlocking keeps the UI waiting until the unset finishes, so no other
                    // command can act on a sandbox that is halfway disconnected.
                    IsBlocking = true
                }.Run(RunOperation, selectedItem, RunCompleted);
            }

        }

        /// <summary>
        /// Runs the operation to unset the sandbox
        /// </summary>
        /// <param name="treeItem">the tree item to remove</param>
        /// <param name="monitor">the progress monitor for the job</param>
        /// <returns>the results of the operation.</returns>
        protected Object RunOperation(TreeItem treeItem, IProgressMonitor monitor) {
            try {
                string messageFormat = IsBasicModeOfOperation() ? FilesystemUILibraryResources.UNSET_WORKAREA_MESSAGE : FilesystemUILibraryResources.UNSET_SANDBOX_MESSAGE;
                // The total is 100 units and the unset uses 70 of them. Done in the finally block
                // closes out the rest, on success and on failure.
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(messageFormat, sandbox.DisplayName), 100);

                FilesystemClientUIEnvironment.CurrentSandboxHelper.UnsetSandbox(new SubProgressMonitor(monitor, 70));
                return null;
            } catch (Exception e) {
                string errorMessage = IsBasicModeOfOperation() ? FilesystemUILibraryResources.Error_Removing_WorkArea : FilesystemUILibraryResources.REMOVE_SANDBOX_FAILED_MESSAGE;
                // Any failure is rewrapped as a CoreException with a mode-specific message, so the
                // completion callback receives it as its error.
                throw new CoreException(new Status(Severity.Error, errorMessage), e);
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion services after the unset sandbox operation has completed
        /// </summary>
        /// <param name="treeItem">the treeitem that was removed</param>
        /// <param name="result">the operation results</param>
        /// <param name="isCancelled">true if the job was cancelled</param>
        /// <param name="error">the execption, if one occured</param>
        protected void RunCompleted(TreeItem treeItem, Object result, bool isCancelled, Exception error) {
            // A cancellation also goes to the error dialog, even though error may be null in that
            // case.
            if (isCancelled || error != null) {
                string dialogTitle = IsBasicModeOfOperation() ? FilesystemUILibraryResources.UNSET_WORKAREA_FAILED_TITLE : FilesystemUILibraryResources.UNSET_SANDBOX_FAILED_TITLE;
                ExceptionHandler.Handle(ParentControl, dialogTitle, ErrorMessage, error);
                return;
            }
        }

        /// <summary>
        /// Returns the title of the action
        /// </summary>
        public override String ActionTitle {
            get {
                return "UnSetSandbox";
            }
        }

        /// <summary>
        /// Returns the error message if the work fails.
        /// </summary>
        protected override String ErrorMessage {
            get {
                string errorMessage = IsBasicModeOfOperation() ? FilesystemUILibraryResources.Error_Disconnecting_WorkArea: FilesystemUILibraryResources.Error_Disconnecting_Sandbox;
                return string.Format(errorMessage);
            }
        }

        /// <summary>
        /// Returns whether the client is in basic mode.
        /// </summary>
        private static bool IsBasicModeOfOperation() {
            // In Basic mode the resource strings say work area; in any other mode they say
            // sandbox.
            return ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic);
        }
    }
}
