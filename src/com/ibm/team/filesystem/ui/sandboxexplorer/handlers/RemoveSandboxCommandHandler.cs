/*
 * Removes sandboxes selected in a tree from the sandbox history, and deletes the current sandbox
 * when it is among them. Selected sandboxes that are not current are dropped from their tree
 * collection and from the history manager right away. The current one, matched by display name
 * against the client's current sandbox, waits until the current sandbox helper allows deletion and
 * is then deleted under a blocking progress dialog. Only after a successful delete does the
 * completion callback remove its node and history entry and raise the remove-current-sandbox
 * event. Basic mode switches titles and messages to their work area forms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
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
    /// Handler for Remove Sandbox commands
    /// </summary>
    public class RemoveSandboxCommandHandler : CommandHandler {
        private TreeView parent;
        private SandboxWorkingCopy sandbox;
        /// <summary>
        /// Filled by the out parameter of CanDeleteSandbox and passed on to DeleteSandbox, so it is
        /// set before the operation runs.
        /// </summary>
        private bool closeFileAreasAndSolution;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentUI">parent UI element</param>
        /// <param name="command">remove sandox command</param>
        public RemoveSandboxCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command) {
            this.parent = parentUI;
            // Taken once when the handler is built; RunOperation uses this value for its progress
            // message, not the selected node.
            this.sandbox = SyncCache.Instance.CurrentSandbox;
        }

        /// <summary>
        /// Perform the remove sandbox operation
        /// </summary>
        /// <param name="sender">command sender</param>
        /// <param name="e">event arguments</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e) {
            object source = e.Parameter;
            // Any other parameter type does nothing.
            if (source is CustomTreeView) {
                List<object> selectedItems = ((CustomTreeView)source).GetSelectedItems();
                bool isertingCurrentSandbox = false;
                TreeItem currSandboxItem = null;
                foreach (object selItem in selectedItems) {
                    if (selItem is TreeItem) {
                        TreeItem handle = selItem as TreeItem;
                        if (handle.Handle is SandboxWorkingCopy) {
                            // Compared by display name ignoring case, so paths that differ only in
                            // letter case still count as the current sandbox.
                            if ((handle.Handle as SandboxWorkingCopy).DisplayName.Equals(FilesystemClient.DefaultInstance.CurrentSandbox, StringComparison.OrdinalIgnoreCase)) {
                                isertingCurrentSandbox = true;
                                // If several selected nodes match, the last one is the node passed
                                // to the delete operation.
                                currSandboxItem = handle;
                            } else
                                RemoveSandboxFromHistory(handle);
                        }
                    }
                }
                if (isertingCurrentSandbox) {
                    // When the helper refuses, the current sandbox keeps its node and history
                    // entry, while the other selected sandboxes were already removed in the loop
                    // above.
                    if (!FilesystemClientUIEnvironment.CurrentSandboxHelper.CanDeleteSandbox(parent, out closeFileAreasAndSolution)) {
                        return;
                    }
                    string dialogTitle = IsBasicModeOfOperation() ? FilesystemUILibraryResources.REMOVE_WORKAREA_DIALOG_TITLE : FilesystemUILibraryResources.REMOVE_SANDBOX_DIALOG_TITLE;

                    new OperationRunner<TreeItem, Object>(new ProgressMonitorDialog(parent, dialogTitle)) {
                        IsBlocking = true
                    }.Run(RunOperation, currSandboxItem, RunCompleted);
                }

            }
        }

        /// <summary>
        /// Casts the node's Parent to Collection&lt;TreeItem&gt; to remove the node, then removes
        /// the matching entry from the history manager.
        /// </summary>
        private void RemoveSandboxFromHistory(TreeItem treeItem) {
            ((Collection<TreeItem>)treeItem.Parent).Remove(treeItem);
            SandboxHistoryManager.DefaultInstance.RemoveHistoryEntry(treeItem.Handle as SandboxWorkingCopy);
        }

        /// <summary>
        /// Runs the operation to remove sandbox
        /// </summary>
        /// <param name="treeItem">the tree item to remove</param>
        /// <param name="monitor">the progress monitor for the job</param>
        /// <returns>the results of the operation.</returns>
        protected Object RunOperation(TreeItem treeItem, IProgressMonitor monitor) {
            try {
                string messageFormat = IsBasicModeOfOperation() ? FilesystemUILibraryResources.REMOVE_WORKAREA_MESSAGE : FilesystemUILibraryResources.REMOVE_SANDBOX_MESSAGE;
                // The monitor is given 100 units, and the delete receives 70 of them through a
                // sub-monitor.
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(messageFormat, sandbox.DisplayName), 100);

                FilesystemClientUIEnvironment.CurrentSandboxHelper.DeleteSandbox(closeFileAreasAndSolution, new SubProgressMonitor(monitor, 70));
                return null;
            } catch (Exception e) {
                string errorMessage = IsBasicModeOfOperation() ? FilesystemUILibraryResources.Error_Removing_WorkArea : FilesystemUILibraryResources.REMOVE_SANDBOX_FAILED_MESSAGE;
                // Any failure is rethrown as a CoreException with an error status and the
                // mode-specific message, keeping the original exception as its inner exception.
                throw new CoreException(new Status(Severity.Error, errorMessage), e);
            } finally {
                // Runs on success and on failure, so the monitor is always closed.
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion services after the remove job has completed
        /// </summary>
        /// <param name="treeItem">the treeitem that was removed</param>
        /// <param name="result">the operation results</param>
        /// <param name="isCancelled">true if the job was cancelled</param>
        /// <param name="error">the execption, if one occured</param>
        protected void RunCompleted(TreeItem treeItem, Object result, bool isCancelled, Exception error) {
            // A cancelled run also shows the error dialog, and in both cases the node and history
            // entry stay in place.
            if (isCancelled || error != null) {
                string dialogTitle = IsBasicModeOfOperation() ? FilesystemUILibraryResources.REMOVE_WORKAREA_FAILED_TITLE : FilesystemUILibraryResources.REMOVE_SANDBOX_FAILED_TITLE;
                ExceptionHandler.Handle(ParentControl, dialogTitle, ErrorMessage, error);
                return;
            }
            RemoveSandboxFromHistory(treeItem);
            // Raised only after the node and its history entry are gone.
            SandboxCommonEventsMediator.DefaultInstance.OnRemoveCurrentSandbox(ParentControl);
        }

        /// <summary>
        /// Returns the title of the action
        /// </summary>
        public override String ActionTitle {
            get {
                return "RemoveSandbox";
            }
        }

        /// <summary>
        /// Returns the error message if the work fails.
        /// </summary>
        protected override String ErrorMessage {
            get {
                string errorMessage = IsBasicModeOfOperation() ? FilesystemUILibraryResources.Error_Removing_WorkArea : FilesystemUILibraryResources.REMOVE_SANDBOX_FAILED_MESSAGE;
                return string.Format(errorMessage);
            }
        }

        /// <summary>
        /// Returns whether the client is in basic mode.
        /// </summary>
        private bool IsBasicModeOfOperation() {
            // Read on each call, so every title and message picks up the client's mode at that
            // moment.
            return ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic);
        }
    }
}
