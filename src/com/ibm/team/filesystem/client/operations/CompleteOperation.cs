/*
 * Marks a batch of change sets complete with one call to the filesystem client. Run puts each
 * artifact's change set item id into an array in list order. It takes the cfa and the workspace
 * parameters from the first artifact only, checks for cancellation, and sends everything in a
 * single CompleteChangeSets request. Of the 10 progress units, 2 are reported once the request is
 * built and 8 go to the client through a sub-monitor.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations
{
    public class CompleteOperation : AbstractOperation
    {
        /// <summary>
        /// The caller's list is stored by reference, so changes the caller makes to it before Run
        /// are seen by Run.
        /// </summary>
        private readonly List<ChangeSetArtifact> changeSetArtifactList;

        public CompleteOperation(List<ChangeSetArtifact> changeSetArtifactList)
        {
            this.changeSetArtifactList = changeSetArtifactList;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.CompleteOperation_progress, 10);
            
            // An empty list makes no server call and still reports success.
            if (changeSetArtifactList.Count > 0)
            {
                //This is not realistic either some Artifacts can be Tagged even that they have similar structure,
                //but it's nice to have a place where assumption is used, in order not to forget why it did not work

                ChangeSetArtifact changeSetArtifactExample = changeSetArtifactList[0];
                string cfa = changeSetArtifactExample.componentArtifact.workspaceArtifact.cfa;
                // The array is sized to the list, so each artifact fills exactly one slot; index
                // points at the next free slot.
                string[] changeSetItemIds = new string[changeSetArtifactList.Count];
                int index = 0;

                try
                {
                    foreach (ChangeSetArtifact changeSetArtifact in changeSetArtifactList)
                    {
                        changeSetItemIds[index++] = changeSetArtifact.changeSet.ChangeSetItemId;
                    }

                    ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                    parmsWorkspace.repositoryUrl = changeSetArtifactExample.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    parmsWorkspace.workspaceItemId = changeSetArtifactExample.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;

                    ParmsCompleteChangeSets parmsCompleteChangeSets = new ParmsCompleteChangeSets();
                    parmsCompleteChangeSets.workspace = parmsWorkspace;
                    parmsCompleteChangeSets.changeSetItemIds = changeSetItemIds;

                    monitor.Worked(2);

                    ProgressMonitorUtil.CheckCancel(monitor);

                    // If the client call throws, the exception propagates once the finally block
                    // has closed the monitor, and true is not returned.
                    FilesystemClient.DefaultInstance.CompleteChangeSets(cfa, parmsCompleteChangeSets, new SubProgressMonitor(monitor, 8));
                    
                    return true;
                }
                finally
                {
                    monitor.Done();
                }
            }
            return true;
        }
    }
}
