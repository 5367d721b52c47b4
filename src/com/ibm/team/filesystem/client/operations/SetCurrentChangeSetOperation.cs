/*
 * Reads the repository URL and workspace id from the context workspace of the change set's
 * component, pairs them with the change set's item id, and asks the default filesystem client to
 * make that change set current, passing the workspace's cfa value along with the request.
 */
using System;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Makes the given outgoing change set the current one of its component.
    /// </summary>
    public class SetCurrentChangeSetOperation : AbstractOperation
    {
        private readonly ChangeSetArtifact changeSetArtifact;

        public SetCurrentChangeSetOperation(ChangeSetArtifact changeSetArtifact)
        {
            this.changeSetArtifact = changeSetArtifact;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SetCurrentChangeSetOperation_progress, 10);
            try
            {
                // The workspace is reached through the component, so changeSetArtifact and its
                // componentArtifact must both be set; a null link throws before any request is
                // sent.
                WorkspaceArtifact workspaceArtifact = changeSetArtifact.componentArtifact.workspaceArtifact;
                ParmsSetCurrentChangeSet parms = new ParmsSetCurrentChangeSet();
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parms.changeSetItemId = changeSetArtifact.changeSet.ChangeSetItemId;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // Eight of the ten units go to this call; the first two were counted once the
                // request was built.
                FilesystemClient.DefaultInstance.SetCurrentChangeSet(workspaceArtifact.cfa, parms, new SubProgressMonitor(monitor, 8));
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
