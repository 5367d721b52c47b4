/*
 * Replaces the contents of flow targets with the contents of chosen workspaces or components,
 * using a single workspace-update request. A workspace wrapper whose DTO is a WorkspaceSyncDTO
 * becomes an entry whose target is its outgoing target workspace and whose source is the workspace
 * itself. A component wrapper whose DTO and parent workspace DTO are sync DTOs gives a similar
 * entry limited to that one component. The request is sent through the base Run; unless it is
 * cancelled, a refresh event is raised for each target workspace.
 */
namespace com.ibm.team.filesystem.client.operations
{
    using System.Collections.Generic;

    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.scm.common.wrappers;

    /// <summary>
    /// Workspace update by replace in flow target operation.
    /// </summary>
    public class WorkspaceUpdateByReplaceInFlowTargetOperation : WorkspaceUpdateOperation
    {
        /// <summary>
        /// Either list may be null or empty; Run checks both before use.
        /// </summary>
        private readonly List<WorkspaceWrapper> workspaceWrappers;
        private readonly List<ComponentWrapper> componentWrappers;

        public WorkspaceUpdateByReplaceInFlowTargetOperation(List<WorkspaceWrapper> workspaceWrappers, List<ComponentWrapper> componentWrappers)
        {
            this.workspaceWrappers = workspaceWrappers;
            this.componentWrappers = componentWrappers;
        }

        /// <summary>
        /// Returns false without sending a request when both lists are null or empty, and the
        /// finally block still closes the monitor.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);
                SyncCache.Instance.GetCopyFileArea();
                int parmCount = 0;
                if (workspaceWrappers != null && workspaceWrappers.Count > 0)
                {
                    parmCount += workspaceWrappers.Count;
                }
                if (componentWrappers != null && componentWrappers.Count > 0)
                {
                    parmCount += componentWrappers.Count;
                }
                // For example, 2 workspace wrappers and 3 component wrappers give 5 slots, while
                // null or empty lists on both sides end the run here.
                if (parmCount == 0)
                {
                    return false;
                }

                // Sized for every wrapper; wrappers whose DTO is not a sync DTO are skipped,
                // and the array is trimmed to the filled slots before the request.
                ParmsWorkspaceReplaceWithWorkspace[] rstParms =
                    new ParmsWorkspaceReplaceWithWorkspace[parmCount];
                // Counts the slots actually filled; it is shared by both loops, so component
                // entries follow the workspace entries.
                int counter = 0;

                // Dilemma handlers and the evaluate-only flag come from the base operation, just
                // as in the other update operations.
                ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
                parms.workspaceUpdateDilemmaHandler = WorkspaceUpdateDilemmaHandler;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions =  OutOfSyncDilemma.Instruction;
                parms.evaluateRequestOnly = this.EvaluateRequestOnly;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;

                if (workspaceWrappers != null && workspaceWrappers.Count > 0)
                {
                    foreach (WorkspaceWrapper wr in workspaceWrappers)
                    {
                        if (wr.DescribingDTO != null && wr.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO)
                        {
                            com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO workspaceSyncDTO = wr.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO;

                            /* Wit Replace target workspace */
                            ParmsWorkspaceReplaceWithWorkspace rstParm = new ParmsWorkspaceReplaceWithWorkspace();
                            rstParm.workspace = new ParmsWorkspace();
                            // The target is the outgoing flow target, so that workspace is
                            // replaced and the selected workspace is only read as the source.
                            rstParm.workspace.repositoryUrl = workspaceSyncDTO.TargetOutgoingRepositoryUrl;
                            rstParm.workspace.workspaceItemId = workspaceSyncDTO.TargetOutgoingWorkspaceItemId;
                            rstParm.sourceWorkspace = new ParmsWorkspace();
                            rstParm.sourceWorkspace.repositoryUrl = workspaceSyncDTO.RepositoryUrl;
                            rstParm.sourceWorkspace.workspaceItemId = workspaceSyncDTO.WorkspaceItemId;
                            rstParms[counter] = rstParm;
                            counter++;
                        }
                    }
                }
                
                if (componentWrappers != null && componentWrappers.Count > 0)
                {

                    foreach (ComponentWrapper wr in componentWrappers)
                    {
                        // Component wrappers whose parent workspace wrapper is missing, or is not
                        // a sync DTO, are skipped because the source workspace could not be named.
                        if (wr.DescribingDTO != null && wr.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO && 
                            wr.WorkspaceWrapper != null && wr.WorkspaceWrapper.DescribingDTO != null && wr.WorkspaceWrapper.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO)
                        {
                            com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentSyncDTO = wr.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
                            com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO workspaceSyncDTO = wr.WorkspaceWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO;

                            /* Wit Replace target workspace */
                            ParmsWorkspaceReplaceWithWorkspace rstParm = new ParmsWorkspaceReplaceWithWorkspace();
                            rstParm.workspace = new ParmsWorkspace();
                            // The target is the component's own outgoing target, which may differ
                            // from the workspace's, and the source is the parent workspace.
                            rstParm.workspace.repositoryUrl = componentSyncDTO.TargetOutgoingRepositoryUrl;
                            rstParm.workspace.workspaceItemId = componentSyncDTO.TargetOutgoingWorkspaceItemId;
                            rstParm.sourceWorkspace = new ParmsWorkspace();
                            rstParm.sourceWorkspace.repositoryUrl = workspaceSyncDTO.RepositoryUrl;
                            rstParm.sourceWorkspace.workspaceItemId = workspaceSyncDTO.WorkspaceItemId;
                            // Limits the replace to this single component; workspace entries leave
                            // the component list unset.
                            rstParm.componentItemIds = new string[] { componentSyncDTO.ComponentItemId };
                            rstParms[counter] = rstParm;
                            counter++;
                        }
                    }
                }
                // For example, 3 wrappers with one non-sync DTO fill 2 slots, so the array shrinks
                // to length 2. If every wrapper is skipped, an empty array is still sent.
                System.Array.Resize(ref rstParms, counter);
                parms.workspaceReplaceWithWorkspace = rstParms;
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                // Result is set before the refresh step and decides both whether it runs and the
                // return value.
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

        /// <summary>
        /// Refreshes the target workspaces, not the sources. A target named by several entries is
        /// refreshed once for each entry.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(ParmsWorkspaceUpdate parms)
        {
            if (parms.workspaceReplaceWithWorkspace != null)
            {
                foreach (ParmsWorkspaceReplaceWithWorkspace parm in parms.workspaceReplaceWithWorkspace)
                {
                    // Skipped wrappers leave no slots, since the array is trimmed.
                    string repositoryUrl = parm.workspace.repositoryUrl;
                    string workspaceItemId = parm.workspace.workspaceItemId;
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repositoryUrl, workspaceItemId);
                }
            }
        }
    }
}
