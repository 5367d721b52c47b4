/*
 * Packs both accept lists into a single workspace update request, adds the dilemma handlers and
 * evaluate-only flag inherited from WorkspaceUpdateOperation, and runs it through the base class's
 * Run. Unless the result reports cancellation, each non-null workspace named in either list gets
 * one refresh event so pending changes show the accept.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Accepts chosen change sets into the workspaces picked for their components, in one
    /// workspace update request: a change set with a known source workspace is accepted from it,
    /// any other by its id alone.
    /// </summary>
    public class WorkspaceUpdateByContentAcceptOperation : WorkspaceUpdateOperation
    {
        private readonly List<ParmsWorkspaceAcceptDetailed> acceptsFromWorkspaces;

        private readonly List<ParmsAcceptChangeSets> acceptsOfChangeSets;

        public WorkspaceUpdateByContentAcceptOperation(List<ParmsWorkspaceAcceptDetailed> acceptsFromWorkspaces,
            List<ParmsAcceptChangeSets> acceptsOfChangeSets)
        {
            this.acceptsFromWorkspaces = acceptsFromWorkspaces;
            this.acceptsOfChangeSets = acceptsOfChangeSets;
            // Called in the constructor so the setting is in place before any Run.
            SetDisconnectedComponentsDirection(true);
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.WorkspaceUpdateByAcceptOperation_progress, 10);
            try
            {
                ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
                // ToArray sends copies, so later changes to the lists do not alter this request;
                // the same lists drive the refreshes below.
                parms.workspaceAcceptDetailed = acceptsFromWorkspaces.ToArray();
                parms.acceptChangeSets = acceptsOfChangeSets.ToArray();
                parms.workspaceUpdateDilemmaHandler = WorkspaceUpdateDilemmaHandler;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.evaluateRequestOnly = this.EvaluateRequestOnly;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // Result is the base class property; a cancelled result makes Run return false and
                // skips every refresh.
                Result = Run(parms, new SubProgressMonitor(monitor, 8));
                if (!Result.Cancelled)
                {
                    // Each workspace that took change sets is refreshed once.
                    List<string> refreshed = new List<string>();
                    foreach (ParmsWorkspaceAcceptDetailed accept in acceptsFromWorkspaces)
                    {
                        Refresh(accept.workspace, refreshed);
                    }
                    foreach (ParmsAcceptChangeSets accept in acceptsOfChangeSets)
                    {
                        Refresh(accept.workspace, refreshed);
                    }
                }
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Refreshes a workspace once per Run: refreshed holds the ids already raised, so workspace
        /// W named in two accepts, even across both lists, raises one event; a null workspace is
        /// skipped.
        /// </summary>
        private static void Refresh(ParmsWorkspace workspace, List<string> refreshed)
        {
            if (workspace != null && !refreshed.Contains(workspace.workspaceItemId))
            {
                PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(workspace.repositoryUrl, workspace.workspaceItemId);
                refreshed.Add(workspace.workspaceItemId);
            }
        }
    }
}
