/*
 * Changes a component's owner through the filesystem client, deriving the visibility to send from
 * the new owner type and a team-area-private flag. Run uses a progress monitor of 10 units, with a
 * single cancel check before the server call and the last unit reported in a finally block.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.operations
{
    /// <summary>
    /// Operation to change the owner of a component
    /// </summary>
    class ChangeComponentOwnerOperation : AbstractOperation
    {
        public string NewOwnerId { get; private set; }
        public string NewOwnerType { get; private set; }
        public ComponentWorkingCopy Component { get; private set; }
        public ITeamRepository Repository { get; private set; }
        public Workspace Workspace { get; private set; }
        public bool IsTeamAreaPrivate { get; private set; }
        public bool IsCancellable { get; private set; }

        /// <param name="repository">team repository</param>
        public ChangeComponentOwnerOperation(ITeamRepository repository, ComponentWorkingCopy component, String newOwnerId, String newOwnerType, Boolean teamAreaPrivateVisibility)
        {
            this.Repository = repository;
            // The workspace is taken from the component's parent at construction, not when Run
            // executes.
            this.Workspace = component.Parent;
            this.Component = component;
            this.NewOwnerType = newOwnerType;
            this.NewOwnerId = newOwnerId;
            this.IsTeamAreaPrivate = teamAreaPrivateVisibility;
            IsCancellable = false;
        }

        /// <param name="monitor">progress monitor</param>
        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNER_MESSAGE, Component.Name), 10);
            try
            {
                monitor.Worked(1);
                if (monitor.Canceled)
                    throw new OperationCanceledException();

                // Visibility is chosen by priority: the private flag wins; otherwise a project
                // area or team area owner gives project scope; any other owner type sends null.
                // For example, a team area owner with the flag false gets
                // PROCESS_AREA_OWNED_PROJECT_SCOPE.
                string componentVisibility = null;
                if (IsTeamAreaPrivate)
                    componentVisibility = VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE;
                else if ((NewOwnerType == FilesystemClient.PROJECT_AREA) || (NewOwnerType == FilesystemClient.TEAM_AREA))
                    componentVisibility = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
                // The owner id, owner type and derived visibility go to the server together with
                // the component's id and name, using 8 of the 10 progress units.
                FilesystemClient.DefaultInstance.ChangeComponentOwner(Repository, Component.ItemId, Component.Name, NewOwnerId, NewOwnerType, componentVisibility, new SubProgressMonitor(monitor, 8));
                
                IsCancellable = false;

                return true;
            }
            finally
            {
                // The last unit and Done run on every path, including cancel and exceptions.
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }

}
