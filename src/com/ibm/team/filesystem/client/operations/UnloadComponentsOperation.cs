/*
 * Unloads the given components from the sandbox at a path through the filesystem client, deleting
 * their local contents when asked. Run resolves the workspace's repository, performs the unload
 * and signals listeners. A do-not-track event is raised for the workspace whether or not the
 * unload succeeded.
 */
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.client.operations
{
	public class UnloadComponentsOperation : AbstractOperation
	{
        #region Instance fields and properties

        private readonly string cfa;
        private readonly WorkspaceWrapper wrapper;
        private readonly string[] componentItemIds;
        private readonly bool deleteContents; 

        #endregion

        #region Construction and disposal

        public UnloadComponentsOperation(string cfa, WorkspaceWrapper wrapper, string[] componentItemIds,
            bool deleteContents)
		{
			this.cfa = cfa;
            this.wrapper = wrapper;
            this.componentItemIds = componentItemIds;
            this.deleteContents = deleteContents;
		}

        #endregion

        #region Public methods

		public override bool Run(IProgressMonitor monitor)
		{
            // All ten units go to the client unload call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UnloadComponentsOperation_progress, 10);
            try
			{
                var repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                // A repository URL that the platform client does not know stops the operation
                // here, and the exception is given the known repositories.
                if (repo == null)
                {
                    throw new UnknownRepositoryException(wrapper.RepositoryURL,
                        TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                FilesystemClient.DefaultInstance.UnloadComponents(cfa, repo, wrapper.ItemId, componentItemIds, deleteContents,
                    new SubProgressMonitor(monitor, 10));

                // Raised only when the unload returns without an exception.
                FilesystemEventMediator.DefaultInstance.OnElementsLoadedUnloaded(this, cfa);

				return true;
			}
            finally
            {
                // Runs even when the lookup or the unload throws, and before the monitor is
                // closed.
                FilesystemEventMediator.DefaultInstance.OnDoNotTrackWorkspace(this, wrapper.RepositoryURL, cfa, wrapper.ItemId);
                monitor.Done();
            }
		}

        #endregion
    }
}
