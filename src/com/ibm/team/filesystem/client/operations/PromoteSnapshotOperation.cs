/*
 * Asks the filesystem REST client to update a snapshot (baseline set) so that it is promoted to a
 * given workspace, reporting progress on a ten-unit monitor. The constructor captures the snapshot
 * and the target workspace. Run builds the request and sends it, and once the post returns it
 * exposes the target workspace through Result.
 */
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm;
using com.ibm.team.scm.common.wrappers;
using System;
using com.ibm.team.repository.service;

namespace com.ibm.team.filesystem.client.operations
{
	public class PromoteSnapshotOperation : AbstractOperation 
	{
        #region Instance fields and properties

        private readonly SnapshotWrapper snapshotWrapper;
        private readonly Workspace newOwnerWorkspace;

        /// <summary>
        /// Null until Run completes the post; it then holds the same workspace object that was
        /// passed to the constructor, not one returned by the server.
        /// </summary>
        public Workspace Result { get; private set; }

        #endregion

        #region Construction and disposal

        public PromoteSnapshotOperation(SnapshotWrapper snapshotWrapper, Workspace newOwnerWorkspace)
		{
            this.snapshotWrapper = snapshotWrapper;
            this.newOwnerWorkspace = newOwnerWorkspace;
		}

        #endregion

        #region Public methods

		public override Boolean Run(IProgressMonitor monitor)
		{
		    // The ten units split as 2 for getting the REST client, 1 for building the parameters
		    // and 7 for the post.
		    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);

            try
			{
                FSServiceInterfaceManager man = FSServiceInterfaceManager.DefaultInstance;
                
				var repoClient = man.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));

                com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateBaselineSet parms =
                    new com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateBaselineSet();
                parms.baselineSet = new com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineSet();
                parms.baselineSet.repositoryUrl = snapshotWrapper.RepositoryURL;
                parms.baselineSet.baselineSetItemId = snapshotWrapper.ItemId;
                parms.promotionWorkspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                // The workspace reference reuses the snapshot's repository URL, so the request
                // names both items in that one repository.
                parms.promotionWorkspace.repositoryUrl = snapshotWrapper.RepositoryURL;
                parms.promotionWorkspace.workspaceItemId = newOwnerWorkspace.ItemId;

                monitor.Worked(1);
				ProgressMonitorUtil.CheckCancel(monitor);

                repoClient.postUpdateBaselineSet(parms, new SubProgressMonitor(monitor, 7));
				
				Result = newOwnerWorkspace;

				return true;
			}
			finally
			{
				monitor.Done();
			}
		}

        #endregion
    }
}
