/*
 * Runs the delete-workspace command for the simple workspace tree. The can-execute handler enables
 * the command only when the tree's single SelectedItem has a WorkspaceWorkingCopy handle. The
 * executed handler works on the full multi-selection from CustomTreeView. For each workspace it
 * decides whether the workspace is tracked under the current sandbox, and counts tracked ones with
 * outgoing or unresolved changes in inherited fields. It then chains up to three confirmation
 * prompts. Only when every prompt is accepted does it pass the workspaces and their per-item flags
 * to DeleteWorkspaces.
 */
namespace com.ibm.team.scm.ui.handlers
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Collections.Generic;

    using com.ibm.team.filesystem.client;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.scm.ui.util;

    /// <summary>
    /// Simplified CommandHandler for deleting workspaces in the Simple WorkspaceMgmt UI
    /// </summary>
    public class SimpleDeleteWorkspaceCommandHandler : DeleteWorkspaceFunctions
    {
        DependencyObject parent;

        /// <summary>
        /// Passes the tree to the base class and swaps in the simple-UI text for the base class's
        /// loaded-workspace confirmation message.
        /// </summary>
        public SimpleDeleteWorkspaceCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
            DeleteLoadedWorkspaceMessage = com.ibm.team.scm.ui.resources.SCMUILibraryResources.SimpleDeleteLoadedWorkspaceMessage;
        }

        /// <summary>
        /// Looks only at the tree's single SelectedItem, while the executed handler reads every
        /// selected item, so a multi-selection is enabled or disabled by its focused item alone.
        /// </summary>
        public void CmdCanExecute_DeleteWorkspace(object sender, CanExecuteRoutedEventArgs e)
        {
            Object p = e.Parameter;
            if (p is TreeView)
            {
                TreeView tv = (TreeView)p;
                TreeItem item = (TreeItem)tv.SelectedItem;
                if (item != null && item.Handle is WorkspaceWorkingCopy)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            // Reached when the parameter is not a TreeView, nothing is selected, or the selection
            // is not a workspace.
            e.CanExecute = false;
            return;
        }

        public void CmdExecuted_DeleteWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            Object p = e.Parameter;
            bool allDeletable = true;
            // When there is no current sandbox, every selected workspace takes the unload = true
            // path below, so no change checks run and the plain delete prompt is shown.
            String loadDir = FilesystemClient.DefaultInstance.CurrentSandbox;
            if (p is CustomTreeView)
            {
                CustomTreeView tv = (CustomTreeView)p;

                List<object> selectedItems = tv.GetSelectedItems();

                // These four lists are parallel: index i in each flag list describes
                // focusedWorkspaces[i], and DeleteWorkspaces relies on that alignment.
                List<WorkspaceWorkingCopy> focusedWorkspaces = new List<WorkspaceWorkingCopy>();
                List<bool> unloadWorkspace = new List<bool>();
                List<bool> hasUnresolvedChanges = new List<bool>();
                List<bool> hasOutgoingChanges = new List<bool>();
                numberOfWorkspacesOutgoingChanges = 0;
                numberOfWorkspacesPendingChanges = 0;

                //handle items
                foreach (object item in selectedItems)
                {
                    if (item is ScmTreeItem)
                    {
                        ScmTreeItem sti = item as ScmTreeItem;

                        WorkspaceWorkingCopy wwc = sti.Handle as WorkspaceWorkingCopy;

                        if (wwc != null)
                        {
                            focusedWorkspaces.Add(wwc);
                            bool unload = true;
                            bool hasOutgoing = false;
                            bool hasUnresolved = false;
                            // unload is true when there is no sandbox or the workspace is not
                            // tracked. Only the false case is checked for changes, and any false
                            // case sends execution to the unload-and-delete prompt instead of the
                            // plain one.
                            unload = loadDir == null || !this.IsWorkspaceTracked(wwc);
                            if (!unload)
                            {
                                hasOutgoing = WorkspaceOperationHandlerUtils.HasOutgoingChanges(wwc);
                                if (hasOutgoing)
                                {
                                    // These counters are fields, reset at the start of each
                                    // execution; they choose whether the extra warnings are shown.
                                    numberOfWorkspacesOutgoingChanges++;
                                }
                                // Checked separately from outgoing changes, so one workspace can
                                // raise both counters.
                                hasUnresolved = WorkspaceOperationHandlerUtils.HasUnresolvedChanges(wwc);
                                if (hasUnresolved)
                                {
                                    numberOfWorkspacesPendingChanges++;
                                }
                            }
                            // Appended for every workspace, including ones that skip the checks,
                            // to keep the indexes aligned with focusedWorkspaces.
                            unloadWorkspace.Add(unload);
                            hasOutgoingChanges.Add(hasOutgoing);
                            hasUnresolvedChanges.Add(hasUnresolved);

                            if (!unload)
                            {
                                allDeletable = false;
                            }
                        }

                    }
                }

                MessageBoxResult mbrt;
                String s;
                Boolean remove = false;

                numberOfSelectedWorkspaces = focusedWorkspaces.Count;
                // Returns before e.Handled is set when the selection holds no workspaces.
                if (numberOfSelectedWorkspaces == 0)
                {
                    return;
                }

                // With three untracked workspaces selected, the plural message is formatted with
                // 3. With one, the singular text is used. Cancel is the default button.
                if (allDeletable)
                {
                    s = SCMUILibraryResources.CONFIRM_DELETE_WORKSPACE_MESSAGE;
                    if (this.numberOfSelectedWorkspaces > 1)
                    {
                        s = String.Format(SCMUILibraryResources.CONFIRM_DELETE_WORKSPACES_MESSAGE, this.numberOfSelectedWorkspaces);
                    }
                    mbrt = MessageDialog.OkCancel(SCMUILibraryResources.CONFIRM_DELETE_TITLE, s, MessageBoxResult.Cancel);
                    if (mbrt == MessageBoxResult.OK)
                    {
                        remove = true;
                    }
                }
                else
                {
                    remove = ConfirmUnloadAndDeleteWorkspace(tv);
                }

                // The prompts run in order: unresolved changes first, then outgoing changes, and
                // each runs only if the previous answer kept remove true. One refusal stops the
                // deletion.
                if (remove)
                {
                    if (numberOfWorkspacesPendingChanges > 0)
                    {
                        remove = ConfirmLoseUnresolvedChanges();
                    }
                    if (remove)
                    {
                        if (numberOfWorkspacesOutgoingChanges > 0)
                        {
                            remove = ConfirmLoseOutgoingChanges();
                        }
                    }
                }
                if (remove)
                {
                    DeleteWorkspaces(focusedWorkspaces, loadDir, unloadWorkspace);
                }
            }
            // Set whenever execution gets here, including when the parameter is not a
            // CustomTreeView or the user cancelled.
            e.Handled = true;
        }
    }
}
