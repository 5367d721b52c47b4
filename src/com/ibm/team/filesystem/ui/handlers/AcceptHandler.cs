/*
 * Runs the Accept command on the pending changes tree. It takes either the selected items or, when
 * invoked from the button, all visible nodes, and sorts the incoming artifacts they carry into two
 * groups. Items whose owning workspace is a stream go to an inverted-delivery group (components
 * only when local, targeting the incoming stream and not replaced). Everything else goes to an
 * ordinary accept group, and each non-empty group becomes one operation that PerformExecute runs
 * in turn. EvaluateCanExecute applies the same selection rule to decide enablement, and PostRun
 * opens a port editor for each component the accept operation flags.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui.handlers
{
	/// <summary>
	/// Handler for the Accept command.
	/// </summary>
	/// <seealso cref="WorkspaceUpdateByAcceptHandler"/>
	public class AcceptHandler : WorkspaceUpdateByAcceptHandler, IMenuItemProvider
    {
        /// <summary>
        /// The command parameter is cast to this enum. BUTTON (also named Toolbar, with the same
        /// value 1) makes the command act on every visible node instead of the selection.
        /// </summary>
        public enum CommandSource { CONTEXTMENU = 0, BUTTON = 1, Toolbar = BUTTON }

        private readonly AbstractPendingChangesControl control;
        /// <summary>
        /// When true, the menu header reads as accept-hierarchy, and enablement looks for incoming
        /// changes anywhere in the component hierarchy. The flag is also handed to
        /// WorkspaceUpdateByAcceptOperation.
        /// </summary>
        private readonly bool isHierarchicalComponentOp;

        /// <summary>
        /// Non-hierarchical variant; delegates with isHierarchical set to false.
        /// </summary>
        public AcceptHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager)
            : this(control, contextManager, false)
        {
        }

		public AcceptHandler(AbstractPendingChangesControl control, 
            FilesystemOperationContextManager contextManager, bool isHierarchical)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand)
		{
            this.control = control;
            // The context is created once per control and filled later by CreateOperations through
            // SetContext, before any operations are built.
            OperationContext = contextManager.CreateFilesystemOperationContext(control);
            isHierarchicalComponentOp = isHierarchical;
		}

        /// <summary>
        /// Prepares the context menu and button contribution for the accept command.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            // The two contributions differ only in their header: the hierarchical one uses a
            // resource string, the other the command's own text.
            if (isHierarchicalComponentOp) {
                return new ContributedMenuItem()
                {
                    Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand,
                    Header = FilesystemUILibraryResources.AcceptHierarchy,
                    Icon = FilesystemImageCollection.GetImage("images\\accept_action.gif"),
                    CommandBindings = { Binding },
                    MenuGroup = MenuGroup.Update,
                    Relevance = 8
                };
            }
            return new ContributedMenuItem()
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand.Text,
                Icon = FilesystemImageCollection.GetImage("images\\accept_action.gif"),
                CommandBindings = { Binding },
                MenuGroup = MenuGroup.Update,
                Relevance = 8
            };
        }

        /// <summary>
        /// The operations are made and run in PerformExecute, so this single-operation hook is unused.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return null;
        }

        /// <summary>
        /// Replaces single-operation execution, because CreateOperations can yield up to two
        /// operations and each one runs separately. An operation that PreRun rejects is skipped,
        /// and the others still run.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            List<AbstractOperation> operations = CreateOperations(sender, ea);
            // Null means nothing was selected or visible. An empty list, meaning no usable
            // artifacts were found, simply makes the loop do nothing.
            if (operations == null)
                return;

            foreach (AbstractOperation operation in operations)
            {
                if (PreRun(operation))
                {
                    // Configuration comes after PreRun and before the run, so the flags it sets
                    // are in place when the operation starts.
                    ConfigureOperation(operation);
                    RunOperationWithProgressViewer(operation);
                }
            }
        }

        protected List<AbstractOperation> CreateOperations(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> treeNode;
            // A null parameter falls back to the selection. Any non-null parameter is cast
            // directly to CommandSource.
            if (ea.Parameter != null && (CommandSource)ea.Parameter == CommandSource.BUTTON)
            {
                treeNode = control.GetVisibleNodes();
            }
            else
            {
                treeNode = control.GetSelectedItems();
            }
            if (treeNode == null || treeNode.Count == 0)
                return null;

            // Records the tree nodes in the shared operation context before any artifacts are
            // derived from them.
            OperationContext.SetContext(treeNode);

            // Two parallel sets of four lists: the plain ones feed the normal accept, and the
            // 4InvDelivery ones feed the inverted delivery.
            var workspaceArtifactList = new List<WorkspaceArtifact>();
            var componentArtifactList = new List<ComponentArtifact>();
            var baselineArtifactList = new List<BaselineArtifact>();
            var changeSetArtifactList = new List<ChangeSetArtifact>();
            var workspaceArtifactList4InvDelivery = new List<WorkspaceArtifact>();
            var componentArtifactList4InvDelivery = new List<ComponentArtifact>();
            var baselineArtifactList4InvDelivery = new List<BaselineArtifact>();
            var changeSetArtifactList4InvDelivery = new List<ChangeSetArtifact>();

            foreach (PCTreeItem tNode in treeNode)
            {
                // A workspace node expands into one artifact per component in its sync data. A
                // node whose handle is not a WorkspaceSyncDTO, or has no components, adds nothing.
                if (tNode.Type == PCTreeItemType.WORKSPACE)
                {
                    WorkspaceSyncDTO wSyncDTO = tNode.Handle as WorkspaceSyncDTO;
                    if (wSyncDTO != null && wSyncDTO.Components != null)
                    {
                        // The workspace artifact is labelled with the current sandbox's display
                        // name rather than anything taken from the node.
                        WorkspaceArtifact wArtifact = new WorkspaceArtifact(SyncCache.Instance.CurrentSandbox.DisplayName, wSyncDTO);

                        foreach (ComponentSyncDTO cSyncDTO in wSyncDTO.Components)
                        {
                            ComponentArtifact cArtifact = new ComponentArtifact(wArtifact, cSyncDTO);
                            if (cArtifact != null)
                            {
                                if (cArtifact.workspaceArtifact.contextWorkspace.IsStream)
                                {

                                    // For a stream, a component is accepted normally if it is not
                                    // local, does not target the incoming stream, or has been
                                    // replaced. Example: Local true, IsTargetIncomingStream true
                                    // and Replaced false sends it to the inverted list; flipping
                                    // any one of the three sends it to the normal list.
                                    if (!cSyncDTO.Local || !cSyncDTO.IsTargetIncomingStream || cSyncDTO.Replaced)
                                        componentArtifactList.Add(cArtifact);
                                    else
                                        componentArtifactList4InvDelivery.Add(cArtifact);
                                }
                                else
                                    componentArtifactList.Add(cArtifact);
                            }
                        }
                    }
                }
                else if (tNode.Type == PCTreeItemType.COMPONENT || tNode.Type == PCTreeItemType.INCOMING)
                {
                    // Component and incoming nodes are converted to a ComponentArtifact. Any other
                    // artifact type makes the cast null, and the node is ignored.
                    ComponentArtifact cArtifact = tNode.ToArtifact() as ComponentArtifact;
                    if (cArtifact != null)
                    {
                        if (cArtifact.workspaceArtifact.contextWorkspace.IsStream)
                        {

                            ComponentSyncDTO cSyncDTO = cArtifact.component;
                            if (!cSyncDTO.Local || !cSyncDTO.IsTargetIncomingStream || cSyncDTO.Replaced)
                                componentArtifactList.Add(cArtifact);
                            else
                                componentArtifactList4InvDelivery.Add(cArtifact);
                        }
                        else
                            componentArtifactList.Add(cArtifact);
                    }
                }
                else if (tNode.Type == PCTreeItemType.INCOMING_BASELINE)
                {
                    BaselineArtifact baselineArtifact = tNode.ToArtifact() as BaselineArtifact;
                    if (baselineArtifact != null)
                    {
                        // Baselines in a stream context always go to inverted delivery, without
                        // the local and target tests applied to components.
                        if (baselineArtifact.componentArtifact.workspaceArtifact.contextWorkspace.IsStream)
                        {
                            baselineArtifactList4InvDelivery.Add(baselineArtifact);
                        }
                        else
                            baselineArtifactList.Add(baselineArtifact);
                    }
                }
                else if (tNode.Type == PCTreeItemType.INCOMING_CHANGESET)
                {
                    ChangeSetArtifact changeSetArtifact = tNode.ToArtifact() as ChangeSetArtifact;
                    if (changeSetArtifact != null)
                    {
                        if (changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.IsStream)
                        {
                            changeSetArtifactList4InvDelivery.Add(changeSetArtifact);
                        }
                        else
                            changeSetArtifactList.Add(changeSetArtifact);
                    }
                }
                else if (tNode.Type == PCTreeItemType.WORKITEM)
                {
                    // A work item contributes only its direct children that are incoming change
                    // sets. Other children and deeper descendants are ignored.
                    if (tNode.Count > 0)
                    {
                        foreach (PCTreeItem node in tNode)
                        {
                            if (node.Type == PCTreeItemType.INCOMING_CHANGESET)
                            {
                                ChangeSetArtifact changeSetArtifact = node.ToArtifact() as ChangeSetArtifact;
                                if (changeSetArtifact != null)
                                {
                                    if (changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.IsStream)
                                    {
                                        changeSetArtifactList4InvDelivery.Add(changeSetArtifact);
                                    }
                                    else
                                        changeSetArtifactList.Add(changeSetArtifact);
                                }
                            }
                        }
                    }
                }
            }

            List<AbstractOperation> operationList = new List<AbstractOperation>();

            // At most two operations result, normal accept first and inverted delivery second, so
            // the normal accept runs first whenever both exist.
            if (workspaceArtifactList.Count != 0 || componentArtifactList.Count != 0 || baselineArtifactList.Count != 0 || changeSetArtifactList.Count != 0)
            {
                operationList.Add(new WorkspaceUpdateByAcceptOperation(isHierarchicalComponentOp, workspaceArtifactList, componentArtifactList, baselineArtifactList, changeSetArtifactList));
            }

            if (workspaceArtifactList4InvDelivery.Count != 0 || componentArtifactList4InvDelivery.Count != 0 || baselineArtifactList4InvDelivery.Count != 0 || changeSetArtifactList4InvDelivery.Count != 0)
            {
                operationList.Add(new AcceptAsInvertedDeliverOperation(workspaceArtifactList4InvDelivery, componentArtifactList4InvDelivery, baselineArtifactList4InvDelivery, changeSetArtifactList4InvDelivery));
            }

            return operationList;
        }


		/// <summary>
		/// Uses the same button-or-selection rule as CreateOperations, then applies a chain of
		/// rejections. It returns true only if none of them fires.
		/// </summary>
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> treeNode;
            if (args.Parameter != null && (CommandSource)args.Parameter == CommandSource.BUTTON)
            {
                treeNode = control.GetVisibleNodes();
            } else {
                treeNode = control.GetSelectedItems();
            }
            if (treeNode == null || treeNode.Count == 0)
                return false;

            // While flow targets are shown for the sandbox, accept is limited to one component:
            // any workspace node disables it, and component or outgoing change-set nodes are
            // collected by component. Example: two change sets from one component give one set
            // entry and pass; a component node plus a change set from another component give two
            // entries and fail.
            if (SandboxHistoryManager.DefaultInstance.GetShowFlowTargetsForSandbox(SyncCache.Instance.GetCopyFileArea())) {
                HashSet<ComponentSyncDTO> components = new HashSet<ComponentSyncDTO>();
                foreach (PCTreeItem node in treeNode) {
                    if (node.Type == PCTreeItemType.WORKSPACE) {
                        return false;
                    } else if (node.Type == PCTreeItemType.COMPONENT) {
                        ComponentArtifact cArtifact = node.ToArtifact() as ComponentArtifact;
                        components.Add(cArtifact.component);
                    } else if (node.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                        ChangeSetArtifact changeSetArtifact = node.ToArtifact() as ChangeSetArtifact;
                        components.Add(changeSetArtifact.componentArtifact.component);
                    }
                }
                if (components.Count > 1) {
                    return false;
                }
            }
            
            // The hierarchical variant looks for incoming changes across the component hierarchy.
            // The plain variant needs incoming items among the nodes themselves.
            if (isHierarchicalComponentOp) {
                if (!TreeItemsUtil.IsThereIncomingInComponentHierarchy(treeNode))
                    return false;
            }
            else if (!TreeItemsUtil.AreThereIncoming(treeNode)) {
                return false;
            }
            // Selecting more than one baseline for the same component disables accept.
            if (TreeItemsUtil.AreThereMultipleBaselinesPerComponent(treeNode)) {
                return false;
            }
            
            return true;
		}

        /// <summary>
        /// Only a WorkspaceUpdateByAcceptOperation with exactly one selected component is changed.
        /// Inverted-delivery operations and multi-component selections are left as they were
        /// created.
        /// </summary>
        private void ConfigureOperation(AbstractOperation abstractOperation)
        {
            WorkspaceUpdateByAcceptOperation operation = abstractOperation as WorkspaceUpdateByAcceptOperation;
            List<ComponentArtifact> componentArtifactList = (operation != null) ? operation.SelectedComponentArtifacts : null;

            if (componentArtifactList != null && componentArtifactList.Count == 1)
            {
                // For that single component, the dilemma handler is told to continue on component
                // flow direction, and both component additions and deletions are flagged on the
                // operation.
                operation.WorkspaceUpdateDilemmaHandler.componentFlowDirection = "continue";
                operation.flagComponentFlowAdditions = true;
                operation.flagComponentFlowDeletions = true;
            }
        }

        /// <summary>
        /// Runs after each operation. For an accept that asked for it, opens a port editor for each
        /// listed component, then always defers to the base PostRun.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            if (operation is WorkspaceUpdateByAcceptOperation) {
                var wuop = operation as WorkspaceUpdateByAcceptOperation;
                var command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor;
                // Nothing opens if the run threw or was cancelled, if the operation did not
                // schedule the gap editor, or if its component list is null.
                if (wuop.ScheduleToOpenGapEditor && wuop.ComponentArtifactsForGapEditor != null && !exceptionOrCancelled) {
                    foreach (ComponentArtifact ca in wuop.ComponentArtifactsForGapEditor) {
                        var repoUrl = ca.workspaceArtifact.contextWorkspace.RepositoryUrl;
                        var workspaceItemId = ca.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                        var workspaceName = ca.workspaceArtifact.contextWorkspace.WorkspaceName;
                        var componentItemId = ca.component.ComponentItemId;
                        var componentName = ca.component.ComponentName;

                        // Each editor input names the repository, workspace and component of that
                        // artifact, plus the current sandbox's display name.
                        var input = new PortEditorInput(
                            repoUrl, workspaceItemId, workspaceName, componentItemId, componentName,
                            SyncCache.Instance.CurrentSandbox.DisplayName);

                        // A new handler is built for each component and executed directly, with
                        // this handler passed to ExecuteCommandExplicitly.
                        new com.ibm.team.filesystem.ui.handlers.port.OpenPortEditorHandler(
                            ParentControl as AbstractPendingChangesControl,
                            command, input)
                            .ExecuteCommandExplicitly(this);
                    }
                }
            }
            return base.PostRun(operation, exceptionOrCancelled);
        }
	}
}
