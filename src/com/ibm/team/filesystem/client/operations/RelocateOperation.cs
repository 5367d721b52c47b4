/*
 * Moves individual changes into another change set of a workspace: Run pairs each change with the
 * change set it sits in now, names the target change set, and posts one relocate request through a
 * REST client obtained for the given copy file area. Progress is 2 units for getting the client
 * and 8 for the post.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Moves outgoing changes of a workspace out of their change sets into the target change set
    /// of the same component.
    /// </summary>
    public class RelocateOperation : AbstractOperation
    {
        private readonly string cfa;
        private readonly string repositoryUrl;
        private readonly string workspaceId;
        private readonly List<ChangeArtifact> changes;
        private readonly ChangeSetSyncDTO targetChangeSet;

        public RelocateOperation(string cfa, string repositoryUrl, string workspaceId, List<ChangeArtifact> changes, ChangeSetSyncDTO targetChangeSet)
        {
            this.cfa = cfa;
            this.repositoryUrl = repositoryUrl;
            this.workspaceId = workspaceId;
            this.changes = changes;
            this.targetChangeSet = targetChangeSet;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.RelocateOperation_progress, 10);
            try
            {
                ParmsRelocateChanges parms = new ParmsRelocateChanges();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = repositoryUrl;
                parms.workspace.workspaceItemId = workspaceId;
                parms.changesToRelocate = new ParmsChangesToRelocate[changes.Count];
                // Each entry pairs a change's current change set id with its versionable item id,
                // in list order. An empty list yields an empty array, and the post still goes out.
                for (int i = 0; i < changes.Count; i++)
                {
                    parms.changesToRelocate[i] = new ParmsChangesToRelocate();
                    parms.changesToRelocate[i].changeSetItemId = changes[i].changeSetArtifact.changeSet.ChangeSetItemId;
                    parms.changesToRelocate[i].versionableItemId = changes[i].change.VersionableItemId;
                }
                parms.targetChangeSetItemId = targetChangeSet.ChangeSetItemId;

                // The client is obtained for the copy file area passed in, and the lookup is
                // charged 2 of the 10 units.
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
                ProgressMonitorUtil.CheckCancel(monitor);
                client.postRelocateChanges(parms, new SubProgressMonitor(monitor, 8));
                // No reply is read; true is returned once the post comes back.
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
