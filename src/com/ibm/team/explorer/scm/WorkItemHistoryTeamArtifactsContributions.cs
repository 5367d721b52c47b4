/*
 * Adds a Work Item History node to each loaded connections tree, supplies that node's children,
 * and handles double-clicks and context menus on it. The private constructor subscribes the
 * handlers to the repository connections mediator, so nothing is handled until DefaultInstance is
 * first read. Expanding a history node finds or creates a WIHistoryTreeDataProvider for that node
 * in a list guarded by _wiHistoryDataLock. Closing the history window cleans up and removes that
 * node's provider. Double-clicks and context menus on history entries are passed to the shared
 * node updater.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.explorer.scm.workitems;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.explorer.repositoryconnections.events;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui.workitemhistory.data;


namespace com.ibm.team.explorer.scm
{
	/**
* Work Item History Mediator class
*/
	public class WorkItemHistoryTeamArtifactsContributions
	{
		#region Instance Variables

		/// <summary>
		/// Created lazily under lockInstance by DefaultInstance.
		/// </summary>
		private static WorkItemHistoryTeamArtifactsContributions instance;

		private static readonly object lockInstance = new Object();

		WinExplorerWorkItemHistoryNodeUpdater updater = WinExplorerWorkItemHistoryNodeUpdater.DefaultInstance;

		/// <summary>
		/// Pairs each history node with its provider, matched by reference equality of the key
		/// through a linear scan. Expansion adds a pair only when none is found, so each node has
		/// at most one entry.
		/// </summary>
		private readonly List<KeyValuePair<TATreeItem, WIHistoryTreeDataProvider>> _wiHistoryDataProviders =
			new List<KeyValuePair<TATreeItem, WIHistoryTreeDataProvider>>();

		private readonly object _wiHistoryDataLock = new object();

		#endregion


		#region Constructors

		/// <summary>
		/// Only DefaultInstance calls this constructor, so each handler is registered with the
		/// mediator once.
		/// </summary>
		private WorkItemHistoryTeamArtifactsContributions()
		{
			RepositoryConnectionsEventMediator mediator = RepositoryConnectionsEventMediator.DefaultInstance;
			mediator.WorkItemHistoryWindowsRTCExpanded +=
				new PendingChildrenComputer.GetChildrenInBackground(WorkItemHistoryNodeExpanded);
			mediator.WindowsRTCConnectionsLoaded += new EventHandler<TreeLoadedEventArgs>(OnWindowsRTCConnectionsLoaded);
			mediator.ContextMenuWindowsRTCOpening += new ContextMenuEventHandler(teamArtifacts_ContextMenuOpening);
			mediator.WindowsRTCNodeDoubleClicked +=
				new MouseButtonEventHandler(teamArtifacts_NodeDoubleClicked);
			mediator.WorkItemHistoryWindowClosingEvent += OnWorkItemHistoryWindowClosing;
		}

		private void OnWorkItemHistoryWindowClosing(object sender, EventArgs e)
		{
			lock (_wiHistoryDataLock)
			{
				// Only a TATreeItem sender is looked up; any other sender is ignored.
				TATreeItem connectionItem = sender as TATreeItem;
				if (connectionItem != null)
				{
					// KeyValuePair is a struct and cannot be null, so a pair with a null key
					// stands for "not found".
					KeyValuePair<TATreeItem, WIHistoryTreeDataProvider> providerPair =
						new KeyValuePair<TATreeItem, WIHistoryTreeDataProvider>(null, null);
					TATreeItem temp = connectionItem;
					foreach (KeyValuePair<TATreeItem, WIHistoryTreeDataProvider> pair in _wiHistoryDataProviders)
					{
						if (pair.Key == temp)
						{
							providerPair = pair;
							break;
						}
					}

					if (providerPair.Key != null)
					{
						providerPair.Value.Cleanup();
						_wiHistoryDataProviders.Remove(providerPair);
					}
				}
			}
		}

		#endregion

		#region Properties

		/**
   * Gets the default instance.
   * 
   * @return the default instance
   **/
		public static WorkItemHistoryTeamArtifactsContributions DefaultInstance
		{
			get
			{
				// The lock makes the null check and construction atomic, so concurrent first
				// callers get one instance and handlers are subscribed once.
				lock (lockInstance)
				{
					if (instance == null)
					{
						instance =
							new WorkItemHistoryTeamArtifactsContributions();
					}
				}
				return instance;
			}
		}

		#endregion



		#region team artifact's event handlers

		private List<TreeItem> WorkItemHistoryNodeExpanded(TreeItem parent, IProgressMonitor monitor)
		{
			// Progress totals 120 units: 10 here, 50 after the provider lookup, 50 handed to the
			// sub-monitor for population, and 10 in finally, so the monitor completes even if
			// population throws.
			monitor = ProgressMonitorUtil.BeginWork(monitor,
													WorkItemUIResourceUtil.ComputingChildren, 120);

			List<TreeItem> historyItems = new List<TreeItem>();
			try
			{
				monitor.Worked(10);
				// Any other parent type yields an empty child list.
				if (parent is TATreeItem)
				{
					TATreeItem wihistoryItem = (TATreeItem)parent;
					lock (_wiHistoryDataLock)
					{
						WIHistoryTreeDataProvider dataProvider = null;
						foreach (KeyValuePair<TATreeItem, WIHistoryTreeDataProvider> pair in _wiHistoryDataProviders)
						{
							if (pair.Key == wihistoryItem)
							{
								dataProvider = pair.Value;
							}
						}
						
						const bool AUTORELOAD = false;

						if (dataProvider == null)
						{
							dataProvider =
							new WIHistoryTreeDataProvider(wihistoryItem);
							_wiHistoryDataProviders.Add(new KeyValuePair<TATreeItem, WIHistoryTreeDataProvider>(
															wihistoryItem,
															dataProvider));
						}
						monitor.Worked(50);

						// Population runs inside the lock, so a window close cannot clean up and
						// remove this provider while it is being populated.
						historyItems =
						dataProvider.PopulateHistoryEntries(AUTORELOAD, new SubProgressMonitor(monitor, 50));
					}


				}
			}
			finally
			{
				monitor.Worked(10);
				ProgressMonitorUtil.Done(monitor);
			}
			return historyItems;
		}


		#endregion

		#region WindowsRTC event handlers

		// work item history node has been opened.
		private void teamArtifacts_NodeDoubleClicked(object sender, MouseButtonEventArgs e)
		{
			// Another handler has already consumed this click.
			if (e.Handled)
			{
				return;
			}

			// These casts sit outside the try, so a source that is not a TreeViewItem with a
			// TreeItem header throws without being logged.
			TreeViewItem tvi = (TreeViewItem)e.Source;
			TreeItem item = (TreeItem)(tvi.Header);
			try
			{
				// if a workitem in the history node is double-clicked:
				if (item is WIHistoryTreeItem)
				{
					WIHistoryTreeItem historyItem = (WIHistoryTreeItem)item;
					updater.ActOnSelectedTreeItem(historyItem, tvi);

					// Notify that a Work Item has been modified so that the History node may be updated
					if (historyItem != null && historyItem.Type == WIHistoryTreeItemType.WorkItem)
					{
						com.ibm.team.workitem.ui.wrappers.WorkItemHistoryWrapper wrapper = historyItem.Handle as com.ibm.team.workitem.ui.wrappers.WorkItemHistoryWrapper;
						if (wrapper != null)
						{
							// Stamps the wrapper with the current UTC time in DateTime binary
							// form, as a string, before raising the modified event.
							wrapper.TimeStamp = DateTime.UtcNow.ToBinary().ToString();
							WorkItemEventMediator.DefaultInstance.RaiseOnWorkItemModifiedEvent(
								new com.ibm.team.workitem.ui.wrappers.WorkItemHistoryWrapper[] { wrapper }, new EventArgs());
						}
						// Only work item entries mark the click handled; other history entry types
						// leave it unhandled after the updater acts.
						e.Handled = true;
					}
				}
			}
			catch (Exception ex)
			{
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Error,
				" Error on Opening work item : teamArtifacts_TreeViewItemDoubleClicked " + ex);
			}
		}

		private void UpdateWorkItemHistoryNodeInTAN(bool isActive, TreeItems items)
		{
			// Locks the tree's item collection while the new node is added to it.
			lock (items)
			{
				// Add the new Work Item History node
				TATreeItem workitemHistoryItem = new TATreeItem(WorkItemUIResourceUtil.WorkItemHistory,
											   TATreeItemType.REPOSITORYROOT_ADDITIONALITEM, null);
				// by default the WI History node is always expandable,even if there are no entries. 
				workitemHistoryItem.Add(new UnresolvedChildrenPlaceholderItem(workitemHistoryItem));
				items.Add(workitemHistoryItem);
			}
		}

		private void OnWindowsRTCConnectionsLoaded(object sender, TreeLoadedEventArgs e)
		{
			TreeItems items = e.items;
			// A new history node is appended on every connections-loaded event.
			UpdateWorkItemHistoryNodeInTAN(true, items);
		}

		//pulldown context menus in team artifacts
		private void teamArtifacts_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// Assumes the event source is a CustomTreeView; the menu applies only to a single
			// selection.
			CustomTreeView tree = (CustomTreeView)e.Source;
			// if multiple items, do nothing
			if (tree.GetSelectedItems().Count != 1)
			{
				return;
			}

			TreeItem item = (TreeItem)tree.SelectedItem;
			// if its a work item history item
			if (item is WIHistoryTreeItem)
			{
				WIHistoryTreeItem historyItem = (WIHistoryTreeItem)item;
				updater.AddContextMenu(historyItem, tree);
			}
			// work item history node selected:( folder or ordinary node)
			else if (item is TATreeItem)
			{
				TATreeItem connectionItem = (TATreeItem)item;
				TATreeItemType type = connectionItem.Type;
				// if this is a work item history node, equals showing as a folder:
				if (type == TATreeItemType.REPOSITORYROOT_ADDITIONALITEM)
				{
					updater.WIHistoryTreeContextMenu(e, tree);
				}
			}
			// Set for every single selection, including items that received no menu contribution.
			e.Handled = true;
		}


		#endregion
	}
}
