/*
 * Replaces components of a single workspace with a state taken from its history. It wraps the
 * workspace, history reference and component ids into one replace-with-history entry.
 * Component-flow, no-backup-baseline and pending-changes dilemmas are forced to "continue". The
 * update runs through the base Run and, unless cancelled, the workspace is refreshed.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations
{
    using com.ibm.team.filesystem.client.resources;

    public class WorkspaceUpdateByRollbackOperation : WorkspaceUpdateOperation
    {
        /// <summary>
        /// The workspace to update; it is also the one refreshed after the run.
        /// </summary>
        private ParmsWorkspace parmsWorkpace;

        /// <summary>
        /// The history point the workspace is replaced with, passed to the request as its seed.
        /// </summary>
        private ParmsHistoryReference parmsHistoryReference;

        /// <summary>
        /// Passed into the request exactly as given, with no check or copy.
        /// </summary>
        private string[] componentItemIds;

        public WorkspaceUpdateByRollbackOperation(ParmsWorkspace workpace, ParmsHistoryReference history, string[] componentItemIds)
        {
            parmsWorkpace = workpace;
            parmsHistoryReference = history;
            this.componentItemIds = componentItemIds;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // These ten units are split the same way as in the other update operations: two for
            // building and eight for the server run.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);
            ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
            parms.workspaceUpdateDilemmaHandler = WorkspaceUpdateDilemmaHandler;
            // Writes into the handler object returned by the base property, so these answers
            // override whatever that object held.
            parms.workspaceUpdateDilemmaHandler.componentFlowDirection = "continue";
            parms.workspaceUpdateDilemmaHandler.noBackupBaselineDirection = "continue";
            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            // Pending changes in the workspace do not stop the rollback.
            parms.pendingChangesDilemmaHandler.pendingChangesInstruction = "continue";
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.evaluateRequestOnly = this.EvaluateRequestOnly;
            parms.sandboxUpdateDilemmaHandler =  UpdateSandboxDilemma.Instruction;

            // Unlike the other operations, the parameters are built before the try block, so an
            // exception thrown there skips the finally that closes the monitor.
            try
            {
                ParmsWorkspaceReplaceWithHistory parmsHistory = new ParmsWorkspaceReplaceWithHistory();
                parmsHistory.workspace = parmsWorkpace;
                parmsHistory.seed = parmsHistoryReference;
                parmsHistory.componentItemIds = componentItemIds;
                parms.workspaceReplaceWithHistory = new ParmsWorkspaceReplaceWithHistory[] { parmsHistory };

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = Run(parms, new SubProgressMonitor(monitor, 8));
                if (!Result.Cancelled)
                {
                    SynchronizeWithTeamArtifacts(parms);
                }
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void SynchronizeWithTeamArtifacts(ParmsWorkspaceUpdate parms)
        {
            string repositoryUrl;
            string workspaceItemId;
            // The request always holds exactly one entry here, so only the first is read.
            if (parms.workspaceReplaceWithHistory != null && parms.workspaceReplaceWithHistory.Length > 0)
            {
                ParmsWorkspaceReplaceWithHistory parm = parms.workspaceReplaceWithHistory[0];
                repositoryUrl = parm.workspace.repositoryUrl;
                workspaceItemId = parm.workspace.workspaceItemId;
                PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repositoryUrl, workspaceItemId);
            }
        }
    }
}
