/*
 * Renames a workspace on the server, then writes the new name into the workspace's DTO. Progress
 * totals ten units: one before the cancel check, eight passed to the server call and one in the
 * finally block. IsCancellable becomes false only once the server rename has returned, which
 * RenameWorkspaceCommandHandler.PostRun uses to raise the rename event even when the run ends with
 * an error or cancellation.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.operations
{
    class RenameWorkspaceOperation : AbstractOperation
    {
        public String NewName
        {
            get;
            private set;
        }
        public ITeamRepository Repository
        {
            get;
            private set;
        }
        public WorkspaceWorkingCopy Workspace
        {
            get;
            private set;
        }
        public Boolean IsCancellable
        {
            get;
            private set;
        }

        public RenameWorkspaceOperation(ITeamRepository repository, WorkspaceWorkingCopy workspace, String newName)
        {
            this.Repository = repository;
            this.Workspace = workspace;
            this.NewName = newName;
            this.IsCancellable = true;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            // The message is formatted before the rename, so it names the workspace by its old
            // name.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.RENAME_WORKSPACE_MESSAGE, this.Workspace.DTO.Name), 10);
            try
            {
                monitor.Worked(1);
                if (monitor.Canceled)
                {
                    // The only cancellation check in this method, made before the server is
                    // contacted.
                    throw new OperationCanceledException();
                }
                FilesystemClient.DefaultInstance.RenameWorkspace(Repository, this.Workspace.DTO, NewName, new SubProgressMonitor(monitor, 8));
                this.IsCancellable = false;
                // The local name changes only after the server call returns without throwing.
                this.Workspace.DTO.Name = NewName;
                return true;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
