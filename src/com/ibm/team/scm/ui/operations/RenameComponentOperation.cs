/*
 * Renames a component on the server, then updates the local working copy's name to match. Run
 * reserves ten units of progress: one before the cancel check, eight for the server call and one
 * in the finally block. IsCancellable turns false only after the server call returns, so a caller
 * can tell whether the rename reached the server.
 */
using System;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;

namespace com.ibm.team.scm.ui.operations
{
    class RenameComponentOperation : AbstractOperation
    {
        public String NewName
        {
            get;
            private set;
        }
        public ComponentWorkingCopy Component
        {
            get;
            private set;
        }
        public ITeamRepository Repository
        {
            get;
            private set;
        }
        public Workspace Workspace
        {
            get;
            private set;
        }
        public Boolean IsCancellable
        {
            get;
            private set;
        }

        public RenameComponentOperation(ITeamRepository repository, ComponentWorkingCopy component, String newName)
        {
            this.Repository = repository;
            // Workspace is taken from the component's parent at construction.
            this.Workspace = component.Parent;
            this.Component = component;
            this.NewName = newName;
            this.IsCancellable = true;
        }
        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.RENAME_COMPONENT_MESSAGE, this.Component.Name), 10);
            try
            {
                monitor.Worked(1);
                // Cancellation is only checked here, before the server is contacted.
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }
                FilesystemClient.DefaultInstance.RenameComponent(Repository, this.Component.ItemId, NewName, new SubProgressMonitor(monitor, 8));
                // If the server call throws, this line is never reached: IsCancellable stays true
                // and the local name keeps its old value.
                this.IsCancellable = false;
                this.Component.SetName(NewName);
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
