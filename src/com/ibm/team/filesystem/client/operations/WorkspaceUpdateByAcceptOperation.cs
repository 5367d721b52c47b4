/*
 * Accepts incoming items into workspaces through a single workspace-update request. Whole
 * workspaces become plain accept entries sourced from their incoming target workspace. Each
 * selected component, baseline and change set becomes its own detailed entry naming the target and
 * source workspace and one item id. Run fills both arrays, attaches the dilemma handlers held by
 * the base operation, and sends the request through the base Run. Unless the run is cancelled, it
 * then raises refresh and component-deleted events for the affected workspaces.
 * IdentifyComponentsWithGap is called separately with gap results and sets the gap-editor flag and
 * component list that callers read afterwards.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.changeset;

namespace com.ibm.team.filesystem.client.operations
{
    using System.Collections.Generic;

    using com.ibm.team.filesystem.client.resources;

    public class WorkspaceUpdateByAcceptOperation : WorkspaceUpdateOperation
    {
        /// <summary>
        /// Whole workspaces to accept into, each paired in Run with its incoming target workspace
        /// as the source; must not be null, because Run reads its Count.
        /// </summary>
        private readonly List<WorkspaceArtifact> workpaceArtifactList;

        /// <summary>
        /// Components to accept one by one; Run reads its Count, so it must not be null. Each entry
        /// is marked hierarchical when isHierarchicalComponentOp is set.
        /// </summary>
        private readonly List<ComponentArtifact> componentArtifactList;

        /// <summary>
        /// Baselines to accept; each reaches its workspace and source through its
        /// componentArtifact, so that link must be filled.
        /// </summary>
        private readonly List<BaselineArtifact> baselineArtifactList;

        /// <summary>
        /// Change sets to accept, reached the same way as baselines; also the source of
        /// SelectedChangeSetArtifacts.
        /// </summary>
        private readonly List<ChangeSetArtifact> changeSetArtifactList;

        /// <summary>
        /// Set only by the constructor; it flags each component entry and also the request as a
        /// whole as hierarchical.
        /// </summary>
        private bool isHierarchicalComponentOp;

        /// <summary>
        /// Returns the list passed to the constructor itself, not a copy, so changes made by a
        /// caller show up here.
        /// </summary>
        public List<ChangeSetArtifact> SelectedChangeSetArtifacts
        {
            get { return changeSetArtifactList; }
        }

        public List<ComponentArtifact> SelectedComponentArtifacts
        {
            get { return componentArtifactList; }
        }

        /// <summary>
        /// Set to true by IdentifyComponentsWithGap; this class never clears it.
        /// </summary>
        public bool ScheduleToOpenGapEditor
        {
            get;
            set;
        }

        /// <summary>
        /// Components whose selected change sets were reported as having gaps, filled by
        /// IdentifyComponentsWithGap; null until that call.
        /// </summary>
        public List<ComponentArtifact> ComponentArtifactsForGapEditor
        {
            get;
            set;
        }

        /// <summary>
        /// Non-hierarchical form: delegates with isHierarchical false.
        /// </summary>
        public WorkspaceUpdateByAcceptOperation(List<WorkspaceArtifact> workpaceArtifactList,
            List<ComponentArtifact> componentArtifactList, List<BaselineArtifact> baselineArtifactList,
            List<ChangeSetArtifact> changeSetArtifactList)
            : this(false, workpaceArtifactList, componentArtifactList, baselineArtifactList, changeSetArtifactList)
        {
        }

        public WorkspaceUpdateByAcceptOperation(bool isHierarchical, List<WorkspaceArtifact> workpaceArtifactList,
            List<ComponentArtifact> componentArtifactList, List<BaselineArtifact> baselineArtifactList,
            List<ChangeSetArtifact> changeSetArtifactList)
        {
            this.isHierarchicalComponentOp = isHierarchical;
            this.workpaceArtifactList = workpaceArtifactList;
            this.componentArtifactList = componentArtifactList;
            this.baselineArtifactList = baselineArtifactList;
            this.changeSetArtifactList = changeSetArtifactList;
            SetDisconnectedComponentsDirection(true);
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Ten units of progress: two are reported after building the parameters and the
            // remaining eight go to the sub-monitor given to the server run.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.WorkspaceUpdateByAcceptOperation_progress, 10);
            // Stays null when all four lists are empty; otherwise each artifact overwrites it, so
            // the value from the last artifact visited is passed on.
            string cfa = null;

            // One slot per component, baseline and change set, filled in that order by a shared
            // counter; for example 2 components, 1 baseline and 3 change sets give 6 slots, at
            // indexes 0–1, 2 and 3–5.
            ParmsWorkspaceAcceptDetailed[] itemsArray = new ParmsWorkspaceAcceptDetailed[componentArtifactList.Count + baselineArtifactList.Count + changeSetArtifactList.Count];
            ParmsWorkspaceAccept[] parmsArrayForAllWorkspace = new ParmsWorkspaceAccept[workpaceArtifactList.Count];
            int workspaceCounter = 0;
            int counter = 0;
            try
            {
                // Each workspace is accepted as a whole: the target is the context workspace and
                // the source is its incoming target workspace.
                foreach (WorkspaceArtifact workspaceAccept in workpaceArtifactList)
                {
                    ParmsWorkspaceAccept parm = new ParmsWorkspaceAccept();
                    parm.workspace = new ParmsWorkspace();
                    parm.workspace.repositoryUrl = workspaceAccept.contextWorkspace.RepositoryUrl;
                    parm.workspace.workspaceItemId = workspaceAccept.contextWorkspace.WorkspaceItemId;
                    parm.sourceWorkspace = new ParmsWorkspace();
                    parm.sourceWorkspace.repositoryUrl = workspaceAccept.contextWorkspace.TargetIncomingRepositoryUrl;
                    parm.sourceWorkspace.workspaceItemId = workspaceAccept.contextWorkspace.TargetIncomingWorkspaceItemId;
                    parmsArrayForAllWorkspace[workspaceCounter++] = parm;
                    cfa = workspaceAccept.cfa;
                }
                foreach (ComponentArtifact component in componentArtifactList)
                {
                    ParmsWorkspaceAcceptDetailed workspaceAccept = new ParmsWorkspaceAcceptDetailed();
                    workspaceAccept.workspace = new ParmsWorkspace();
                    workspaceAccept.workspace.repositoryUrl = component.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    workspaceAccept.workspace.workspaceItemId = component.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    workspaceAccept.sourceWorkspace = new ParmsWorkspace();
                    workspaceAccept.sourceWorkspace.repositoryUrl = component.component.TargetIncomingRepositoryUrl;
                    workspaceAccept.sourceWorkspace.workspaceItemId = component.component.TargetIncomingWorkspaceItemId;
                    // One id per entry, so accepting three components sends three separate
                    // detailed entries rather than one entry with three ids.
                    workspaceAccept.componentItemIds = new string[] { component.component.ComponentItemId };
                    workspaceAccept.hierarchicalAccept = isHierarchicalComponentOp;
                    itemsArray[counter++] = workspaceAccept;
                    cfa = component.workspaceArtifact.cfa;
                }

                // Baselines carry no hierarchical flag; only component entries do.
                foreach (BaselineArtifact baseline in baselineArtifactList)
                {
                    ParmsWorkspaceAcceptDetailed workspaceAccept = new ParmsWorkspaceAcceptDetailed();
                    workspaceAccept.workspace = new ParmsWorkspace();
                    workspaceAccept.workspace.repositoryUrl = baseline.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    workspaceAccept.workspace.workspaceItemId = baseline.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    workspaceAccept.sourceWorkspace = new ParmsWorkspace();
                    workspaceAccept.sourceWorkspace.repositoryUrl = baseline.componentArtifact.component.TargetIncomingRepositoryUrl;
                    workspaceAccept.sourceWorkspace.workspaceItemId = baseline.componentArtifact.component.TargetIncomingWorkspaceItemId;
                    workspaceAccept.baselineItemIds = new string[] { baseline.baseline.BaselineItemId };
                    itemsArray[counter++] = workspaceAccept;
                    cfa = baseline.componentArtifact.workspaceArtifact.cfa;
                }

                foreach (ChangeSetArtifact changeSet in changeSetArtifactList)
                {
                    ParmsWorkspaceAcceptDetailed workspaceAccept = new ParmsWorkspaceAcceptDetailed();
                    workspaceAccept.workspace = new ParmsWorkspace();
                    workspaceAccept.workspace.repositoryUrl = changeSet.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    workspaceAccept.workspace.workspaceItemId = changeSet.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    workspaceAccept.sourceWorkspace = new ParmsWorkspace();
                    workspaceAccept.sourceWorkspace.repositoryUrl = changeSet.componentArtifact.component.TargetIncomingRepositoryUrl;
                    workspaceAccept.sourceWorkspace.workspaceItemId = changeSet.componentArtifact.component.TargetIncomingWorkspaceItemId;
                    workspaceAccept.changeSetItemIds = new string[] { changeSet.changeSet.ChangeSetItemId };
                    itemsArray[counter++] = workspaceAccept;
                    cfa = changeSet.componentArtifact.workspaceArtifact.cfa;
                }

                // Whole-workspace and per-item accepts go to the server together in one request,
                // with the dilemma instructions taken from the base operation.
                ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();
                parms.workspaceAccept = parmsArrayForAllWorkspace;
                parms.workspaceAcceptDetailed = itemsArray;
                parms.workspaceUpdateDilemmaHandler = WorkspaceUpdateDilemmaHandler;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.evaluateRequestOnly = this.EvaluateRequestOnly;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.hierarchicalOperation = isHierarchicalComponentOp;
                // Progress and cancellation are checked once, after all parameters are built and
                // before the request is sent.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                // The response is stored in the base Result property, which SynchronizeComponents
                // reads next, so it must be assigned before synchronization.
                Result = Run(parms, new SubProgressMonitor(monitor, 8));
                // A cancelled run skips every refresh event and makes Run return false.
                if (!Result.Cancelled)
                {
                    SynchronizeWithTeamArtifacts(cfa, parms);
                }
                return !Result.Cancelled;
            }
            finally
            {
                // Runs on both normal and exceptional exit, so the monitor is always closed.
                monitor.Done();
            }
        }

        /// <summary>
        /// Component flow additions and accepted components are handled first, then workspaces with
        /// incoming baselines, then accepted baselines. Only SynchronizeComponents skips duplicate
        /// workspaces, so the later steps may refresh a workspace that was already refreshed.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(string cfa, ParmsWorkspaceUpdate parms)
        {
            SynchronizeComponents(parms);
            SynchronizeWorkspaces(cfa);
            SynchronizeBaselines();
        }

        /// <summary>
        /// Raises one refresh per baseline artifact, so two baselines accepted into the same
        /// workspace raise two events for it.
        /// </summary>
        private void SynchronizeBaselines()
        {
            if (baselineArtifactList != null && baselineArtifactList.Count != 0)
            {
                foreach (BaselineArtifact baseline in baselineArtifactList)
                {
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(
                        baseline.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl, baseline.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId);
                }
            }
        }

        /// <summary>
        /// Checks the sync data captured before the accept, raising one refresh for each component
        /// that had incoming baselines; a workspace with three such components is refreshed three
        /// times.
        /// </summary>
        private void SynchronizeWorkspaces(string cfa)
        {
            if (workpaceArtifactList != null && workpaceArtifactList.Count != 0)
            {
                foreach (WorkspaceArtifact workspace in workpaceArtifactList)
                {
                    com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO sync = workspace.contextWorkspace;
                    if (sync != null)
                    {
                        com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO[] compSyncs = sync.Components;
                        if (compSyncs != null && compSyncs.Length > 0)
                        {
                            foreach (com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO compSync in compSyncs)
                            {
                                if (compSync.IncomingBaselines != null && compSync.IncomingBaselines.Length > 0)
                                {
                                    PendingChangesSynchronizer
                                        .RaiseWorkspaceRefreshEvent(workspace.contextWorkspace.RepositoryUrl, workspace.contextWorkspace.WorkspaceItemId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// contextItemIds records workspaces already refreshed, so that the flow-addition and
        /// component passes raise at most one refresh per workspace; the deletion pass does not use
        /// it.
        /// </summary>
        private void SynchronizeComponents(ParmsWorkspaceUpdate parms)
        {
            List<string> contextItemIds = new List<string>();
            if (Result.ComponentFlowAdditions != null && Result.ComponentFlowAdditions.Length > 0)
            {
                // Flow additions are synchronized only when the component-flow dilemma was
                // answered with "continue"; with any other answer they are ignored here.
                if (parms.workspaceUpdateDilemmaHandler != null && "continue".Equals(parms.workspaceUpdateDilemmaHandler.componentFlowDirection))
                {
                    foreach (com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO compFlowAdd in Result.ComponentFlowAdditions)
                    {
                        // Only connections that are workspace contexts are refreshed; others, and
                        // workspaces already in contextItemIds, are skipped.
                        if(compFlowAdd.Connection.IsWorkspaceContext && !Contains(contextItemIds, compFlowAdd.Connection.ContextItemId))
                        {
                            PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(
                                compFlowAdd.Connection.RepositoryURL, compFlowAdd.Connection.ContextItemId);
                            contextItemIds.Add(compFlowAdd.Connection.ContextItemId);
                        }
                    }
                }
            }
            // A selected component causes a refresh only when it had incoming baselines and its
            // workspace was not already refreshed above.
            if (componentArtifactList != null && componentArtifactList.Count > 0)
            {
                foreach (ComponentArtifact component in componentArtifactList)
                {
                    if (!Contains(contextItemIds,component.workspaceArtifact.contextWorkspace.WorkspaceItemId))
                    {
                        if (component.component.IncomingBaselines != null && component.component.IncomingBaselines.Length > 0)
                        {
                            PendingChangesSynchronizer
                                .RaiseWorkspaceRefreshEvent(component.workspaceArtifact.contextWorkspace.RepositoryUrl, component.workspaceArtifact.contextWorkspace.WorkspaceItemId);
                            contextItemIds.Add(component.workspaceArtifact.contextWorkspace.WorkspaceItemId);
                        }
                    }
                }
            }
            // Every workspace-context deletion raises its own component-deleted event, even when
            // the same workspace has already been refreshed.
            if (Result.ComponentFlowDeletions != null && Result.ComponentFlowDeletions.Length > 0)
            {
                if (parms.workspaceUpdateDilemmaHandler != null && "continue".Equals(parms.workspaceUpdateDilemmaHandler.componentFlowDirection))
                {
                    foreach (com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO compFlowDelete in Result.ComponentFlowDeletions)
                    {
                        if (compFlowDelete.Connection.IsWorkspaceContext)
                        {
                            PendingChangesSynchronizer.RaiseComponentDeletedEvent(
                                compFlowDelete.Connection.RepositoryURL, compFlowDelete.Connection.ContextItemId, compFlowDelete.ComponentItemId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// gapDtos must not be null. Once the selection is non-null, the flag is always set, even
        /// when no gap change set matches and the component list ends up empty.
        /// </summary>
        public void IdentifyComponentsWithGap(GapChangeSetsDTO[] gapDtos)
        {
            if (SelectedChangeSetArtifacts == null)
            {
                return;
            }

            // Set of selected change sets Ids.
            var csHT = new Dictionary<string, ChangeSetArtifact>(SelectedChangeSetArtifacts.Count);
            foreach (ChangeSetArtifact csArtifact in SelectedChangeSetArtifacts)
            {
                // When a change set id appears twice in the selection, the first artifact is kept
                // and later ones are ignored.
                if (!csHT.ContainsKey(csArtifact.changeSet.ChangeSetItemId)) 
                {
                    csHT.Add(csArtifact.changeSet.ChangeSetItemId, csArtifact);    
                }
            }

            // Build list of change set artifacts that has gap
            var csArtifactList = new List<ChangeSetArtifact>();
            foreach (GapChangeSetsDTO gapDto in gapDtos) 
            {
                // Gap ids that were not selected are dropped. An id listed in two gap DTOs is
                // added twice here, but its component is deduplicated below.
                foreach (string csItemId in gapDto.ChangeSetItemIds) 
                {
                    if (csHT.ContainsKey(csItemId))
                    {
                        csArtifactList.Add(csHT[csItemId]);
                    }
                }
            }

            // Idenify components corresponding the above list, so as to open gap editor later.
            List<ComponentArtifact> componentArtifactList = new List<ComponentArtifact>();
            // A component is identified by its component id together with its workspace id, so the
            // same component selected in two workspaces yields two entries.
            ComponentArtifact component;
            foreach (ChangeSetArtifact csArtifact in csArtifactList)
            {
                component = csArtifact.componentArtifact;
                
                if (Contains(componentArtifactList, component))
                {
                    continue;
                }

                componentArtifactList.Add(component);
            }

            // The component list is stored for the caller, which decides when to open the gap
            // editor.
            ScheduleToOpenGapEditor = true;
            ComponentArtifactsForGapEditor = componentArtifactList;
        }

        /// <summary>
        /// Linear, case-sensitive ordinal search; a null list or a null string gives false rather
        /// than an exception.
        /// </summary>
        private bool Contains(List<string> list, string str)
        {
            if (list == null || str == null)
            {
                return false;
            }

            foreach (string s in list)
            {
                if (str.Equals(s))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the string overload, this one needs a non-null list and fully linked artifacts;
        /// two artifacts match only when both the component id and the workspace id are equal.
        /// </summary>
        private static bool Contains(List<ComponentArtifact> componentArtifacts, ComponentArtifact component)
        {
            if (componentArtifacts.Count == 0)
            {
                return false;
            }

            foreach (ComponentArtifact c in componentArtifacts)
            {
                if (c.component.ComponentItemId.Equals(component.component.ComponentItemId) &&
                    component.workspaceArtifact.contextWorkspace.WorkspaceItemId.Equals(c.workspaceArtifact.contextWorkspace.WorkspaceItemId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
