/*
 * Builds the deliver operation for the pending changes view. When the command parameter is the
 * BUTTON source it uses all visible tree nodes; otherwise it uses only the selected nodes.
 * CreateOperation sorts those nodes into workspace, component, baseline and change set artifact
 * lists and passes them to a DeliverOperation. EvaluateCanExecute chooses nodes the same way to
 * decide whether the command is enabled. The isHierarchicalComponentOp flag is fixed at
 * construction and changes the menu header, the enable check and the operation's own mode.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
	using System.Collections.Generic;

	using com.ibm.team.filesystem.client;
	using com.ibm.team.filesystem.client.operations;
	using com.ibm.team.filesystem.ui.resources;
	using com.ibm.team.filesystem.ui.util;
	using com.ibm.team.foundation.core.operations;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.foundation.ui.registry;
	using com.ibm.team.foundation.ui.util;
	using com.ibm.team.scm.common;
	using com.ibm.team.scm.common.events;
	using com.ibm.team.scm.common.wrappers;
	using com.ibm.team.scm.ui;
	using System.Windows;
	using System.Windows.Input;
	

	public class DeliverHandler : GenericPCDeliverHandler, IMenuItemProvider
	{
		/// <summary>
		/// Values passed as the command parameter to choose which nodes a deliver acts on.
		/// </summary>
		public enum CommandSource
		{
			CONTEXTMENU,
			BUTTON,
			/// <summary>
			/// Toolbar has the same underlying value as BUTTON, so a Toolbar parameter compares
			/// equal to BUTTON and takes the visible-nodes path.
			/// </summary>
			Toolbar = BUTTON
		}
		/// <summary>
		/// Only the two-argument constructor sets this, so the single-argument constructor always
		/// builds a non-hierarchical handler.
		/// </summary>
		private bool isHierarchicalComponentOp = false;
		public DeliverHandler(AbstractPendingChangesControl control)
			: base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand)
		{
		}

		public DeliverHandler(AbstractPendingChangesControl control, bool isHierarchical)
			: base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand)
		{
			this.isHierarchicalComponentOp = isHierarchical;
		}

		public ContributedMenuItem GetContributedMenuItem()
		{
			// Both menu items share the command, icon, group and relevance; only the header
			// differs, using a dedicated resource string for the hierarchical variant.
			if (isHierarchicalComponentOp)
			{
				return new ContributedMenuItem()
				{
					Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand,
					Header = FilesystemUILibraryResources.DeliverHierarchyCommand,
					Icon = FilesystemImageCollection.GetImage("images\\deliver_action.gif"),
					CommandBindings = { Binding },
					MenuGroup = MenuGroup.ACTIONS_SHARING,
					Relevance = 9
				};
			}
			
			return new ContributedMenuItem()
			{
				Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand,
				Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand.Text,
				Icon = FilesystemImageCollection.GetImage("images\\deliver_action.gif"),
				CommandBindings = { Binding },
				MenuGroup = MenuGroup.ACTIONS_SHARING,
				Relevance = 9
			};
		}

		protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
		{
			List<PCTreeItem> selectedItems;

			// A non-null parameter is unboxed as a CommandSource, so callers must pass a
			// CommandSource value (or its underlying integer) here.
			if((ea.Parameter != null) && ((CommandSource)ea.Parameter == CommandSource.BUTTON))
			{ // If the level of signal button was used to start the Deliver, operate against all visible nodes
				selectedItems = control.GetVisibleNodes();
			}
			else
			{ // No parameter provided for the ExecutedRoutedEventArgs, use only those nodes selected in the Outgoing view
				selectedItems = control.GetSelectedItems();
			}


			// The confirmation for change sets without a comment runs before the pre-deliver
			// check; declining either one returns null, and no operation is run.
			if (TreeItemsUtil.AreThereChangeSetsWithNoComment(selectedItems))
			{
				if (!ConfirmChangeSetWithNoComment())
				{
					return null;
				}
			}

			if (!RunPreDeliverCheck(sender, ea, selectedItems))
			{
				return null;
			}

			List<WorkspaceArtifact> workspaceArtifactList = new List<WorkspaceArtifact>();
			List<ComponentArtifact> componentArtifactList = new List<ComponentArtifact>();
			List<BaselineArtifact> baselineArtifactList = new List<BaselineArtifact>();
			List<ChangeSetArtifact> changeSetArtifactList = new List<ChangeSetArtifact>();

			foreach (PCTreeItem item in selectedItems)
			{
				if (item.Type == PCTreeItemType.WORKSPACE)
				{
					com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO dto = item.Handle as
						com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO;

					if (dto != null && dto.Components != null)
					{
						WorkspaceArtifact wsArtifact = new WorkspaceArtifact(
							SyncCache.Instance.CurrentSandbox.DisplayName, dto);

						// If every component flows to the workspace's own target, the workspace is
						// delivered as a whole. If any component targets a different workspace,
						// each component is added on its own so that its target is kept. Example:
						// a workspace target "A" with components targeting "A", "" and "B" yields
						// three component artifacts, because "B" differs.
						if (!HasComponentWithNonDefaultTarget(dto))
						{
							// add all as workspace
							workspaceArtifactList.Add(wsArtifact);
						}
						else
						{
							// must add them all as components when one of them has a redirect
							foreach (com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO comp in dto.Components)
							{
								ComponentArtifact compArtifact = new ComponentArtifact(wsArtifact, comp);
								if (compArtifact != null)
								{
									componentArtifactList.Add(compArtifact);
								}
							}
						}
					}
				}
				else if (item.Type == PCTreeItemType.COMPONENT ||
						 item.Type == PCTreeItemType.OUTGOING || item.Type == PCTreeItemType.OUTGOING_GROUP_DIS)
				{
					componentArtifactList.Add(item.ToArtifact() as ComponentArtifact);
				}
				else if (item.Type == PCTreeItemType.OUTGOING_BASELINE)
				{
					baselineArtifactList.Add(item.ToArtifact() as BaselineArtifact);
				}
				else if (item.Type == PCTreeItemType.OUTGOING_CHANGESET)
				{
					changeSetArtifactList.Add(item.ToArtifact() as ChangeSetArtifact);
				}
				else if (item.Type == PCTreeItemType.WORKITEM ||
					item.Type == PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET)
				{
					// Work item nodes contribute only their outgoing change set children. The
					// flow-target check is made on the work item node itself, so all of its
					// children pass or fail together.
					if (item.Count > 0)
					{
						foreach (PCTreeItem child in item)
						{
							if (child.Type == PCTreeItemType.OUTGOING_CHANGESET &&
								TreeItemsUtil.IsOutgoingFlowTargetSet(item))
							{
								changeSetArtifactList.Add(child.ToArtifact() as ChangeSetArtifact);
							}
						}
					}
				}
			}


			// If no node produced an artifact, for example when only unrelated node types were
			// chosen, null is returned and nothing is delivered.
			if ((workspaceArtifactList.Count == 0) &&
				(componentArtifactList.Count == 0) &&
				(baselineArtifactList.Count == 0) &&
				(changeSetArtifactList.Count == 0))
			{
				return null;
			}

			DeliverOperation deliverOperation = new DeliverOperation(
				this.isHierarchicalComponentOp, workspaceArtifactList, componentArtifactList,
				baselineArtifactList, changeSetArtifactList);

			return deliverOperation;
		}

		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			List<PCTreeItem> selectedItems;

			// Chooses nodes exactly as CreateOperation does, so the enabled state matches the set
			// that would be delivered.
			if ((args.Parameter != null) && ((CommandSource)args.Parameter == CommandSource.BUTTON))
			{ // If the level of signal button was used to start the Deliver, operate against all visible nodes
				selectedItems = control.GetVisibleNodes();
			}
			else
			{ // No parameter provided for the ExecutedRoutedEventArgs, use only those nodes selected in the Outgoing view
				selectedItems = control.GetSelectedItems();
			}

			if (selectedItems == null || selectedItems.Count == 0)
			{
				return false;
			}

			// When flow targets are shown, a workspace node disables the command. Component and
			// outgoing change set nodes add their component DTO to the set, and other node types
			// add nothing. More than one distinct component in the set also disables the command.
			if (SandboxHistoryManager.DefaultInstance.GetShowFlowTargetsForSandbox(SyncCache.Instance.GetCopyFileArea()))
			{
				// in order to avoid setting a default flow target on a new change set, the selection must all be of the same component
				HashSet<com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO> components =
					new HashSet<com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO>();
				foreach (PCTreeItem item in selectedItems)
				{
					if (item.Type == PCTreeItemType.WORKSPACE)
					{
						return false;
					}
					else if (item.Type == PCTreeItemType.COMPONENT)
					{
						ComponentArtifact comp = item.ToArtifact() as ComponentArtifact;
						components.Add(comp.component);
					}
					else if (item.Type == PCTreeItemType.OUTGOING_CHANGESET)
					{
						ChangeSetArtifact cs = item.ToArtifact() as ChangeSetArtifact;
						components.Add(cs.componentArtifact.component);
					}
				}

				if (components.Count > 1)
				{
					return false;
				}
			}

			// A hierarchical handler is enabled only when outgoing changes exist somewhere in the
			// component hierarchy of the nodes; otherwise the inherited ShouldEnable check
			// decides.
			if (isHierarchicalComponentOp)
			{
				return TreeItemsUtil.IsThereOutgoingInComponentHierarchy(selectedItems);
			}

			return this.ShouldEnable(selectedItems);
		}

		protected override string GetFailingComponentName(AbstractDeliverOperation abstractOperation, string componentId)
		{
			DeliverOperation deliverOperation = null;
			// The is test is false for a null operation as well, so both null and any other
			// operation type yield an empty name.
			if (abstractOperation is DeliverOperation)
			{
				deliverOperation = abstractOperation as DeliverOperation;
			}
			if (deliverOperation == null)
			{
				return string.Empty;
			}


			return deliverOperation.GetFailingComponentName(componentId);
		}

		// if all the same, don't include in the artifact list, otherwise, include all
		private bool HasComponentWithNonDefaultTarget(
			com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO workspaceSyncDto)
		{
			if (workspaceSyncDto != null && workspaceSyncDto.Components != null)
			{
				// Returns false when the DTO or its component list is null.
				string wsTarget = workspaceSyncDto.TargetOutgoingWorkspaceItemId;
				foreach (com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO comp in
					 workspaceSyncDto.Components)
				{
					// A component counts as redirected only when both the workspace target and its
					// own target are non-empty and differ; an empty component target is treated as
					// following the workspace. Example: workspace "A" and component "" gives
					// false, while workspace "A" and component "B" returns true on the first such
					// component.
					if (!string.IsNullOrEmpty(wsTarget) && (
						!string.IsNullOrEmpty(comp.TargetOutgoingWorkspaceItemId)) &&
						!comp.TargetOutgoingWorkspaceItemId.Equals(wsTarget))
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
