/*
 * Discards suspended change sets. The list is either given at construction or rebuilt from the
 * tree selection on each run. The listFromSelection flag records that the list came from the
 * selection, so later runs and enable checks read the selection again instead of reusing a stale
 * list. CreateOperation asks for confirmation first and then builds a
 * DiscardSuspendedChangeSetOperation from the list. PostRun announces the discarded ids using the
 * first wrapper's repository.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
	using com.ibm.team.filesystem.client.operations;
	using com.ibm.team.filesystem.ui.resources;
	using com.ibm.team.foundation.core.operations;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.foundation.ui.registry;
	using com.ibm.team.foundation.ui.wpf;
	using com.ibm.team.scm.client;
	using com.ibm.team.scm.common;
	using com.ibm.team.scm.common.events;
	using com.ibm.team.scm.common.wrappers;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;

	public class DiscardSuspendedChangeSetHandler : OperationCommandHandler, IMenuItemProvider
	{
		private AbstractPendingChangesControl control = null;
		private List<ChangeSetWrapper> changeSetWrapperList;
		/// <summary>
		/// Once set to true it is never cleared, so a handler that has built its list from the
		/// selection keeps rebuilding it on every run.
		/// </summary>
		private bool listFromSelection = false;

		public DiscardSuspendedChangeSetHandler(AbstractPendingChangesControl control)
			:base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DiscardSuspendedChangeSetsCommand)
		{
			this.control = control;
		}

		/// <summary>
		/// Chains to the single-argument constructor. A null or empty list here still makes the
		/// handler fall back to the selection.
		/// </summary>
		public DiscardSuspendedChangeSetHandler(AbstractPendingChangesControl control, List<ChangeSetWrapper> changeSetWrapperList)
			: this (control)
		{
			this.control = control;
			this.changeSetWrapperList = changeSetWrapperList;
		}
		
		#region IOperationCommandHandler implementation
		
		public override string ActionTitle
		{
			get { return FilesystemUILibraryResources.DiscardChangeSets; }
		}

		protected override string ErrorMessage
		{
			get { return FilesystemUILibraryResources.ProblemDiscardingChangeSets; }
		}

		public ContributedMenuItem GetContributedMenuItem() 
		{
			return new ContributedMenuItem() 
			{
				Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DiscardSuspendedChangeSetsCommand,
				Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DiscardSuspendedChangeSetsCommand.Text,
				Icon = FilesystemImageCollection.GetImage("images\\clear.gif"),
				CommandBindings = { Binding },
				MenuGroup = MenuGroup.ACTIONS_SHARING,
				Relevance = 8
			};
		}

		protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
		{
			// Confirmation comes before the list is built, so declining does no work and returns
			// null.
			if (!ConfirmDiscardOnce()) return null;

			// A fixed, non-empty list given at construction is used as is; in every other case the
			// list is rebuilt from the current selection.
			if (listFromSelection || changeSetWrapperList == null || changeSetWrapperList.Count == 0)
			{
				if (control != null)
				{
					List<PCTreeItem> selectedItems = control.GetSelectedItems();
					if (selectedItems == null || selectedItems.Count == 0) return null;

					// Replaces any earlier list, so change sets from a previous selection are not
					// carried over.
					changeSetWrapperList = new List<ChangeSetWrapper>();
					listFromSelection = true;

					foreach (PCTreeItem item in selectedItems)
					{
						// A suspended component node adds a wrapper for each of its suspended
						// change sets, and a suspended change set node adds its own wrapper. Other
						// node types add nothing, so the list can end up empty and an operation is
						// still created.
						if (item.Type == PCTreeItemType.SUSPENDED)
						{
							ComponentArtifact componentArtifact = item.ToArtifact() as ComponentArtifact;
							foreach (com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO csDTO
								in componentArtifact.component.Suspended)
							{
								// Change sets collected here are rebuilt from the selection on
								// each execution.
								changeSetWrapperList.Add(createCSWrapper(csDTO, componentArtifact));
							}
						}
						else if (item.Type == PCTreeItemType.SUSPENDED_CHANGESET)
						{
							changeSetWrapperList.Add(item.Wrapper as ChangeSetWrapper);
						}
					}
				}
				else
				{
					// With no control, no selection can be read, so no operation is created.
					return null;
				}
			}

			DiscardSuspendedChangeSetOperation op = new DiscardSuspendedChangeSetOperation(changeSetWrapperList);

			return op;
		}

		private ChangeSetWrapper createCSWrapper(
			com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO csDTO, ComponentArtifact componentArtifact)
		{
			// Copies each work item's label, id and item id; a null work item array gives an empty
			// list.
			List<WorkItemDataInChangeset> workItemDataInChangesetList = new List<WorkItemDataInChangeset>();
			if (csDTO.WorkItems != null)
			{
				foreach (com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO workItem in csDTO.WorkItems)
				{
					WorkItemDataInChangeset witem = new WorkItemDataInChangeset();
					witem.Summary = workItem.Label;
					witem.Id = workItem.Id;
					witem.WorkItemItemId = workItem.WorkItemItemId;
					workItemDataInChangesetList.Add(witem);
				}
			}
			// The workspace id comes from the component's workspace artifact, and the last change
			// date is passed as its ToString text.
			return new com.ibm.team.scm.common.wrappers.ChangeSetWrapper(
				csDTO.RepositoryUrl,
				componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId,
				csDTO.ComponentItemId,
				csDTO.ComponentName,
				csDTO.ChangeSetItemId,
				csDTO.ChangeSetComment,
				csDTO.AuthorContributorItemId,
				csDTO.AuthorContributorName,
				csDTO.LastChangeDate.ToString(),
				null,
				com.ibm.team.foundation.core.wrappers.WrapperContext.TIGHT_COUPLING_WRAPPING,
				workItemDataInChangesetList
			);
		}

		#endregion
		private bool ConfirmDiscardOnce()
		{
			MessageBoxResult result =
					MessageDialog.YesNo(ActionTitle, FilesystemUILibraryResources.DiscardWarning,
							MessageBoxResult.No);

			if (result == MessageBoxResult.Yes)
				return true;

			return false;
		}
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			// Uses the same condition as CreateOperation. When the list must come from the
			// selection, the command is enabled only for a non-empty selection that lies under a
			// single workspace; a fixed non-empty list is always enabled.
			if (listFromSelection || changeSetWrapperList == null || changeSetWrapperList.Count == 0)
			{
				List<PCTreeItem> selectedItems = control.GetSelectedItems();
				if (selectedItems == null || selectedItems.Count == 0) return false;
				if (!TreeItemsUtil.AreUnderOneWorkspace(selectedItems)) return false;
			}


			return true;
		}

		/// <summary>
		/// Fires the discard event even on failure or cancel, when the list is non-empty, because the
		/// repository is read from the first wrapper.
		/// </summary>
		public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
		{
			List<string> changeSetIds = new List<string>();
			foreach (ChangeSetWrapper wrapper in changeSetWrapperList)
			{
				changeSetIds.Add(wrapper.ChangeSetId);
			}
			// An empty list raises no event.
			if (changeSetIds.Count == 0) return true;
			// All ids are reported against the repository URL of the first wrapper.
			ScmEventMediator.DefaultInstance.OnSuspendedChangeSetsDiscarded(ParentControl, changeSetWrapperList[0].RepositoryURL, changeSetIds);

			return true;
		}

	}
}
