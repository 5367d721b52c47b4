/*
 * Builds one workspace update request that replaces each listed workspace either from a snapshot
 * or from its incoming flow target, runs it, and then raises a refresh for every replaced
 * workspace. Run counts the artifacts by kind, sizes one array per kind, fills them in list order,
 * and attaches only the non-empty arrays to the request. Artifacts with neither a snapshot nor the
 * flow-target flag are ignored, and if every artifact is ignored the request still runs with
 * neither group set.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations
{
    using System.Collections.Generic;

    using com.ibm.team.filesystem.client.resources;

    /// <summary>
    /// Replaces workspaces either from a snapshot (baseline set) or with the latest content of
    /// their flow target.
    /// </summary>
    public class WorkspaceUpdateByReplaceWorkspaceOperation : WorkspaceUpdateOperation
    {
        /// <summary>
        /// Each entry is read for baselineSetDTO, latestFromFlowTarget and contextWorkspace; list
        /// order is kept in both parameter arrays.
        /// </summary>
        private readonly List<WorkpaceToReplaceArtifact> workpaceToReplaceArtifactList;

        public WorkspaceUpdateByReplaceWorkspaceOperation(List<WorkpaceToReplaceArtifact> workpaceToReplaceArtifact)
        {
            // The list is stored as given and read twice in Run, once to count and once to fill,
            // so it must not change between the two passes or the array sizes no longer match.
            workpaceToReplaceArtifactList = workpaceToReplaceArtifact;
        }

        /// <summary>
        /// Returns true unless the update result reports cancellation; progress spans 10 units, 2
        /// for building the request and 8 for the server run.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);
            ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
            // The dilemma handlers and the evaluate-only flag come from the base operation, so
            // callers set them before Run.
            parms.workspaceUpdateDilemmaHandler = WorkspaceUpdateDilemmaHandler;
            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.evaluateRequestOnly = this.EvaluateRequestOnly;
            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;

            
            int baselineSetCounter = 0;
            int flowTargetCounter = 0;

            // Counting first sizes both arrays exactly. An artifact with both a snapshot and the
            // flow-target flag is counted only as a snapshot, matching the fill loop below.
            foreach (WorkpaceToReplaceArtifact pt in workpaceToReplaceArtifactList)
            {
                if (pt.baselineSetDTO != null)
                {
                    baselineSetCounter++;
                }
                else if (pt.latestFromFlowTarget)
                {
                    flowTargetCounter++;
                }
            }

            // The array names are swapped relative to their contents: this one holds snapshot
            // parameters and the next one holds flow-target parameters.
            ParmsWorkspaceReplaceWithSnapshot[] parmsReplaceInFlowTargetArray =
                new ParmsWorkspaceReplaceWithSnapshot[baselineSetCounter];
            ParmsWorkspaceReplaceWithWorkspace[] parmsReplaceInSnapshotArray =
                new ParmsWorkspaceReplaceWithWorkspace[flowTargetCounter];

            try
            {
                // counter indexes the flow-target array and baselineArrayCounter the snapshot
                // array. For example, artifacts [snapshot, flow, neither, snapshot] give sizes 2
                // and 1, fill snapshot slots 0 and 1 and flow slot 0, and skip the third.
                int counter = 0;
                int baselineArrayCounter = 0;
                foreach (WorkpaceToReplaceArtifact pt in workpaceToReplaceArtifactList)
                {
                    if (pt.baselineSetDTO != null)
                    {
                        ParmsWorkspaceReplaceWithSnapshot replaceSnapshotParm = new ParmsWorkspaceReplaceWithSnapshot();
                        replaceSnapshotParm.workspace = new ParmsWorkspace();
                        replaceSnapshotParm.workspace.repositoryUrl = pt.contextWorkspace.RepositoryUrl;
                        replaceSnapshotParm.workspace.workspaceItemId = pt.contextWorkspace.WorkspaceItemId;
                        replaceSnapshotParm.baselineSet = new ParmsBaselineSet();
                        // The snapshot is looked up in the same repository as the workspace being
                        // replaced.
                        replaceSnapshotParm.baselineSet.repositoryUrl = pt.contextWorkspace.RepositoryUrl;
                        replaceSnapshotParm.baselineSet.baselineSetItemId = pt.baselineSetDTO.ItemId;
                        parmsReplaceInFlowTargetArray[baselineArrayCounter++] = replaceSnapshotParm;
                    }
                    else if (pt.latestFromFlowTarget)
                    {
                        ParmsWorkspaceReplaceWithWorkspace replaceInFlowTargetParm = new ParmsWorkspaceReplaceWithWorkspace();
                        replaceInFlowTargetParm.workspace = new ParmsWorkspace();
                        replaceInFlowTargetParm.workspace.repositoryUrl = pt.contextWorkspace.RepositoryUrl;
                        replaceInFlowTargetParm.workspace.workspaceItemId = pt.contextWorkspace.WorkspaceItemId;
                        replaceInFlowTargetParm.sourceWorkspace = new ParmsWorkspace();
                        // The source is the workspace's incoming flow target, so the workspace is
                        // replaced with its target's latest content.
                        replaceInFlowTargetParm.sourceWorkspace.repositoryUrl = pt.contextWorkspace.TargetIncomingRepositoryUrl;
                        replaceInFlowTargetParm.sourceWorkspace.workspaceItemId = pt.contextWorkspace.TargetIncomingWorkspaceItemId;
                        parmsReplaceInSnapshotArray[counter++] = replaceInFlowTargetParm;
                    }
                }

                // An empty group is left unset on the request instead of being sent as an empty
                // array.
                if (parmsReplaceInFlowTargetArray.Length > 0)
                {
                    parms.workspaceReplaceWithSnapshot = parmsReplaceInFlowTargetArray;
                }

                if (parmsReplaceInSnapshotArray.Length > 0)
                {
                    parms.workspaceReplaceWithWorkspace = parmsReplaceInSnapshotArray;
                }

                monitor.Worked(2);
                // Cancellation is checked after the request is built and before it is sent.
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = Run(parms, new SubProgressMonitor(monitor, 8));
                // Refresh events are raised only for a completed run, and they use the parameter
                // arrays rather than the server result.
                if (!Result.Cancelled)
                {
                    SynchronizeWithTeamArtifacts(parms);
                }
                return !Result.Cancelled;
            }
            finally
            {
                // Done runs on every exit, including when CheckCancel or the server run throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Each workspace replaced from a snapshot or from a flow target gets one refresh.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(ParmsWorkspaceUpdate parms)
        {
            string repositoryUrl;
            string workspaceItemId;
            // Each group can be null here because Run leaves an empty group unset.
            if (parms.workspaceReplaceWithSnapshot != null)
            {
                foreach (ParmsWorkspaceReplaceWithSnapshot parm in parms.workspaceReplaceWithSnapshot)
                {
                    repositoryUrl = parm.workspace.repositoryUrl;
                    workspaceItemId = parm.workspace.workspaceItemId;
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repositoryUrl, workspaceItemId);
                }
            }

            if (parms.workspaceReplaceWithWorkspace != null)
            {
                foreach (ParmsWorkspaceReplaceWithWorkspace parm in parms.workspaceReplaceWithWorkspace)
                {
                    repositoryUrl = parm.workspace.repositoryUrl;
                    workspaceItemId = parm.workspace.workspaceItemId;
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repositoryUrl, workspaceItemId);
                }
            }
        }
    }
}
