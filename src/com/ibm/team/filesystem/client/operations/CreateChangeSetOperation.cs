/*
 * Sends one CreateChangeSet call per component artifact, in list order, each for that component in
 * its own workspace and through the artifact's cfa.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Creates a new outgoing change set in each of the given components, one server call per
    /// component, and makes it the component's current change set.
    /// </summary>
    public class CreateChangeSetOperation : AbstractOperation
    {
        private readonly List<ComponentArtifact> componentArtifactList;

        public CreateChangeSetOperation(List<ComponentArtifact> componentArtifactList)
        {
            this.componentArtifactList = componentArtifactList;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            // Ten units per component; with an empty list the total is zero, no call is made and
            // Run still returns true.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.CreateChangeSetOperation_progress, 10 * componentArtifactList.Count);
            try
            {
                foreach (ComponentArtifact componentArtifact in componentArtifactList)
                {
                    // Cancel is checked before each component, so change sets already created for
                    // earlier components stay.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    ParmsCreateChangeSet parms = new ParmsCreateChangeSet();
                    parms.workspace = new ParmsWorkspace();
                    parms.workspace.repositoryUrl = componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    parms.workspace.workspaceItemId = componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    parms.componentItemId = componentArtifact.component.ComponentItemId;
                    parms.current = true;

                    FilesystemClient.DefaultInstance.CreateChangeSet(componentArtifact.cfa, parms, new SubProgressMonitor(monitor, 10));
                }
                // Reached only when every call returned; a call that throws leaves the earlier
                // change sets in place.
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
