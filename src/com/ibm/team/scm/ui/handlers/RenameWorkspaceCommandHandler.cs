/*
 * Command handler that renames the workspace selected in a tree view. The constructor captures the
 * selected item's handle when it is a workspace. CreateOperation asks for a new name and builds a
 * RenameWorkspaceOperation. PostRun then broadcasts the rename and refreshes the pending-changes
 * sync cache.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common.events;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.handlers
{
    public class RenameWorkspaceCommandHandler : OperationCommandHandler
    {
        private TreeView parent;
        private WorkspaceWorkingCopy workspace;

        public RenameWorkspaceCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.RenameWorkspace)
        {
            parent = parentUI;
            // The selection is read once at construction, so a later change of selection does not
            // change the target; a selection that is not a workspace leaves workspace null.
            TreeItem treeView = (TreeItem)parent.SelectedItem;
            if (treeView.Handle is WorkspaceWorkingCopy)
            {
                workspace = treeView.Handle as WorkspaceWorkingCopy;
            }
            this.OperationContext = new OperationContext();
        }

        protected override AbstractOperation CreateOperation(Object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            ITeamRepository repo = null;
            string question = null;
            if (workspace != null)
            {
                repo = workspace.Parent;
                question = SCMUILibraryResources.ENTER_WORKSPACE_NAME;

                // The dialog is prefilled with the workspace's current name.
                InputDialog dialog = new InputDialog(parent, SCMUILibraryResources.RENAME_TITLE, question, workspace.DTO.Name);
                WPFUtil.ShowModalDialog(dialog);
                // A null or empty answer returns null, and no operation is built.
                if (dialog.Result != null && dialog.Result.Length > 0)
                {
                    AbstractOperation _operation = new RenameWorkspaceOperation(repo, workspace, dialog.Result);
                    return _operation;
                }
                return null;
            }
            else
            {
                // No workspace was captured, so there is nothing to rename.
                return null;
            }
        }

        public override string ActionTitle
        {
            get
            {
                return SCMUIConstants.RENAME_WORKSPACE_ACTION;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // Falls back to an empty name in the message when no workspace was captured.
                string name = string.Empty;
                if (workspace != null)
                {
                    name = workspace.DTO.Name;
                }
                return string.Format(SCMUILibraryResources.RENAME_WORKSPACE_FAILED_MESSAGE, name);
            }
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            RenameWorkspaceOperation rop = operation as RenameWorkspaceOperation;
            // Notifies listeners when the run succeeded. It also notifies when the run failed or
            // was cancelled after the server rename had already gone through, which is the point
            // where the operation cleared IsCancellable.
            if (!exceptionOrCancelled || !rop.IsCancellable)
            {
                ScmEventMediator mediator = ScmEventMediator.DefaultInstance;
                mediator.OnWorkspaceRenamed(parent, rop.Workspace);
                PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
            return true;
        }

    }
}
