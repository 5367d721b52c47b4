/*
 * Replaces components of workspaces with baselines, with other workspaces, or both, in one
 * workspace update request. Run merges both lists into a ParmsWorkspaceUpdate, copies the
 * inherited dilemma handlers and evaluate-only flag into it, and sends it through the base Run.
 * Unless the result is cancelled, it then raises a refresh event for each workspace named in the
 * request. When both lists are null or empty, Run returns false without sending anything.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client.dilemma;
using PendingChangesDilemma = com.ibm.team.filesystem.client.dilemma.PendingChangesDilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    public class WorkspaceUpdateByReplaceComponentOperation : WorkspaceUpdateOperation
    {
        private readonly List<ParmsWorkspaceComponentReplaceWithBaseline> withBaselines;
        /// <summary>
        /// Null when the baseline-only constructor is used.
        /// </summary>
        private readonly List<ParmsWorkspaceReplaceWithWorkspace> withWorkspaces;
        /// <summary>
        /// Sent as hierarchicalOperation in the update request.
        /// </summary>
        private readonly bool isHierarchicalOperation;

        public WorkspaceUpdateByReplaceComponentOperation(List<ParmsWorkspaceComponentReplaceWithBaseline> withBaselines, bool isHierarchicalOp)
        {
            this.withBaselines = withBaselines;
            this.withWorkspaces = null;
            this.isHierarchicalOperation = isHierarchicalOp;
        }

        public WorkspaceUpdateByReplaceComponentOperation(List<ParmsWorkspaceComponentReplaceWithBaseline> withBaselines,
            List<ParmsWorkspaceReplaceWithWorkspace> withWorkspaces, bool isHierarchicalOp)
        {
            this.withBaselines = withBaselines;
            this.withWorkspaces = withWorkspaces;
            this.isHierarchicalOperation = isHierarchicalOp;
        }

        /// <summary>
        /// Progress uses 10 units: 2 for building the request and 8 for sending it.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.WorkspaceUpdateByReplaceComponentOperation_progress, 10);
            try
            {
                // validate the 'withBaselines' and 'withWorkspaces' collections
                {
                    // Returns false only when both lists are null or empty. For example, no
                    // baselines and one workspace entry still proceeds.
                    if (((this.withBaselines == null) || (this.withBaselines.Count == 0)))
                    {
                        if (((this.withWorkspaces == null) || (this.withWorkspaces.Count == 0)))
                        {
                            return false;
                        }
                    }
                }

                var parmsWorkspaceUpdate = new ParmsWorkspaceUpdate();
                // An empty list leaves its request field unassigned, so neither the request nor
                // the later refresh loop sees that kind of replacement.
                if ((withBaselines != null) && (withBaselines.Count != 0))
                {
                    parmsWorkspaceUpdate.workspaceReplaceWithBaseline = withBaselines.ToArray();
                }

                if ((withWorkspaces != null) && (withWorkspaces.Count != 0))
                {
                    parmsWorkspaceUpdate.workspaceReplaceWithWorkspace = withWorkspaces.ToArray();
                }

                // Handlers are read here rather than in the constructor, so changes a caller makes
                // before Run are sent.
                parmsWorkspaceUpdate.workspaceUpdateDilemmaHandler = this.WorkspaceUpdateDilemmaHandler;
                parmsWorkspaceUpdate.pendingChangesDilemmaHandler = this.PendingChangesDilemma.Instruction;
                parmsWorkspaceUpdate.outOfSyncInstructions = this.OutOfSyncDilemma.Instruction;
                parmsWorkspaceUpdate.sandboxUpdateDilemmaHandler = this.UpdateSandboxDilemma.Instruction;
                parmsWorkspaceUpdate.evaluateRequestOnly = EvaluateRequestOnly;
                parmsWorkspaceUpdate.hierarchicalOperation = isHierarchicalOperation;
                monitor.Worked(2);

                ProgressMonitorUtil.CheckCancel(monitor);
                Result = Run(parmsWorkspaceUpdate, new SubProgressMonitor(monitor, (8)));

                // Refresh events are raised only after a request that was not cancelled. Result
                // holds the same answer the caller can read afterwards.
                if (!Result.Cancelled)
                {
                    SynchronizeWithTeamArtifacts(parmsWorkspaceUpdate);
                }

                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Raises one refresh event per replace entry, for its target workspace's repository URL
        /// and item id. A workspace named in several entries is refreshed once per entry.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(ParmsWorkspaceUpdate parms)
        {
            if (parms.workspaceReplaceWithBaseline != null)
            {
                foreach (ParmsWorkspaceComponentReplaceWithBaseline replaceWithBaseline in parms.workspaceReplaceWithBaseline)
                {
                    string repositoryUrl = replaceWithBaseline.workspace.repositoryUrl;
                    string streamId = replaceWithBaseline.workspace.workspaceItemId;
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repositoryUrl, streamId);
                }
            }

            if (parms.workspaceReplaceWithWorkspace != null)
            {
                foreach (ParmsWorkspaceReplaceWithWorkspace replaceWithWorkspace in parms.workspaceReplaceWithWorkspace)
                {
                    string repositoryUrl = replaceWithWorkspace.workspace.repositoryUrl;
                    string streamId = replaceWithWorkspace.workspace.workspaceItemId;
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repositoryUrl, streamId);
                }
            }
        }
    }
}
