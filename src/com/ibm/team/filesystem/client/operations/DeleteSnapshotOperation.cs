/*
 * Removes one snapshot on the server by posting a remove-baseline-set request that names the
 * snapshot and the workspace it belongs to, both in the snapshot's repository. The operation holds
 * only the snapshot; Run builds the request, gets the default REST client and posts it.
 */
using System;

using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Deletes a snapshot (baseline set) from the workspace or stream that owns it. The progress
    /// shows the snapshot's name.
    /// </summary>
    public class DeleteSnapshotOperation : AbstractOperation
    {
        private readonly SnapshotWrapper snapshot;

        public DeleteSnapshotOperation(SnapshotWrapper snapshot)
        {
            this.snapshot = snapshot;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            // Ten units of work in all: 2 for getting the client and 8 for the post, which the two
            // sub-monitors below add up to.
            monitor = ProgressMonitorUtil.BeginWork(monitor, snapshot.Name, 10);
            try
            {
                ParmsRemoveBaselineSet parms = new ParmsRemoveBaselineSet();
                parms.baselineSet = new ParmsBaselineSet();
                parms.baselineSet.repositoryUrl = snapshot.RepositoryURL;
                parms.baselineSet.baselineSetItemId = snapshot.ItemId;
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = snapshot.RepositoryURL;
                parms.workspace.workspaceItemId = snapshot.WorkspaceID;

                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                // Cancellation is checked between the client lookup and the post, the last point
                // before the request goes out.
                ProgressMonitorUtil.CheckCancel(monitor);
                client.postRemoveBaselineSet(parms, new SubProgressMonitor(monitor, 8));
                // No reply is read; true is returned once the post comes back.
                return true;
            }
            finally
            {
                // Done runs in finally, so the progress is closed on success, on cancel and on an
                // exception alike.
                monitor.Done();
            }
        }
    }
}
