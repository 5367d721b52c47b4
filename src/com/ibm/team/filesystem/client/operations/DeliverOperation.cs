/*
 * Turns the pending-changes selection into a single deliver request: each selected workspace,
 * component, baseline and change set becomes its own entry with a source and a target workspace,
 * and Run sends them all, with the dilemma answers and lock choice, to the default filesystem
 * client. GetSource and GetTarget pick the flow endpoints for every entry and are virtual, so a
 * derived operation can choose them differently. GetFailingComponentName maps a component id from
 * a failed deliver back to a name by searching the same four lists.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations
{
    using System.Collections.Generic;

    using com.ibm.team.filesystem.client.resources;

    /// <summary>
    /// Builds one deliver request from the outgoing work selected in pending changes: whole
    /// workspaces, single components, and baselines and change sets, each to its flow target.
    /// </summary>
    public class DeliverOperation : AbstractDeliverOperation
    {
        /// <summary>
        /// The four lists are kept by reference and read both in Run and in
        /// GetFailingComponentName; none may be null, since each is walked with foreach.
        /// </summary>
        private readonly List<WorkspaceArtifact> workspaceArtifactList;
        private readonly List<ComponentArtifact> componentArtifactList;
        private readonly List<BaselineArtifact> baselineArtifactList;
        private readonly List<ChangeSetArtifact> changeSetArtifactList;
        /// <summary>
        /// Applies only to the component entries of the request; workspace, baseline and change set
        /// entries carry no such flag.
        /// </summary>
        private readonly bool isHierarchicalComponentOp;

        /// <summary>
        /// Non-hierarchical form: selected components are delivered without their subcomponents.
        /// </summary>
        public DeliverOperation(List<WorkspaceArtifact> workspaceArtifactList,
            List<ComponentArtifact> componentArtifactList, List<BaselineArtifact> baselineArtifactList,
            List<ChangeSetArtifact> changeSetArtifactList)
            : this(false, workspaceArtifactList, componentArtifactList, baselineArtifactList, changeSetArtifactList)
        {
        }

        /// <summary>
        /// isHierarchical delivers the subcomponents of each selected component too.
        /// </summary>
        public DeliverOperation(bool isHierarchical, List<WorkspaceArtifact> workspaceArtifactList,
            List<ComponentArtifact> componentArtifactList, List<BaselineArtifact> baselineArtifactList,
            List<ChangeSetArtifact> changeSetArtifactList)
        {
            this.isHierarchicalComponentOp = isHierarchical;
            this.workspaceArtifactList = workspaceArtifactList;
            this.componentArtifactList = componentArtifactList;
            this.baselineArtifactList = baselineArtifactList;
            this.changeSetArtifactList = changeSetArtifactList;
        }

        /// <summary>
        /// The name of a selected component with the id, for a message about a component the
        /// deliver failed on; empty when none of the selection has it.
        /// </summary>
        public string GetFailingComponentName(string componentId)
        {
            // Search order is components, then baselines, then change sets, then every component
            // of the selected workspaces, and the first match wins. So a component chosen directly
            // names itself before one reached through a baseline. Ids are compared with ==, an
            // exact ordinal string match.
            foreach (ComponentArtifact component in componentArtifactList)
            {
                if (component.component.ComponentItemId == componentId)
                {
                    return component.component.ComponentName;
                }
            }
            foreach (BaselineArtifact baseline in baselineArtifactList)
            {
                if (baseline.componentArtifact.component.ComponentItemId == componentId)
                {
                    return baseline.componentArtifact.component.ComponentName;
                }
            }
            foreach (ChangeSetArtifact changeSet in changeSetArtifactList)
            {
                if (changeSet.componentArtifact.component.ComponentItemId == componentId)
                {
                    return changeSet.componentArtifact.component.ComponentName;
                }
            }
            foreach (WorkspaceArtifact workspace in workspaceArtifactList)
            {
                // A workspace whose sync data lists no components is passed over; enumerating a
                // null collection would throw.
                if (workspace.contextWorkspace.Components == null)
                {
                    continue;
                }
                foreach (com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO component in workspace.contextWorkspace.Components)
                {
                    if (component.ComponentItemId == componentId)
                    {
                        return component.ComponentName;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The workspace work flows from in the request of an artifact of the workspace.
        /// </summary>
        protected virtual ParmsWorkspace GetSource(WorkspaceArtifact workspace, com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO component)
        {
            // The component argument is unused here: every entry flows from its artifact's own
            // context workspace, whatever component it concerns.
            return new ParmsWorkspace
            {
                repositoryUrl = workspace.contextWorkspace.RepositoryUrl,
                workspaceItemId = workspace.contextWorkspace.WorkspaceItemId
            };
        }

        /// <summary>
        /// The workspace work flows to: the outgoing flow target of the component, or of the
        /// workspace when no component is given.
        /// </summary>
        protected virtual ParmsWorkspace GetTarget(WorkspaceArtifact workspace, com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO component)
        {
            // A component's own flow target is used only when its target workspace id is neither
            // null nor empty; otherwise the workspace's outgoing target applies. Workspace entries
            // pass a null component, so they always take the workspace target.
            if (component != null && !string.IsNullOrEmpty(component.TargetOutgoingWorkspaceItemId))
            {
                return new ParmsWorkspace
                {
                    repositoryUrl = component.TargetOutgoingRepositoryUrl,
                    workspaceItemId = component.TargetOutgoingWorkspaceItemId
                };
            }
            return new ParmsWorkspace
            {
                repositoryUrl = workspace.contextWorkspace.TargetOutgoingRepositoryUrl,
                workspaceItemId = workspace.contextWorkspace.TargetOutgoingWorkspaceItemId
            };
        }

        /// <summary>
        /// Returns false when the server cancels the deliver at a dilemma, which the result names.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_deliver, 10);
            // Copy file area the deliver runs through. Each loop below overwrites it, so the call
            // uses the one from the last artifact added, in the order workspaces, components,
            // baselines, change sets: with any change set selected it is the last change set's,
            // with only workspaces the last workspace's.
            string cfa = null;
            try
            {
                // Capacity matches the list because each artifact adds exactly one entry.
                List<ParmsDeliverWorkspace> workspaces = new List<ParmsDeliverWorkspace>(workspaceArtifactList.Count);
                foreach (WorkspaceArtifact workspace in workspaceArtifactList)
                {
                    workspaces.Add(new ParmsDeliverWorkspace
                    {
                        sourceWorkspace = GetSource(workspace, null),
                        targetWorkspace = GetTarget(workspace, null)
                    });
                    cfa = workspace.cfa;
                }

                List<ParmsDeliverComponents> components = new List<ParmsDeliverComponents>(componentArtifactList.Count);
                foreach (ComponentArtifact component in componentArtifactList)
                {
                    // Each component gets its own entry holding a single id, even when several
                    // components share a source and a target.
                    components.Add(new ParmsDeliverComponents
                    {
                        sourceWorkspace = GetSource(component.workspaceArtifact, component.component),
                        targetWorkspace = GetTarget(component.workspaceArtifact, component.component),
                        componentItemIds = new string[] { component.component.ComponentItemId },
                        hierarchicalDeliver = isHierarchicalComponentOp
                    });
                    cfa = component.workspaceArtifact.cfa;
                }

                // Baselines and change sets share one entry type; each entry here sets either
                // baselineItemIds or changeSetItemIds, never both.
                List<ParmsDeliverChangeSetsOrBaselines> items = new List<ParmsDeliverChangeSetsOrBaselines>(baselineArtifactList.Count + changeSetArtifactList.Count);
                foreach (BaselineArtifact baseline in baselineArtifactList)
                {
                    items.Add(new ParmsDeliverChangeSetsOrBaselines
                    {
                        sourceWorkspace = GetSource(baseline.componentArtifact.workspaceArtifact, baseline.componentArtifact.component),
                        targetWorkspace = GetTarget(baseline.componentArtifact.workspaceArtifact, baseline.componentArtifact.component),
                        baselineItemIds = new string[] { baseline.baseline.BaselineItemId }
                    });
                    cfa = baseline.componentArtifact.workspaceArtifact.cfa;
                }
                foreach (ChangeSetArtifact changeSet in changeSetArtifactList)
                {
                    items.Add(new ParmsDeliverChangeSetsOrBaselines
                    {
                        sourceWorkspace = GetSource(changeSet.componentArtifact.workspaceArtifact, changeSet.componentArtifact.component),
                        targetWorkspace = GetTarget(changeSet.componentArtifact.workspaceArtifact, changeSet.componentArtifact.component),
                        changeSetItemIds = new string[] { changeSet.changeSet.ChangeSetItemId }
                    });
                    cfa = changeSet.componentArtifact.workspaceArtifact.cfa;
                }

                ParmsDeliver parms = new ParmsDeliver();
                parms.deliverWorkspaces = workspaces.ToArray();
                parms.deliverComponents = components.ToArray();
                parms.deliverChangeSetsOrBaselines = items.ToArray();
                // The dilemma answers and the lock-release choice are read here, when Run starts,
                // not at construction, so settings changed before Run take effect.
                parms.deliverDilemmaHandler = DeliverDilemmaHandler;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.deliveryRequiresHistoryReorderingDilemmaHandler = HistoryDilemmaHandler;
                parms.autoReleaseLocks = AutoReleaseLocks;
                // Two of the ten units cover building the request; the remaining eight go to the
                // server call.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                // Result is stored before the return value is taken from it, so a caller can read
                // which dilemma stopped a cancelled deliver.
                Result = FilesystemClient.DefaultInstance.Deliver(cfa, parms, new SubProgressMonitor(monitor, 8));
                return !Result.Cancelled;
            }
            finally
            {
                // Done runs in finally, closing the progress whether the deliver returns, is
                // cancelled or throws.
                monitor.Done();
            }
        }
    }
}
