using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    using com.ibm.team.scm.ui.resources;
    using System.Collections.Generic;

    /// <summary>
    /// Command Handler for removing a RepositoryWorkspace
    /// </summary>
    class DeleteRepositoryWorkspaceCommandHandler : DeleteWorkspaceFunctions
    {

        public DeleteRepositoryWorkspaceCommandHandler(TreeView parentUI) : base(parentUI)
        {
        }

        /// <summary>
        /// Determine if the command should be enabled
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">CanExecuteRoutedEventArgs</param>
        public void CmdCanExecute_DeleteWorkspace(object sender, CanExecuteRoutedEventArgs e)
        {
            object obj = e.Parameter;
            if (obj is TreeView)
            {
                TreeView treeView = (TreeView)obj;

                TreeItem selectedItem = (TreeItem)treeView.SelectedItem;

                if (selectedItem != null && selectedItem.Handle is WorkspaceWorkingCopy)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// Execute the Delete Workspaces command
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        public void CmdExecuted_DeleteWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            // The per-workspace lists below are filled in step with workspaces, so index i in each
            // refers to workspaces[i]; DeleteWorkspaces relies on that pairing.
            object obj = e.Parameter;
            bool canDelete = true;
            bool containsOpenProjects = false;
            // Determine if the shared location for workspaces is in the workbench area
            string shareLocationRoot = FilesystemClient.DefaultInstance.CurrentSandbox;
            if (obj is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)obj;
                List<object> selectedItems = treeView.GetSelectedItems();
                List<WorkspaceWorkingCopy> workspaces = new List<WorkspaceWorkingCopy>();
                List<bool> canDeleteList = new List<bool>();
                List<bool> hasPendingChangesList = new List<bool>();
                List<bool> hasOutgoingChangesList = new List<bool>();
                numberOfWorkspacesOutgoingChanges = 0;
                numberOfWorkspacesPendingChanges = 0;
                foreach (object selectedItem in selectedItems)
                {
                    if (selectedItem is ScmTreeItem)
                    {
                        ScmTreeItem item = selectedItem as ScmTreeItem;
                        WorkspaceWorkingCopy workspace = ((TreeItem)item).Handle as WorkspaceWorkingCopy;
                        // Check for null in case the selected item is of a Sandbox type
                        if (workspace != null)
                        {
                            workspaces.Add(workspace);
                            bool canDeleteWorkspace = true;
                            bool hasOutgoingChanges = false;
                            bool hasUnresolvedChanges = false;
                            // Determine if any part of the selection intersects with the open project
                            bool selectionContainsOpenProjects = SelectionContainsOpenProjects(workspace);
                            // Determine if this workspace is potentially dependent on the workbench
                            canDeleteWorkspace = shareLocationRoot == null || ((!selectionContainsOpenProjects) && (!IsWorkspaceTracked (workspace)));
                            // Outgoing and unresolved changes are only checked for workspaces that
                            // cannot be deleted directly, so the change counters never count a
                            // freely deletable workspace.
                            if (!canDeleteWorkspace)
                            {
                                hasOutgoingChanges = WorkspaceOperationHandlerUtils.HasOutgoingChanges(workspace);
                                if (hasOutgoingChanges)
                                    numberOfWorkspacesOutgoingChanges++;
                                hasUnresolvedChanges = WorkspaceOperationHandlerUtils.HasUnresolvedChanges(workspace);
                                if (hasUnresolvedChanges)
                                    numberOfWorkspacesPendingChanges++;
                            }
                            canDeleteList.Add(canDeleteWorkspace);
                            hasOutgoingChangesList.Add(hasOutgoingChanges);
                            hasPendingChangesList.Add(hasUnresolvedChanges);
                            // One workspace loaded in the open solution is enough to mark the
                            // whole selection.
                            containsOpenProjects |= selectionContainsOpenProjects;
                            if (!canDeleteWorkspace)
                                canDelete = false;
                        }
                    }
                }
                bool userConfirmedDelete = false;
                // Nothing but sandboxes or other items was selected, so there is nothing to
                // confirm or delete; the event is then left unhandled.
                numberOfSelectedWorkspaces = workspaces.Count;
                if (numberOfSelectedWorkspaces == 0)
                    return;
                // If not referencing the workbench root then simply delete the workspaces
                if (canDelete)
                {
                    //If there are no dependencies to the deleted workspaces, then don't prompt the user about deleting the files
                    //in the workbench and simply confirm that they want to delete the workspace.
                    string message = ScmUILibrary_VSResources.CONFIRM_DELETE_WORKSPACE_MESSAGE;
                    if (numberOfSelectedWorkspaces > 1)
                        message = string.Format(ScmUILibrary_VSResources.CONFIRM_DELETE_WORKSPACES_MESSAGE, numberOfSelectedWorkspaces);
                    MessageBoxResult result = MessageDialog.OkCancel(ScmUILibrary_VSResources.CONFIRM_DELETE_TITLE,
                            message, MessageBoxResult.Cancel);
                    if (result == MessageBoxResult.OK)
                         userConfirmedDelete = true;
                }
                else
                {
                    // At least one workspace depends on the workbench, so the unload-and-delete
                    // prompt replaces the simple confirmation.
                    userConfirmedDelete = ConfirmUnloadAndDeleteWorkspace (treeView);
                }

                // Each confirmation runs only while the previous one was accepted; cancelling any
                // of them stops the delete.
                if (userConfirmedDelete)
                {
                    // Confirm pending changes
                    if (numberOfWorkspacesPendingChanges > 0)
                    {
                        userConfirmedDelete = ConfirmLoseUnresolvedChanges ();
                    }
                    // Confirm outgoing changes
                    if (userConfirmedDelete && numberOfWorkspacesOutgoingChanges > 0)
                    {
                        userConfirmedDelete = ConfirmLoseOutgoingChanges ();
                    }
                    // Delete the workspaces
                    if (userConfirmedDelete)
                    {
                        // The solution is closed at most once, and only when some undeletable
                        // workspace exists and the selection touches the open solution; closing
                        // happens before any deletion starts.
                        int count = 0;
                        bool solutionClosed = false;
                        foreach (WorkspaceWorkingCopy workspace in workspaces)
                        {
                            if (!canDeleteList[count] &&  containsOpenProjects && !solutionClosed)
                            {
                                // Close the solution
                                ScmUtil.CloseSolution();
                                solutionClosed = true;
                            }
                            count++;
                        }
                        DeleteWorkspaces(workspaces, shareLocationRoot, canDeleteList);
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Returns true when a solution is open inside a copy file area and the given workspace has
        /// a component loaded there. An empty solution directory or one outside any copy file area
        /// yields false.
        /// </summary>
        private bool SelectionContainsOpenProjects(WorkspaceWorkingCopy workspace)
        {
            // Check if the workspace is in the shared area
            string solutionRoot = ScmUtil.GetSolutionDirectory();
            if (String.IsNullOrEmpty(solutionRoot))
                return false;
            // The solution directory could be one step outside of the sync folder so query to see if there is
            string workbenchRoot = FilesystemClient.DefaultInstance.GetCopyFileArea(solutionRoot);
            if (String.IsNullOrEmpty(workbenchRoot))
                return false;
            List<LoadedComponent> loadedComponents = SyncCache.Instance.GetLoadedComponents();
            foreach (LoadedComponent loadedComponent in loadedComponents)
            {
                if (workspace.DTO.ItemId.Equals(loadedComponent.workspaceItemId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
