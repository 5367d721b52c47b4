/*
 * Runs the work-item history tree in the explorer as one shared instance. It opens a selected
 * history entry in the editor once its repository connection is validated, and it builds context
 * menus: a fixed set of commands plus registry contributions for single entries, and a refresh
 * item for the tree. It also rebuilds tree nodes. RefreshItemsInTree refills one folder from the
 * day-keyed map that WIHistoryManager supplies. RefreshWIHistoryTree replaces the root's children
 * with the manager's list and then starts pending-children computation. Both menu methods need the
 * TreeView's Tag to hold the TreeViewItem that the menu is attached to.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.explorer.scm.workitems.bindings;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui;
using com.ibm.team.workitem.ui.bindings;
using com.ibm.team.workitem.ui.commands;
using com.ibm.team.workitem.ui.utils; 
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.workitemhistory.data;

using RTCTrace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;


namespace com.ibm.team.explorer.scm.workitems
{
    public class WinExplorerWorkItemHistoryNodeUpdater
    {
        /// <summary>
        /// Created lazily by DefaultInstance under lockinstance. It stays null if the constructor
        /// throws, in which case the getter returns null and the next call tries again.
        /// </summary>
        private static WinExplorerWorkItemHistoryNodeUpdater instance;

        /// <summary>
        /// Day codes 1 to 5. They are the keys of the map from WIHistoryManager.GetMapOnDays and
        /// the values in a folder node's Handle list; RefreshItemsInTree ignores any other code.
        /// </summary>
        private const int TODAY = 1;
        private const int YESTERDAY = 2;
        private const int TWO_DAYS_AGO = 3;
        private const int THREE_DAYS_AGO = 4;
        private const int FOUR_DAYS_AGO = 5;

        private WinExplorerWorkItemHistoryNodeUpdater()
        {
            //private constructor to prevent instantiation from outside.
        }

        /// <summary>
        /// Singleton ,return the default instance.
        /// </summary>
        public static WinExplorerWorkItemHistoryNodeUpdater DefaultInstance
        {
            get
            {
                // Holding the lock across the null check and the creation means concurrent first
                // callers all receive the same object.
                lock (lockinstance)
                {
                    if (instance == null)
                    {
                        try
                        {
                            instance = new WinExplorerWorkItemHistoryNodeUpdater();
                        }
                        catch (Exception e)
                        {
                            // The failure is only logged, so the getter returns null rather than
                            // throwing.
                            RTCTrace.Msg(TraceLevel.Error,
                                    "WIHistoryManager: Default instance could not be created. - " + e);
                        }
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// Open and show the workitem.
        /// </summary>
        /// <param name="workItemTreeItem"></param>
        public void ActOnSelectedTreeItem(WIHistoryTreeItem workItemTreeItem, DependencyObject sender)
        {
            // A null item, or a Handle that is not a WorkItemHistoryWrapper, makes the call do
            // nothing.
            if (workItemTreeItem == null) return;

            WorkItemHistoryWrapper workItemwrapper;
            workItemwrapper = workItemTreeItem.Handle as WorkItemHistoryWrapper;
            if(workItemwrapper == null) return;

            // The editor opens only when a connection comes back and is in the Connected state; in
            // every other case the method returns silently.
            ITeamRepository connection = RepositoryConnectionUtils.ValidateRepositoryConnection(sender, 
                workItemwrapper.RepositoryURL);
            if (connection != null && connection.State == TeamRepositoryState.Connected)
            {
                WorkItemClientUIEnvironment.CurrentWorkItemEditorHelper.OpenWorkItemInDefaultEditor(sender, workItemwrapper);
            }
        }


        /// <summary>
        /// AddContextMenu
        /// </summary>
        /// <param name="workItemTreeItem"></param>
        /// <param name="selectedTreeView"></param>
        public void AddContextMenu(WIHistoryTreeItem workItemTreeItem, TreeView selectedTreeView)
        {
            // A fresh menu is built on every call. Only SINGLE items get one; for FOLDER or any
            // other type, create stays false and nothing is attached.
            var contextMenu = new ContextMenu();
            bool create = false;
            switch (workItemTreeItem.Type)
            {
                case WIHistoryTreeItemType.SINGLE:
                    // The fixed commands are added first, so registry-contributed items follow
                    // them, after the trailing separator.
                    AddMenusForHistoryItem(contextMenu, selectedTreeView);

                    // If Handle is not a wrapper, this is null, and the null is passed into the
                    // selection unchanged.
                    WorkItemHistoryWrapper workItemTemp =
                        workItemTreeItem.Handle as WorkItemHistoryWrapper;

                    ContextMenuHelper.ContributeItemsToContextMenu(
                        Selection.CreateFromSingle(selectedTreeView, workItemTemp), contextMenu);
                    create = true;
                    break;
                case WIHistoryTreeItemType.FOLDER:
                    //folder menus are not shown
                    break;
            }

            if (create)
            {
                // Precondition: Tag holds the TreeViewItem under the cursor; any other type throws
                // InvalidCastException here. The new menu replaces the item's previous ContextMenu
                // and is opened straight away.
                var currentTreeViewItem = (TreeViewItem)selectedTreeView.Tag;
                currentTreeViewItem.ContextMenu = contextMenu;
                currentTreeViewItem.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// WIHistoryTreeContextMenu
        /// </summary>
        /// <param name="e"></param>
        /// <param name="selectedTreeView"></param>
        public void WIHistoryTreeContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView)
        {
            var contextMenu = new ContextMenu();
            AddMenusForHistoryFolder(contextMenu, selectedTreeView);

            // Same Tag precondition as AddContextMenu; this menu offers only the refresh command.
            var currentTreeViewItem = (TreeViewItem)selectedTreeView.Tag;
            currentTreeViewItem.ContextMenu = contextMenu;
            currentTreeViewItem.ContextMenu.IsOpen = true;
            // Marking the event handled stops the ContextMenuOpening routed event from being
            // processed further.
            e.Handled = true;
        }


        /// <summary>
        /// Refresh the wi history Items
        /// </summary>
        /// <param name="currentRoot"></param>
        /// <param name="dispatcher"></param>
        public void RefreshItemsInTree(TreeItem currentRoot, Dispatcher dispatcher)
        {
            int historyItemCount = 0;
            // Keys are the day codes above, and each value lists the history entries for that day.
            Dictionary<int, List<WorkItemHistoryWrapper>> wiHistoryItems =
                WIHistoryManager.DefaultInstance.GetMapOnDays();

            // Only folder nodes of type WIHistoryTreeItem are rebuilt; any other node is returned
            // untouched.
            if (!(currentRoot is WIHistoryTreeItem))
            {
                return;
            }
            var rootWorkItem = currentRoot as WIHistoryTreeItem;

            if (rootWorkItem.Type != WIHistoryTreeItemType.FOLDER)
            {
                return;
            }
            new PendingChildrenComputer(dispatcher);
            try
            {
                // Handle is expected to be a List<int> of day codes. Example: Handle [1, 3] with
                // map keys 1 and 2 gives today's entries followed by no two-days-ago entries,
                // because key 3 is absent and day 2 is not requested. If Handle is not a list, the
                // foreach throws after Clear, and the folder stays empty.
                var days = rootWorkItem.Handle as List<int>;
                // Clearing first keeps a repeated refresh from duplicating children.
                rootWorkItem.Clear();
                    foreach (int day in days)
                    {
                        switch (day)
                        {
                            case TODAY:

                                // A day missing from the map adds nothing for that day; the other
                                // days are still processed.
                                if (wiHistoryItems.ContainsKey(TODAY))
                                {
                                    List<WorkItemHistoryWrapper> todayWIs = wiHistoryItems[TODAY];
                                    historyItemCount++;
                                    foreach (WorkItemHistoryWrapper item in todayWIs)
                                    {
                                        string wiName = WIHistoryTreeUtil.GetTreeItemDisplayName(item.Summary, item.Id);
                                        // Each child is a SINGLE node whose Handle is the wrapper.
                                        // ActOnSelectedTreeItem and AddContextMenu read that
                                        // Handle back later.
                                        var todaysWIItem = new WIHistoryTreeItem(wiName,
                                            WIHistoryTreeItemType.SINGLE, rootWorkItem, item);
                                        rootWorkItem.Add(todaysWIItem);
                                    }
                                }
                                break;
                            case YESTERDAY:

                                if (wiHistoryItems.ContainsKey(YESTERDAY))
                                {
                                    List<WorkItemHistoryWrapper> yesterdayWIs = wiHistoryItems[YESTERDAY];
                                    foreach (WorkItemHistoryWrapper item in yesterdayWIs)
                                    {
                                        string wiName = WIHistoryTreeUtil.GetTreeItemDisplayName(item.Summary, item.Id);
                                        var yesterdayWIItem = new WIHistoryTreeItem(wiName,
                                            WIHistoryTreeItemType.SINGLE, rootWorkItem, item);
                                        rootWorkItem.Add(yesterdayWIItem);
                                    }
                                }
                                break;
                            case TWO_DAYS_AGO:
                                if (wiHistoryItems.ContainsKey(TWO_DAYS_AGO))
                                {
                                    List<WorkItemHistoryWrapper> twoDaysAgoWIs =
                                        wiHistoryItems[TWO_DAYS_AGO];
                                    foreach (WorkItemHistoryWrapper item in twoDaysAgoWIs)
                                    {
                                        string wiName = WIHistoryTreeUtil.GetTreeItemDisplayName(item.Summary, item.Id);
                                        var twoDaysAgoItem = new WIHistoryTreeItem(wiName,
                                            WIHistoryTreeItemType.SINGLE, rootWorkItem, item);
                                        rootWorkItem.Add(twoDaysAgoItem);
                                    }
                                }
                                break;
                            case THREE_DAYS_AGO:
                                if (wiHistoryItems.ContainsKey(THREE_DAYS_AGO))
                                {
                                    List<WorkItemHistoryWrapper> threeDaysAgoWIs =
                                        wiHistoryItems[THREE_DAYS_AGO];
                                    foreach (WorkItemHistoryWrapper item in threeDaysAgoWIs)
                                    {
                                        string wiName = WIHistoryTreeUtil.GetTreeItemDisplayName(item.Summary, item.Id);
                                        var threeDaysAgoItem = new WIHistoryTreeItem(wiName,
                                            WIHistoryTreeItemType.SINGLE, rootWorkItem, item);
                                        rootWorkItem.Add(threeDaysAgoItem);
                                    }
                                }
                                break;
                            case FOUR_DAYS_AGO:
                                if (wiHistoryItems.ContainsKey(FOUR_DAYS_AGO))
                                {
                                    List<WorkItemHistoryWrapper> fourDaysAgoWIs = wiHistoryItems[FOUR_DAYS_AGO];
                                    foreach (WorkItemHistoryWrapper item in fourDaysAgoWIs)
                                    {
                                        string wiName = WIHistoryTreeUtil.GetTreeItemDisplayName(item.Summary, item.Id);
                                        var fourDaysAgoItem = new WIHistoryTreeItem(wiName,
                                            WIHistoryTreeItemType.SINGLE, rootWorkItem, item);
                                        rootWorkItem.Add(fourDaysAgoItem);
                                    }
                                }
                                break;
                        }
                    }
            }
            catch (Exception e)
            {
                // Any failure is logged as a warning, and children added before the failure remain
                // in the folder.
                RTCTrace.Msg(TraceLevel.Warning,
                             "Error in refresh History Entries" + e.Message);
            }
        }

        /// <summary>
        /// Refresh History Tree
        /// </summary>
        /// <param name="rootItem"></param>
        /// <param name="dispatcher"></param>
        public void RefreshWIHistoryTree(TreeItem rootItem, Dispatcher dispatcher)
        {
            // The list is replaced by the manager's result. The computer is bound to the given
            // dispatcher.
            var newItems = new List<TreeItem>();
            var pendingChildrenComputer = new PendingChildrenComputer(dispatcher);
            try
            {
                // The root is cleared first, so the manager's items replace the old children
                // rather than being appended to them.
                rootItem.Clear();
                // Items are added in the order the manager returns them. A null result throws in
                // the foreach, which is logged and leaves the root empty.
                newItems = WIHistoryManager.DefaultInstance.RefreshHistoryTree(rootItem);
                foreach (TreeItem item in newItems)
                {
                    rootItem.Add(item);
                }
                // Starts only after all top-level items are in place.
                pendingChildrenComputer.StartPendingChildrenComputation(rootItem);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning,
                             "Error in refresh History Entries" + e.Message);
            }
        }


        /// <summary>
        /// Add Menus for History Item
        /// </summary>
        /// <param name="contextMenu"></param>
        /// <param name="selectedTreeView"></param>
        private void AddMenusForHistoryItem(ContextMenu contextMenu, TreeView selectedTreeView)
        {
            // Every item's CommandParameter is the TreeView, and each item gets its own binding
            // instance. Order: open in web UI, separator, copy web URL, copy ID and summary,
            // separator, start current work, stop current work, trailing separator.
            var openMenuItem = new MenuItem();
            openMenuItem.Header = WorkItemUIResourceUtil.Open_in_Web_UI_Menu;
            openMenuItem.Command = WorkItemCommands.OpenWorkItem;
            openMenuItem.CommandParameter = selectedTreeView;
            openMenuItem.CommandBindings.Add(new OpenWorkItemInBrowserBinding());
            openMenuItem.SnapsToDevicePixels = true;
            openMenuItem.IsEnabled = true;
            contextMenu.Items.Add(openMenuItem);

            var contextSeparator = new Separator();
            contextMenu.Items.Add(contextSeparator);

            // Despite the variable name, this item runs CopyWebURL; the next item runs
            // CopyIDSummary.
            var copyIDSummaryMenuItem = new MenuItem();
            copyIDSummaryMenuItem.Header = WorkItemUIResourceUtil.WorkItemExplorer_COPY_WEBURL_WORKITEM_MENUU;
            copyIDSummaryMenuItem.Command = WorkItemCommands.CopyWebURL;
            copyIDSummaryMenuItem.CommandParameter = selectedTreeView;
            copyIDSummaryMenuItem.CommandBindings.Add(new CopyWebURBinding());

            contextMenu.Items.Add(copyIDSummaryMenuItem);

            var copySummaryMenuItem = new MenuItem();
            copySummaryMenuItem.Command = WorkItemCommands.CopyIDSummary;
            copySummaryMenuItem.CommandParameter = selectedTreeView;
            copySummaryMenuItem.Header = WorkItemUIResourceUtil.WorkItemExplorer_COPY_ID_SUMMARY_WORKITEM_MENUTMENU;
            copySummaryMenuItem.SnapsToDevicePixels = true;
            copySummaryMenuItem.CommandBindings.Add(new CopyIDSummaryBinding());
            copySummaryMenuItem.IsEnabled = true;
            contextMenu.Items.Add(copySummaryMenuItem);

            contextSeparator = new Separator();
            contextMenu.Items.Add(contextSeparator);

            var startCurrentWorkMenuItem = new MenuItem();
            startCurrentWorkMenuItem.Command = WorkItemCommands.StartCurrentWork;
            startCurrentWorkMenuItem.CommandParameter = selectedTreeView;
            startCurrentWorkMenuItem.Header = WorkItemUIResourceUtil.CurrentWorkItem_SetCurrent_Menu;
            startCurrentWorkMenuItem.SnapsToDevicePixels = true;
            startCurrentWorkMenuItem.CommandBindings.Add(new StartCurrentWorkItemBinding());
            startCurrentWorkMenuItem.IsEnabled = true;
            contextMenu.Items.Add(startCurrentWorkMenuItem);

            var stopCurrentWorkMenuItem = new MenuItem();
            stopCurrentWorkMenuItem.Command = WorkItemCommands.StopCurrentWork;
            stopCurrentWorkMenuItem.CommandParameter = selectedTreeView;
            stopCurrentWorkMenuItem.Header = WorkItemUIResourceUtil.CurrentWorkItem_RemoveCurrent_Menu;
            stopCurrentWorkMenuItem.SnapsToDevicePixels = true;
            stopCurrentWorkMenuItem.CommandBindings.Add(new StopCurrentWorkItemBinding());
            stopCurrentWorkMenuItem.IsEnabled = true;
            contextMenu.Items.Add(stopCurrentWorkMenuItem);

            // This trailing separator divides the fixed commands from the items that
            // ContributeItemsToContextMenu adds afterwards.
            contextSeparator = new Separator();
            contextMenu.Items.Add(contextSeparator);
        }

        /// <summary>
        /// Add Menus for History Folder
        /// </summary>
        /// <param name="contextMenu"></param>
        /// <param name="selectedTreeView"></param>
        private void AddMenusForHistoryFolder(ContextMenu contextMenu, TreeView selectedTreeView)
        {
            // The menu's only item refreshes the history tree. Its icon comes from the image pool,
            // and RefreshWorkItemHistoryBinding handles the command.
            var refreshMenuItem = new MenuItem
                                      {
                                          Command = WorkItemCommands.RefreshWorkItemTreeItem,
                                          CommandParameter = selectedTreeView,
                                          Icon = WorkItemImagePool.GetImage("refreshquery.gif", "EnabledIcons/"),
                                          Header = WorkItemUIResourceUtil.WorkItemFolder_REFRESH_CONTEXTMENU
                                      };
            refreshMenuItem.CommandBindings.Add(new RefreshWorkItemHistoryBinding());
            contextMenu.Items.Add(refreshMenuItem);
        }

        // sync obj
        private static object lockinstance = new object();
    }
}
