/*
 * Backs a WPF tool window that shows a tree of team artifacts: repository connections, project
 * areas, team areas and other nodes, supplied by a connections data provider and by other
 * components through ProcessUIEventMediator. The constructor wires up the tree's items and
 * sorting, lazy loading of children, dragging, and repository and login-error events, and it hands
 * this control's dispatcher to the feed manager. Filter menu choices and the filter dialog update
 * the shared TANFilterManager, save it, then refresh project areas in background operations that
 * restore each area's expanded state when they finish. The isAnItemSelected flag and the stored
 * left-button position link the mouse handlers to the context menu and drag logic. The number of
 * known repositories decides whether the tree or the not-connected landing page is shown.
 */
using System.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.feeds;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.jazzhub.wizards;
using com.ibm.team.process.ui.teamartifacts.contextmenus;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.explorer.repositoryconnections;
using com.ibm.team.RTC.NET.diagnostic;
namespace com.ibm.team.process.ui.teamartifacts
{
 	public partial class TeamArtifactTWUserControl : System.Windows.Controls.UserControl, IEmbeddedWPFControl, IFeedsToolWindowProvider
	{
		/// <summary>
		/// These three strings are compared against the Tag of the filter menu items, and
		/// OnFilter_MenuItem maps them to TAFilterType values.
		/// </summary>
		private const string ALL = "ALL";
		private const string MY_PROJECT_TEAMS = "MY_PROJECT_TEAMS";
		private const string MY_FILTER = "MY_FILTER";
		/// <summary>
		/// Reassigned each time a context menu opens. It is empty when the selection mixes handle
		/// types, and in that case the menu is suppressed.
		/// </summary>
		private List<TreeItem> currentSelectedTreeItems = new List<TreeItem>();
		private PendingChildrenComputer pendingChildrenComputer;
		/// <summary>
		/// Set to true by OnItemSelected and by a right-click on an item, and set to false only by
		/// a right-click away from any item. It gates the context menu, recording the drag start
		/// point and starting a drag.
		/// </summary>
		private Boolean isAnItemSelected = false;
		private TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;
		/// <summary>
		/// True while the repository client reports at least one repository. It chooses between the
		/// landing page and the tree in SetTeamArtifactsInitialState.
		/// </summary>
		private Boolean connected;
		private ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
		/// <summary>
		/// Window-relative point where the left button went down while an item was selected.
		/// OnPreviewMouseMove measures the drag distance from it.
		/// </summary>
		private System.Windows.Point mouse_LeftBT_Position;
		private TANFilterManager filterManager;
		private ConnectionsDataProvider connectionsDataProvider;

		public delegate void ProjectAreaLoginOnExpand();

		public TeamArtifactTWUserControl()
		{
			InitializeComponent();
			// The tree shows the repository connections and project areas roots of the data provider,
			// which follows the repository and project area events. The loaded event lets the other
			// parts add their own roots to the same items.
			connectionsDataProvider = new ConnectionsDataProvider();
			this.TreeView_TeamArtifactsTW.ItemsSource = connectionsDataProvider.GetItems();
			ProcessUIEventMediator.DefaultInstance.RaiseTeamArtifactsLoaded(new TreeLoadedEventArgs(connectionsDataProvider.GetItems()));
			// Restore filter states from persisted preferences
			filterManager = TANFilterManager.GetInstance();
			// This must run after filterManager is assigned, because it reads the saved filter
			// type to set the menu check marks.
			UpdateFilterMenuItems();
			
			// Need to clean out any existing sort descriptions on the tree before we add our own.
			this.TreeView_TeamArtifactsTW.Items.SortDescriptions.Clear();
			
			// Items are ordered by their SortAttribute property, in ascending order, whatever
			// order they were added in.
			SortDescription sort = new SortDescription("SortAttribute", ListSortDirection.Ascending);
			this.TreeView_TeamArtifactsTW.Items.SortDescriptions.Add(sort);
			
			//Uses UI thread to compute children objects for lazily loaded tree items
			pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
			// The computer calls ComputeChildrenForPendingNodes for an expanded node that still
			// has unresolved children, passing a progress monitor.
			pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(ComputeChildrenForPendingNodes);

			this.helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
			this.helpBtnImage.Source = ProductHelpUtil.HelpIcon;

			// Expanded and Collapsed are routed events, so they reach the tree from nested
			// TreeViewItems too. Expansion starts lazy loading, and collapse puts placeholders
			// back so that the next expansion loads the children again.
			this.TreeView_TeamArtifactsTW.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(this.pendingChildrenComputer.OnNodeExpanded));
			this.TreeView_TeamArtifactsTW.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(this.OnNodeCollapsed));
			// subscribe to the ProcessUIEventMediator on a drop action
			ProcessUIEventMediator.DefaultInstance.OnDragTreeViewItem += 
							new System.Windows.Input.MouseEventHandler(TreeView_TeamArtifactsTW_DragOver);

			//Subscribe to repository events
			transportMediator.ScmLoginError += new System.EventHandler<FailedRequestEventArgs>(transportMediator_ScmLoginError);
			// Adding or removing a repository switches between the landing page and the tree. A
			// rename shows a restart dialog.
			mediator.RepositoryAdded += new System.EventHandler<RepositoryOperationEventArgs>(RepositoryAdded);
			mediator.RepositoryRemoved += new System.EventHandler<RepositoryOperationEventArgs>(RepositoryRemoved);
			mediator.ServerRenamed += new System.EventHandler<ServerRenamedEventArgs>(OnServerRenamed);
			// Subscribe to ClearHistory events
			CoreEventsMediator.DefaultInstance.ClearHistory += new EventHandler<EventArgs>(coreEvents_ClearHistory);

			// Provide Dispatcher to Feeds
			AssignDispatcherToFeed();
		}

		private void AssignDispatcherToFeed()
		{
			// The feed manager is given this control's dispatcher so it has a UI thread to
			// dispatch to.
			FeedManager.getDefault().Dispatcher = this.Dispatcher;
		}

		/// <summary>
		/// Set by the hosting tool window. CreateFeedsToolWindow reads its Package, so it has to be
		/// set before that call.
		/// </summary>
		public Microsoft.VisualStudio.Shell.ToolWindowPane ParentToolWindowPane { get; set; }

		private void helpButton_Click(object sender, RoutedEventArgs e)
		{
			ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.TEAM_ARTIFACTS_SCREEN);
		}

		#region Filter (My Filter) event handling
		/// <summary>
		/// Any string tag other than ALL or MY_PROJECT_TEAMS, including MY_FILTER, maps to CUSTOM.
		/// Tags that are not strings are ignored. Nothing happens unless the type changes: for
		/// example, with ALL current, choosing My Project Teams sets MYTEAM, saves it, rechecks the
		/// menu and refreshes all project areas, while choosing All again does nothing.
		/// </summary>
		private void OnFilter_MenuItem(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (null != menuItem && null != menuItem.Tag && menuItem.Tag is String)
			{
				String tag = menuItem.Tag as String;
				Boolean allFilter = ALL.Equals(tag);
				Boolean teamFilter = MY_PROJECT_TEAMS.Equals(tag);
				Boolean myFilter = MY_FILTER.Equals(tag);
				// Get the currect filter setting
				TAFilterType currentFilterType = filterManager.GetFilterType();
				// Compare with clicked menu item's tag
				TAFilterType newFilterType = allFilter ? TAFilterType.ALL : ( teamFilter ? TAFilterType.MYTEAM : TAFilterType.CUSTOM);
				if (!currentFilterType.Equals(newFilterType))
				{
					// Update filter manager's setting
					filterManager.SetFilterType(newFilterType);
					// Persist once
					filterManager.SavePreference();
					UpdateFilterMenuItems();
					// Refresh the tree to filter items
					RefreshPAs(null, null);
				}
			}
		}

		private void filterButton_Click(object sender, RoutedEventArgs e)
		{
			// Both the toolbar button and the Customize menu item open the same selection dialog.
			FilterTAN();
		}

		// The handler for Customize My Filter
		private void OnCutomizeMyFilter(object sender, RoutedEventArgs e)
		{
			FilterTAN();
		}

		/// <summary>
		/// Lets the user pick project and team areas to filter on, seeded with the current filter
		/// list. Nothing is changed unless the dialog closes with OK.
		/// </summary>
		private void FilterTAN()
		{
			// Open a dialog, let user to select PAs and TAs
			ProcessAreaSelectionDialog paSelectionDialog = 
				new ProcessAreaSelectionDialog(this, true, filterManager.GetFilterProcessAreaFlatList(), TeamArtifactsResources.MY_FILTER_DIALOG_TITLE);
			WPFUtil.ShowModalDialog(paSelectionDialog);
			// Once OK is clicked, update preference if there has any change
			if (paSelectionDialog.DialogResult == true)
			{
				// Scout the change
				Dictionary<ProjectAreaWorkingCopy, Boolean> updatedProjectAreas = paSelectionDialog.GetUpdatedProjectAreas();
				// In both dictionaries the Boolean value is the treeDown flag that is passed to
				// the filter manager.
				Dictionary<TeamAreaWorkingCopy, Boolean> updatedTeamAreas = paSelectionDialog.GetUpdatedTeamAreas();
				// Apply change to filter manager
				foreach (ProjectAreaWorkingCopy updatedPA in updatedProjectAreas.Keys)
				{
					Boolean treeDown;
					updatedProjectAreas.TryGetValue(updatedPA, out treeDown);
					// For a project area, its own item id is passed as both the parent id and the
					// area id.
					filterManager.AddProcessAreaFilter(updatedPA.Parent.RepositoryId, updatedPA.DTO.ItemId, updatedPA.DTO.ItemId, treeDown);
				}
				foreach (TeamAreaWorkingCopy updatedTA in updatedTeamAreas.Keys)
				{
					Boolean treeDown;
					updatedTeamAreas.TryGetValue(updatedTA, out treeDown);
					// For a team area, the parent project area id and the team area id are passed
					// separately.
					filterManager.AddProcessAreaFilter(updatedTA.Repository.RepositoryId, updatedTA.Parent.DTO.ItemId, updatedTA.ItemId, treeDown);
				}
				// Refresh tree only if currect filter type is MY_FILTER, and update preference
				bool wasnotMyFilter = !filterManager.GetFilterType().Equals(TAFilterType.CUSTOM);
				filterManager.SetFilterType(TAFilterType.CUSTOM);
				// Persist TAN filter settings
				filterManager.SavePreference();
				// Update filter menu items
				UpdateFilterMenuItems();
				// Switching into CUSTOM from another type can hide areas anywhere, so every area
				// is refreshed. When CUSTOM was already active, only the areas touched in the
				// dialog are refreshed.
				if (wasnotMyFilter)
				{
					// Refresh all PAs and re-apply filter
					RefreshPAs(null, null);
				}
				else
				{
					// Refresh affacted PAs only, no dup connection to PAs
					RefreshPAs(updatedProjectAreas, updatedTeamAreas);
				}
			}
		}

		/// <summary>
		/// Refreshes the project area nodes, at the top level or under a root. Null for both
		/// arguments means every connected project area. Each area refreshes in its own background
		/// operation, and its expanded state is restored when that operation completes.
		/// </summary>
		private void RefreshPAs(Dictionary<ProjectAreaWorkingCopy, Boolean> selectedPAs,
			Dictionary<TeamAreaWorkingCopy, Boolean> selectedTAs)
		{
			// Membership in this list decides which project area nodes are refreshed. Duplicate
			// entries have no effect, because the loop walks the tree nodes and only tests
			// membership.
			List<ProjectAreaWorkingCopy> affectedPAs = GetAffectedPAList(selectedPAs, selectedTAs);
			List<TreeItem> selectedPATANodes = new List<TreeItem>();
			// Do new Refresh method
			foreach (object item in TreeNodes(this.TreeView_TeamArtifactsTW))
			{
				if (item is TATreeItem)
				{
					TATreeItem selectedTreeItem = (TATreeItem)item;
					// Find project area tree items
					if (TATreeItemType.MY_PROJECT_AREAS_ITEM.Equals(selectedTreeItem.Type))
					{
						// Found a PA for refresh
						ProjectAreaWorkingCopy paHandle = selectedTreeItem.Handle as ProjectAreaWorkingCopy;
						if (affectedPAs.Contains(paHandle))
						{
							// Carries the area handle and its pre-refresh expanded state through
							// the background operation into the completion callback.
							ProjectAreaItem paItem = new ProjectAreaItem();
							// Decorate it for expankey in next
							paItem.Handle = paHandle;
							// Initialize
							paItem.IsThisItemExpanded = false;
							// Decorate current expanded state
							TreeViewItem treeViewItem = CustomTreeView.ContainerFromItem(this.TreeView_TeamArtifactsTW, selectedTreeItem);
							// When no container is found for the item, the area is treated as
							// collapsed and is not expanded again later.
							if (null != treeViewItem && treeViewItem.IsExpanded)
							{
								paItem.IsThisItemExpanded = true;
							}
							// Here refresh
							VsStatusbarProgressViewer progressViewer = new VsStatusbarProgressViewer(this.TreeView_TeamArtifactsTW,
								TeamArtifactsResources.REFRESH_PROJECT_AREAS);

							// A separate runner and status-bar progress viewer is created for each
							// matching area, so three affected areas start three independent
							// refreshes.
							OperationRunner<CustomTreeView, ProjectAreaItem> runner =
												  new OperationRunner<CustomTreeView, ProjectAreaItem>(progressViewer);
							// The tree parameter tells which tree receives the completion callback
							runner.Run(
								delegate(CustomTreeView thisTree, IProgressMonitor monitor)
								{
									// Define Backgroud Runnable - refresh label and return expanded state
									List<ProjectAreaWorkingCopy> list = new List<ProjectAreaWorkingCopy>();
									list.Add(paItem.Handle);
									// Only this one area is refreshed, using the runner's monitor
									// for progress and cancellation.
									ProcessClient.DefaultInstance.RefreshProjectAreas(list, monitor);
									return paItem;
								},
								this.TreeView_TeamArtifactsTW,
								delegate(CustomTreeView tree, ProjectAreaItem projItem, bool isCancelled, Exception error)
								{
									// Code here is executed in UI thread
									if (null != error)
									{
										// FAILED
										return;
									}
									// Expand it if it should
									ExpandProjectAreas(tree, projItem, isCancelled, error);
								});
						}// end Found a PA for refresh
					}
				}
			}

		}

		/// <summary>
		/// Looks the area up again by ProjectAreaComparer instead of reusing the old tree item,
		/// since the refresh may have replaced the item. It only expands an area that was expanded
		/// before and never collapses one.
		/// </summary>
		private static void ExpandProjectAreas(CustomTreeView tree, ProjectAreaItem projItem, bool isCancelled, Exception error)
		{
			if (null != error)
			{
				// If refresh failed, do nothing
				return;
			}
			// At the top level and under the roots, find the refreshed project area item
			foreach (object item in TreeNodes(tree))
			{
				TATreeItem tATreeItem = item as TATreeItem;
				if (null != tATreeItem)
				{
					ProjectAreaWorkingCopy paHandle = tATreeItem.Handle as ProjectAreaWorkingCopy;
					if (null != (paHandle as ProjectAreaWorkingCopy) && (new ProjectAreaComparer()).Equals(paHandle, projItem.Handle))
					{
						TreeViewItem treeViewItem = CustomTreeView.ContainerFromItem(tree, tATreeItem);
						if (null != treeViewItem && projItem.IsThisItemExpanded)
						{
							// Expand
							treeViewItem.IsExpanded = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// The tree's top-level items and their children: project area nodes stand at the top
		/// level or, as the connections data provider puts them, under the Project Areas root.
		/// </summary>
		private static IEnumerable<object> TreeNodes(CustomTreeView tree)
		{
			// Walks only two levels: each top-level item, then its direct children. Project areas
			// nested deeper are not visited.
			foreach (object item in tree.Items)
			{
				yield return item;
				if (item is TreeItem)
				{
					foreach (TreeItem child in (TreeItem)item)
					{
						yield return child;
					}
				}
			}
		}

		/// <summary>
		/// Both arguments null means every connected project area. Otherwise each selected project
		/// area is included, and each selected team area contributes its parent project area.
		/// </summary>
		private List<ProjectAreaWorkingCopy> GetAffectedPAList(Dictionary<ProjectAreaWorkingCopy, Boolean> selectedPAs,
						Dictionary<TeamAreaWorkingCopy, Boolean> selectedTAs)
		{
			if (null == selectedPAs && null == selectedTAs)
			{
				// Turn filter off
				return ProcessClient.DefaultInstance.GetConnectedProjectAreas();
			}
			// Select only the PAs and their children TAs
			List<ProjectAreaWorkingCopy> affectedPAs = new List<ProjectAreaWorkingCopy>();
			foreach (ProjectAreaWorkingCopy pa in selectedPAs.Keys)
			{
				affectedPAs.Add(pa);
			}
			foreach (TeamAreaWorkingCopy ta in selectedTAs.Keys)
			{
				affectedPAs.Add(ta.Parent);
			}
			return affectedPAs;
		}

		/// <summary>
		/// This helper method sets the check mark of the menu items
		/// </summary>
		private void UpdateFilterMenuItems()
		{
			// The check marks follow the filter type, so only the item matching it is checked.
			TAFilterType type = filterManager.GetFilterType();
			MenuItem_All.IsChecked = TAFilterType.ALL.Equals(type);
			MenuItem_MyProjectTeams.IsChecked = TAFilterType.MYTEAM.Equals(type);
			MenuItem_MyFilter.IsChecked = TAFilterType.CUSTOM.Equals(type);
		}
		#endregion //Filter

		/// <summary>
		/// Enter and Delete on items that are not TATreeItems are forwarded through the mediator so
		/// other parts can handle them. Enter on a TATreeItem does nothing here, and Delete on one
		/// goes to OnDeleteKeyPressed.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				TreeView tree = e.Source as TreeView;
				TreeItem selectedTreeItem = tree.SelectedItem as TATreeItem;
				if (null == selectedTreeItem)
				{
					ProcessUIEventMediator.DefaultInstance.RaiseEnterKeyClickedEvent(sender, e);
				}
			}
			else if (e.Key == Key.Delete)
			{
				TreeView tree = e.Source as TreeView;
				TreeItem selectedTreeItem = tree.SelectedItem as TATreeItem;
				if (null == selectedTreeItem)
				{
					ProcessUIEventMediator.DefaultInstance.RaiseDeleteKeyClickedEvent(sender, e);
				}
				else
				{
					OnDeleteKeyPressed(selectedTreeItem);
				}
			}
		}

		private void OnDeleteKeyPressed(TreeItem selectedTreeItem)
		{
			// Only repository connection nodes respond to Delete. Other handles are ignored.
			object selectedHandle = selectedTreeItem.Handle;
			if (selectedHandle is ITeamRepository)
			{
				DeleteRepository(selectedHandle as ITeamRepository);
			}
		}

		private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// A double-click that did not land inside a TreeViewItem, such as on the tree
			// background, is ignored.
			TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
			if (null == treeViewItem)
			{
				return;
			}
			
			TreeView tree = e.Source as TreeView;
			TreeItem selectedTreeItem = tree.SelectedItem as TATreeItem;
			if (null == selectedTreeItem)
			{
				// Only items that are not TATreeItems are forwarded, so other components handle
				// their own nodes.
				ProcessUIEventMediator.DefaultInstance.RaiseDoubleClickedEvent(this, e);
			}
		}

		/// <summary>
		/// No menu is built unless an item was selected. The first selected item picks the menu,
		/// which is valid because GetSelectedItems returns items only when all their handles are of
		/// one type.
		/// </summary>
		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			CustomTreeView theTree = e.Source as CustomTreeView;

			if (isAnItemSelected)
			{
				currentSelectedTreeItems = GetSelectedItems(theTree);
				if (currentSelectedTreeItems.Count == 0)
				{
					// A mixed or empty selection marks the event handled, so no context menu
					// opens.
					e.Handled = true;
					return;
				}

				Boolean exportCustomCtx = false;
				if (currentSelectedTreeItems[0] is TATreeItem)
				{
					TATreeItemType type = ((TATreeItem)currentSelectedTreeItems[0]).Type;

					if (TATreeItemType.MY_PROJECT_AREAS_ITEM.Equals(type))
					{
						ProjectAreaContextMenu.ExportContributorWrapper(e, theTree);
					}
					else if (TATreeItemType.REPOSITORY_CONNECTION.Equals(type))
					{
						RepositoryConnectionContextMenu.ExportContributorWrapper(e, theTree);
					}
					else if(TATreeItemType.ROOT.Equals(type))
					{
						RepositoryRootContextMenu.CreateRepositoryRootContextMenu(e, theTree);
					}
					else if (TATreeItemType.MY_TEAMAREA_ROOT.Equals(type))
					{
						//Contribute External Menus
						MyTeamAreaRootContextMenu.CreateAcceptTeamInviteContextMenu(e, theTree);
					}
                    else if (TATreeItemType.MY_TEAMAREA_OBJECT.Equals(type))
                    {
                        MyTeamAreaObjectContextMenu.ExportTeamAreaWrapper(e, theTree);
                    }
					else if (TATreeItemType.CONTRIBUTOR.Equals(type))
					{
						ContributorObjectContextMenu.ExportContributorWrapper(e, theTree);
					}
					else
					{
						exportCustomCtx = true;
					}
				}

				// Items that are not TATreeItems, and TATreeItem types without a menu here, are
				// offered to other components through the mediator.
				if (!(currentSelectedTreeItems[0] is TATreeItem) || exportCustomCtx == true)
				{
					ProcessUIEventMediator.DefaultInstance.RaiseContextMenuOpeningEvent(this, e);
				}
			}
		}

		/// <summary>
		/// Runs when the mediator raises OnDragTreeViewItem, which OnPreviewMouseMove triggers.
		/// Project areas, team areas and repository connections become drag objects, other handles
		/// are skipped, and if none remain no drag starts.
		/// </summary>
		private void TreeView_TeamArtifactsTW_DragOver(	object sender, MouseEventArgs e)
		{
			CustomTreeView tree = e.Source as CustomTreeView;

			try
			{
				if (null == tree || false == isAnItemSelected || null == tree.GetSelectedItems())
				{
					return;
				}

				List<object> selectedItems = new List<object>(tree.GetSelectedItems().Count);

				foreach (TreeItem item in tree.GetSelectedItems())
				{
					if (null == item)
					{
						continue;
					}

					if (item.Handle is ProjectAreaWorkingCopy)
					{
						ProjectAreaWorkingCopy projectArea = item.Handle as ProjectAreaWorkingCopy;
						selectedItems.Add(new ProjectAreaDragObject(projectArea.DTO.ItemId, projectArea.Parent.ConnectionInfo.RepositoryURI, projectArea.DisplayName));
					}
					else if (item.Handle is TeamAreaWrapper)
					{
						TeamAreaWrapper teamArea = item.Handle as TeamAreaWrapper;
						selectedItems.Add(new TeamAreaDragObject(teamArea.ItemId, teamArea.RepositoryURL, teamArea.Name, teamArea.Name) { ProjectAreaItemId = teamArea.ParentProjectId });
					}
					else if (item.Handle is ITeamRepository)
					{
						// The repo connections item.
						ITeamRepository repo = item.Handle as ITeamRepository;
						selectedItems.Add(new RepositoryDragObject(repo.ConnectionInfo.RepositoryURI));
					}
				}

				if (0 < selectedItems.Count)
				{
					// save away the dragged item(s) for use at drop time.
					DataObject data = new DataObject();
					// Drop targets read the dragged objects as an object array under this format
					// key.
					data.SetData("RTCDragDataFormat", selectedItems.ToArray());
					e.Handled = true;
					DragDrop.DoDragDrop(tree, data, DragDropEffects.Copy);
				}
			}
			catch (Exception ex)
			{
				// A failure during the drag is logged as a warning and is not rethrown.
				RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :teamArtifacts_OnDragTreeViewItem " + ex.Message);
			}
		}

		/// <summary>
		/// Entries that are not TreeItems are dropped. All TreeItems are returned only when
		/// Selection finds their handles to be of one type; otherwise the list is empty, so
		/// selecting a repository connection together with a project area gives no items.
		/// </summary>
		private List<TreeItem> GetSelectedItems(CustomTreeView treeView)
		{
			List<object> allSelectedItems = treeView.GetSelectedItems();
			List<TreeItem> returnItems = new List<TreeItem>();
			// Holds the handles, not the tree items, because Selection compares the handles'
			// types.
			List<object> itemsContainer = new List<object>();
			if (allSelectedItems.Count == 0) return returnItems;

			foreach (object item in allSelectedItems)
			{
				if ((item is TreeItem))
				{
					returnItems.Add((TreeItem)item);
                    itemsContainer.Add(((TreeItem)item).Handle);
				}
			}

            Selection itemSelection = Selection.Create(treeView, itemsContainer);
            if (itemSelection.AreAllOfSameType())
            {
                return returnItems;
            }
            else
            {
                return new List<TreeItem>();
            }
		}

		private void OnItemSelected(	object sender, RoutedEventArgs e)
		{
			// store the item that got selected since we are capturing selected event and e.OriginalSource
			// is the true source of the event
			this.TreeView_TeamArtifactsTW.Tag = e.OriginalSource;
			this.isAnItemSelected = true;
		}

		/// <summary>
		/// Selects the item under the pointer before the context menu opens, so the menu acts on
		/// the clicked item. Marking the event handled stops the tree's default right-button
		/// handling.
		/// </summary>
		private void OnMouseRightButtonDown(	object sender, MouseButtonEventArgs e)
		{
			if (null != e)
			{
				TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
				if (null != treeViewItem)
				{
					treeViewItem.IsSelected = true;
					this.isAnItemSelected = true;
				}
				else
				{
					this.isAnItemSelected = false;
				}
				e.Handled = true;
			}
		}

		private void OnMouseLeftButtonDown(	object sender, MouseButtonEventArgs e)
		{
			if (null != e && true == this.isAnItemSelected)
			{
				// Recorded only while an item is selected, so a press on empty space does not
				// change the drag origin.
				mouse_LeftBT_Position = e.GetPosition(null);
			}
			return;
		}

		/// <summary>
		/// A drag starts only when the left button is down and the pointer has moved past the
		/// system minimum on both axes. A purely horizontal move of any length therefore does not
		/// start one.
		/// </summary>
		private void OnPreviewMouseMove(	object sender, MouseEventArgs e)
		{
			if (null != e)
			{
				System.Windows.Point mouseposition = e.GetPosition(null);
				Vector diffVector = this.mouse_LeftBT_Position - mouseposition;

				if (e.LeftButton == MouseButtonState.Pressed &&
					(Math.Abs(diffVector.X) > SystemParameters.MinimumHorizontalDragDistance) &&
					(Math.Abs(diffVector.Y) > SystemParameters.MinimumVerticalDragDistance))
				{
					// check whether a treeview item is selected

					TreeView tree = (TreeView)e.Source;

					// The drag is raised only when the move began over an item's text, that is, a
					// TextBlock.
					if (this.isAnItemSelected && e.OriginalSource is TextBlock)
					{
						TreeItem selectedTreeItem = tree.SelectedItem as TreeItem;

						// Change hander to respond to processArea_TreeView:PreviewMouseMove.
						ProcessUIEventMediator.DefaultInstance.RaiseOnDragTreeViewItemEvent(sender, e);
					}
				}
			}

			return;
		}

		/// <summary>
		/// e.OriginalSource is the node that actually collapsed, even when the event bubbles up
		/// from deep in the tree. Only project area and workspace TATreeItems, and other items
		/// implementing IRecalculableChildrenTATreeItem, are reset; other nodes keep their
		/// children.
		/// </summary>
		private void OnNodeCollapsed(object sender, RoutedEventArgs e)
		{
			TreeViewItem originalSource = (TreeViewItem)e.OriginalSource;
			TreeItem treeItem = (TreeItem)originalSource.Header;
			if (treeItem is TATreeItem)
			{
				TATreeItem tANTreeItem = (TATreeItem)treeItem;
				switch (tANTreeItem.Type)
				{
					// Remove all children. This will cause this node to require a lazy load when it is expanded again
					case TATreeItemType.MY_PROJECT_AREAS_ITEM:
					case TATreeItemType.MY_WORKSPACES_OBJECT:
						// Clearing first ensures the placeholder is the only child, so the next
						// expansion goes through the pending children computer.
						tANTreeItem.Clear();
						// Add placeholder child to trigger expand icon in TreeViewItem
						tANTreeItem.Add(new UnresolvedChildrenPlaceholderItem(tANTreeItem));
						break;
				 }
			}
            else if (treeItem is IRecalculableChildrenTATreeItem) // Load children on demand
            {
                treeItem.Clear();
                treeItem.Add(new UnresolvedChildrenPlaceholderItem(treeItem));
            }

		} 

        /// <summary>
        /// Handle to load children for lazy loaded nodes which are expanded
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            if (parent is TATreeItem)
            {
                TATreeItem parentItem = (TATreeItem)parent;
                switch (parentItem.Type)
                {
                    case TATreeItemType.MY_PROJECT_AREAS_ITEM:
                        ProjectAreaWorkingCopy paItem = parentItem.Handle as ProjectAreaWorkingCopy;
                        if (paItem == null)
                            break;

                        //login
                        ITeamRepository paRepo = paItem.Parent;
                        // Dispatcher.Invoke runs the connection validation on the control's thread
                        // and waits for it, which is why the state is checked again afterwards.
                        if ((paItem.State != ProjectAreaState.ACCESS_GRANTED) && (this.Dispatcher != null))
                        {
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                      new ThreadStart(
                                   delegate()
                                   {
                                       RepositoryConnectionUtils.ValidateRepositoryConnection(this, paRepo.ConnectionInfo.RepositoryURI);
                                   }));
                        }
                        // If access is still not granted, the switch breaks and the method returns
                        // null without children.
                        if (paItem.State != ProjectAreaState.ACCESS_GRANTED)
                            break;                 
                       
                        return ProcessUIEventMediator.DefaultInstance.RaiseProjectAreaNodeExpandedEvent(parent, monitor);
                    case TATreeItemType.MY_WORKSPACES_OBJECT:
                        return ProcessUIEventMediator.DefaultInstance.RaiseMyWorkspacesNodeExpandedEvent(parent, monitor);
                    case TATreeItemType.WORK_ITEM_HISTORY_OBJECT:
                        return ProcessUIEventMediator.DefaultInstance.RaiseWorkItemHistoryNodeExpanded(parent, monitor);
                    case TATreeItemType.SANDBOX_ROOT:
                        return ProcessUIEventMediator.DefaultInstance.RaiseSandboxRootExpandedEvent(parent, monitor);
                    default:
                        // Indicate that this node's children should be computed based on ProjectAreaWrappers.
                        break;
                }
            }
            else if (parent is IRecalculableChildrenTATreeItem)
            {
                return ProcessUIEventMediator.DefaultInstance.RaiseTeamArtifactNodeExpandedEvent(parent, monitor);
            }
            // To compute children for all other nodes in the TreeView, the new framework will compute children
            // using the paSelection.TeamAreaWrappers and ArchivedTeamAreaWrappers collections
            ProgressMonitorUtil.Done(monitor);
            return null;
        }


		private void CollapseAllNodes(object sender, RoutedEventArgs e)
		{
			ProcessUIEventMediator.DefaultInstance.RaiseCollapseAllNodesEvent(this.TreeView_TeamArtifactsTW, e);
		}

		/// <summary>
		/// Runs when the control loads, and picks the initial view from the number of repositories
		/// the client knows.
		/// </summary>
		private void OnTeamArtifactsLoaded(object sender, RoutedEventArgs e)
		{
			ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
			List<ITeamRepository> teamRepCollection = new List<ITeamRepository>(client.GetTeamRepositories());
			if (0 == teamRepCollection.Count)
				connected = false;
			else
				connected = true;
			SetTeamArtifactsInitialState();
		}

		private void SetTeamArtifactsInitialState()
		{
			if (!connected)
			{
				//Reveal the Not connected landing page if we do not have any teamRepos connected.
				this.InitialPage.Visibility = Visibility.Visible;
				this.TreeView_TeamArtifactsTW.Visibility = Visibility.Collapsed;
			}
			else
			{
				//Hide the Not connected landing page if we do have teamRepos connected.
				this.InitialPage.Visibility = Visibility.Collapsed;
				this.TreeView_TeamArtifactsTW.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// A logout exception is ignored. The repository is removed from the client only if it
		/// actually reached LOGGED_OUT; otherwise it stays listed.
		/// </summary>
		private static void DeleteRepository(ITeamRepository repository)
		{
			ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
	
			// logout 
			try
			{
				repository.Logout();
			}
			catch (Exception)
			{
			}
			
			// remove from managed connections list
			if (repository.State == TeamRepositoryState.LOGGED_OUT)
				client.RemoveTeamRepository(repository);

		}

		/// <summary>
		/// Only the change from no repositories to one alters the view; later additions leave it
		/// alone.
		/// </summary>
		private void RepositoryAdded(object sender, RepositoryOperationEventArgs e)
		{
			// Only set up the initial page if this is the first repo that's been added
			if (e.repository != null && connected == false)
			{
				connected = true;
				this.SetTeamArtifactsInitialState();
			}
		}

		/// <summary>
		/// Re-counts the client's repositories rather than tracking removals, so the landing page
		/// appears only when none are left.
		/// </summary>
		private void RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
		{
			if (e.repository != null)
			{				
				ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
				List<ITeamRepository> teamRepCollection = new List<ITeamRepository>(client.GetTeamRepositories());

				if (0 == teamRepCollection.Count)
				{
					connected = false;
					// Only create this dialog when the last repo has been removed
					this.SetTeamArtifactsInitialState();
				}
			}
		}

		/// <summary>
		/// The event may arrive on any thread, so the handling is marshalled to the UI thread. A
		/// dialog is shown only for the two repository-ID-changed error states.
		/// </summary>
		private void OnServerRenamed(object sender, ServerRenamedEventArgs e)
		{
			if (this.Dispatcher != null)
			{
				this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
							  new ThreadStart(
						   delegate()
						   {
							   if (e.repository != null)
							   {
								   try
								   {
									   if (e.repository.ErrorState == TeamRepositoryErrorState.REPOSITORY_ID_CHANGED
										   || e.repository.ErrorState == TeamRepositoryErrorState.REPOSITORY_ID_CHANGED_FAILED)
									   {
										   string renamedMessage = RepositoryCommonMessages.ServerRenamedMessage +
															" " + string.Format(RepositoryCommonMessages.ServerRenameReason,e.repository.ErrorMessage) +
															"\n\n\n" + RepositoryCommonMessages.ServerRenameDefaultAdvice;
										   System.Drawing.Icon icon = SystemIcons.Error;

                                           BasicMessageDialog dialog = new BasicMessageDialog(this,
											                                                      RepositoryCommonMessages.RestartRequired,
											                                                      renamedMessage,
											                                                      icon,
											                                                      BasicMessageDialog.OK,
											                                                      MessageBoxResult.OK);
										   // The override cursor is cleared so the dialog shows a
										   // normal pointer, and it is restored after the modal
										   // dialog closes.
										   System.Windows.Input.Cursor prevCursor = Mouse.OverrideCursor;
										   Mouse.OverrideCursor = null;
										   WPFUtil.ShowModalDialog(dialog);
										   Mouse.OverrideCursor = prevCursor;
									   }
								   }
								   catch (Exception ex)
								   {
									   RTCTrace.Msg(TraceLevel.Warning, "TeamArtifactTWUserControl::OnServerRenamed: " + ex);
								   }
							   }
						   }));
			}
		}


        // Connects to project areas of the selected repository connection
		public void OnConnectToProjectArea(object obj, RoutedEventArgs args)
		{
			// Check what is the currently selected tree item
			if (TreeView_TeamArtifactsTW.SelectedItem != null)
			{
				// Nothing happens with no selection or with a selection that is not a TATreeItem.
				// A TATreeItem whose handle is not a repository lets the launcher choose the
				// repository.
				TreeItem selecteItem = TreeView_TeamArtifactsTW.SelectedItem as TreeItem;
				if (selecteItem is TATreeItem)
				{
					TATreeItem teamArtifactItem = (TATreeItem)selecteItem;
					ITeamRepository repo = teamArtifactItem.Handle as ITeamRepository;
					if (repo != null)
					{
						ProcessWizardLauncher.ConnectToProjectAreas(this, repo);
						return;
					}
					else // no repo provided, figure that out internally
						ProcessWizardLauncher.ConnectToProjectAreas(this);
				}
			}
		}

        // Calls the Project Area Wizard
        public void InvokeConnectToProjectAreasWizard(object obj, RoutedEventArgs args)
        {
			// Unlike OnConnectToProjectArea, this always launches the wizard, using the selected
			// repository connection when there is one.
			ITeamRepository repo = null;
			// Check what is the currently selected tree item
			if (TreeView_TeamArtifactsTW.SelectedItem != null)
			{
				object itemSelected = TreeView_TeamArtifactsTW.SelectedItem as object;
				if (itemSelected is TreeItem)
				{
					TreeItem selecteItem = TreeView_TeamArtifactsTW.SelectedItem as TreeItem;
					repo = selecteItem.Handle as ITeamRepository;
				}
			}
			if (repo != null)
			{
				ProcessWizardLauncher.ConnectToProjectAreas(this, repo);
				return;
			}
			else // no repo provided, figure that out internally
				ProcessWizardLauncher.ConnectToProjectAreas(this);
        }
		
		private void InvokeAcceptTeamInvite(object sender, RoutedEventArgs e)
		{
			AcceptTeamInviteDialog dialog = new AcceptTeamInviteDialog(this);
			WPFUtil.ShowModalDialog(dialog);
		}

		private void OnConnectToJazzHubProjectAreas(object sender, RoutedEventArgs e)
		{
			JazzHubProjectWizardLauncher.ConnectToMyProjectAreas(this);
		}

		/// <summary>
		/// Login failures are marshalled to the UI thread. A client/server version mismatch gets a
		/// dialog with version details; any other error is shown through ExceptionHandler, with the
		/// override cursor cleared while it is displayed.
		/// </summary>
		private void transportMediator_ScmLoginError(object sender, com.ibm.team.repository.common.events.FailedRequestEventArgs e)
        {
            if ((this.Dispatcher != null))
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                          new ThreadStart(
                       delegate()
                       {
                           if (e.repository != null)
                           {
							   try
							   {
								   if (e.repository.ErrorState == TeamRepositoryErrorState.CLIENT_SERVER_VERSIONS_MISMATCH)
								   {
									   BasicMessageDialog dialog = new BasicMessageDialog(this,
											TeamArtifactsResources.CLIENT_SERVER_MISMATCH_TITLE,
											e.repository.ErrorMessage, 
											SystemIcons.Information,
											BasicMessageDialog.OK, MessageBoxResult.OK);

									   TeamRepositoryException clientServerVersionMismatchException =
													e.innerException as TeamRepositoryException;
									   // These stay empty unless the inner exception's own inner
									   // exception carries version mismatch data, and each missing
									   // field also becomes empty.
									   string clientVersion = string.Empty;
									   string serverVersion = string.Empty;
									   string downloadUrl = string.Empty;
									   if (clientServerVersionMismatchException != null)
									   {
										   TeamRepositoryException authenticationRequiredException =
											   clientServerVersionMismatchException.InnerException as TeamRepositoryException;
										   if (authenticationRequiredException != null && authenticationRequiredException.VersionMismatchData != null)
										   {
											   clientVersion = authenticationRequiredException.VersionMismatchData.ClientVersion != null ?
																			authenticationRequiredException.VersionMismatchData.ClientVersion : string.Empty;
											   serverVersion = authenticationRequiredException.VersionMismatchData.ServerVersion != null ?
																			authenticationRequiredException.VersionMismatchData.ServerVersion : string.Empty;
											   downloadUrl = authenticationRequiredException.VersionMismatchData.DownloadURL != null ?
																			authenticationRequiredException.VersionMismatchData.DownloadURL : string.Empty;
										   }
									   }

									   RepositoryLoginErrorControl loginErrorControl = new RepositoryLoginErrorControl(e.repository,
																			serverVersion, clientVersion,
																			TeamArtifactsResources.CLIENT_INCOMPATIBLE_MESSAGE, downloadUrl);
									   dialog.SetDialogContent(loginErrorControl);
									   Cursor prevCursor = Mouse.OverrideCursor;
									   Mouse.OverrideCursor = null;
									   WPFUtil.ShowModalDialog(dialog);
									   Mouse.OverrideCursor = prevCursor;
								   }
								   else
								   {
									   Cursor prevCursor = Mouse.OverrideCursor;
									   Mouse.OverrideCursor = null;

									   ExceptionHandler.DisplayException(this,
											TeamArtifactsResources.CONNECTION_FAILED,
											e.repository.ErrorMessage, e.innerException);
									   Mouse.OverrideCursor = prevCursor;
								   }
							   }
							   catch (Exception ex)
							   {
								   RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::transportMediator_ClientServerVersionMismatchError: exception handling AuthRequired errors " + ex);
							   }
                           }                           
                       }));
            }           
        }

		void coreEvents_ClearHistory(object sender, EventArgs e)
		{
			// Clears the history kept by the repository connection page preferences when the core
			// events ask for history to be cleared.
			RepositoryConnectionPagePreferencesManager connectionpageManager = new RepositoryConnectionPagePreferencesManager();
			connectionpageManager.ClearHistory();
		}

		public FeedsToolWindow CreateFeedsToolWindow()
		{
			// Returns null when the hosting pane's package is not a TeamArtifactPackage.
			TeamArtifactPackage package = this.ParentToolWindowPane.Package as TeamArtifactPackage;
			if (package != null)
			{
				return package.CreateFeedsToolWindow();
			}
			else
			{
				return null;
			}
		}
		private void FocusTree(object sender, MouseEventArgs e)
		{
			// Make it so that when the background of the tree is clicked.
			// Move the focus to the tree view
			if (this.TreeView_TeamArtifactsTW != null && this.TreeView_TeamArtifactsTW.IsVisible)
			{
				// Focus moves to the tree only while it is visible, not while the landing page is
				// shown.
				this.TreeView_TeamArtifactsTW.Focus();
			}
		}
		
		// Nested class
		private class ProjectAreaItem
        {
            /// <summary>
            /// Matched against tree items with ProjectAreaComparer after the refresh, not by
            /// reference.
            /// </summary>
            internal ProjectAreaWorkingCopy Handle { get; set; }

            internal bool IsThisItemExpanded { get; set; }

        }


    }
}
