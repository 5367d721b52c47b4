/*
 * Keeps a work item history tree in step with the shared history store (WIHistoryManager) and with
 * repository, current-work and work item events. The constructor attaches handlers to those event
 * sources and starts one store update per connected repository. The handlers either write into the
 * store and rebuild the tree at once, start a server fetch whose completion rebuilds it, or (for
 * current work) only flag a node. RefreshWorkItemHistoryTree does the rebuild under a lock it does
 * not wait for: it empties the root node and refills it from the store. PopulateHistoryEntries
 * offers a second path that groups entries by day into folders without touching the root, and
 * Cleanup or the finalizer must detach every handler from the shared sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.ui.utils;
using System.ComponentModel;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;
using System.Threading;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.workitemhistory.data
{
    public class WIHistoryTreeDataProvider
    {
        /// <summary>
        /// Top-level nodes from the most recent RefreshWorkItemHistoryTree run. That method clears
        /// this list and replaces it, while PopulateHistoryEntries and PopulateItemsInHistoryTree
        /// use local lists of the same name instead of this field.
        /// </summary>
        List<TreeItem> items;
        /// <summary>
        /// Tree root handed to the constructor. Every rebuild empties it and refills it, and
        /// CurrentWorkPropertyChanged searches its children. It may be null, in which case
        /// RefreshHistoryEntries does nothing.
        /// </summary>
        TreeItem rootItem;
        /// <summary>
        /// Set by the field initializer, so it already exists when the constructor body subscribes
        /// to its login and removal events. RemoveSubscriptions detaches from this same instance.
        /// </summary>
        private ITeamRepositoryEventMediator repositoryEventMediator = TeamPlatform.GetTeamRepositoryEventMediator();

        // Lock object for Refresh Work Item History Tree
        private readonly object lockinstance = new object();

        #region Constructors

        /// <summary>
        /// Constructor for the data model for the work item history tree. Listens to various events that can interact with the tree.
        /// </summary>
        /// <param name="wiHistoryTreeItem"></param>
        public WIHistoryTreeDataProvider(TreeItem wiHistoryTreeItem)
        {
            items = new List<TreeItem>();
            rootItem = wiHistoryTreeItem;

            // Six handlers are attached to shared singletons here and stay attached until
            // RemoveSubscriptions runs. Any subscription added or changed here must be mirrored
            // there, or the singletons keep calling into a discarded provider.
            CurrentWorkItemManager.DefaultInstance.PropertyChanged += new PropertyChangedEventHandler(CurrentWorkPropertyChanged);
            repositoryEventMediator.RepositoryRemoved += new EventHandler<RepositoryOperationEventArgs>(repositoryEventMediator_RepositoryRemoved);
            repositoryEventMediator.RepositoryLoggedIn += repositoryEventMediator_RepositoryLoggedIn;
            // Note the pairing: OnUpdateWorkItemHistory goes to the handler that stores the
            // wrapper as it is, while OnAddtoWorkItemHistory goes to the handler that fetches the
            // work item from the server first.
            WorkItemEventMediator.DefaultInstance.OnUpdateWorkItemHistory += new EventHandler(WIHistoryDataProvider_AddWorkItemsToHistory);
            WorkItemEventMediator.DefaultInstance.OnAddtoWorkItemHistory += new EventHandler(WIHistoryDataProvider_AddUpdatedWorkItemsToHistory);
            WorkItemEventMediator.DefaultInstance.OnWorkItemModified += new EventHandler(WIHistoryDataProvider_UpdateWorkIteminHistory);
            //Update History entries with recently added repositories after main window is initialized
            UpdateHistoryForConnectedRepositories();
        }
        #endregion

        #region Repository Event Handlers
        /// <summary>
        /// Resolves the repository again by its URI through the team repository client and starts
        /// the same background history update that construction uses. A null repository in the args
        /// throws inside the try and is only traced.
        /// </summary>
        private void repositoryEventMediator_RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            // Entry and exit are traced at Info level, and the exit trace is written even after a
            // caught error.
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "WIHistoryTreeDataProvider: Entering repositoryEventMediator_RepositoryLoggedIn event handler");
            try
            {
                var repositoryUrl = e.repository.ConnectionInfo.RepositoryURI;
                var repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
                UpdateWorkItemHistoryOperation(repository);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "WIHistoryTreeDataProvider:repositoryEventMediator_RepositoryLoggedIn " + ex.Message);
            }
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "WIHistoryTreeDataProvider: Exiting repositoryEventMediator_RepositoryLoggedIn event handler");
        }

        /// <summary>
        /// Drops the removed repository's entries from the history store. It then always rebuilds
        /// the tree without a store refresh, even when the args carry no repository or the removal
        /// threw.
        /// </summary>
        private void repositoryEventMediator_RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                try
                {
                    var repositoryUrl = e.repository.ConnectionInfo.RepositoryURI;
                    WIHistoryManager.DefaultInstance.RemoveHistoryEntry(repositoryUrl);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "WIHistoryTreeDataProvider:repositoryEventMediator_RepositoryRemoved " + ex.Message);
                }
            }
            //After Removing the item from History, refresh the tree
            RefreshWorkItemHistoryTree(false);
        }

        #endregion

        #region Refresh History Event Handlers

        /// <summary>
        /// Handles OnUpdateWorkItemHistory. The event's sender is the payload: a
        /// WorkItemHistoryWrapper that is stored directly, with no server fetch. A sender of any
        /// other type returns before any refresh, and a null sender does nothing.
        /// </summary>
        private void WIHistoryDataProvider_AddWorkItemsToHistory(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var wiHistoryWrapper = sender as WorkItemHistoryWrapper;
                if (wiHistoryWrapper == null)
                {
                    return;
                }
                try
                {
                    //Then add to History Manager
                    WIHistoryManager.DefaultInstance.AddHistoryEntry(wiHistoryWrapper);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "WIHistoryTreeDataProvider:WIHistoryDataProvider_AddWorkItemsToHistory " + ex.Message);
                }
                // This runs even when AddHistoryEntry threw. It passes true so the store refreshes
                // its entries before the tree is rebuilt.
                RefreshWorkItemHistoryTree(true);
            }
        }

        //This handler is specifically called for adding wrappers to history, when a workitem is being opened or refreshed
        private void WIHistoryDataProvider_AddUpdatedWorkItemsToHistory(object sender, EventArgs e)
        {
            // As in the handler above, the sender must be a single WorkItemHistoryWrapper. Here
            // the tree is not rebuilt directly; the rebuild happens only in AddWrapperToHistory,
            // after the fetch succeeds.
            if (sender != null)
            {
                var wiHistoryWrapper = sender as WorkItemHistoryWrapper;
                if (wiHistoryWrapper == null)
                {
                    return;
                }
                try
                {
                    // Only errors raised while starting the operation are caught here. The
                    // completion callback gets its own error argument.
                    FetchWorkItemAndUpdateHistory(wiHistoryWrapper);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "WIHistoryTreeDataProvider:WIHistoryDataProvider_AddUpdatedWorkItemsToHistory " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs FetchWorkItemAndUpdateWrapper on the wrapper through an OperationRunner whose
        /// progress viewer is hidden, with AddWrapperToHistory as the completion callback. Nothing
        /// is shown to the user while the work item is fetched.
        /// </summary>
        private void FetchWorkItemAndUpdateHistory(WorkItemHistoryWrapper wiWrapper)
        {
            IProgressViewer viewer = new HiddenProgressViewer();
            OperationRunner<WorkItemHistoryWrapper, bool> runner = new OperationRunner<WorkItemHistoryWrapper, bool>(viewer);

            runner.Run(FetchWorkItemAndUpdateWrapper, wiWrapper, AddWrapperToHistory);

        }
        /// <summary>
        /// Returns true only when a repository is found for the wrapper's URL and is logged in. In
        /// every other case it returns false, and the callback adds nothing. The 100 units of work
        /// are split 50 for GetWorkItem and 50 for building the wrapper.
        /// </summary>
        private bool FetchWorkItemAndUpdateWrapper(WorkItemHistoryWrapper wiWrapper, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);

            try
            {
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wiWrapper.RepositoryURL);

                if (repository != null && repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    var workItemDTO = WorkItemClient.DefaultInstance.GetWorkItem(wiWrapper.ItemId, repository, true, false, false, false, new SubProgressMonitor(monitor, 50));
                    wiWrapper = WorkItemWrapperUtil.GetWorkItemWrapper(workItemDTO, wiWrapper, repository, new SubProgressMonitor(monitor, 50));
                    return true;
                }

            }
            finally
            {
                // Done runs on every exit path, including the false return and any exception from
                // the fetch.
                ProgressMonitorUtil.Done(monitor);
            }
            return false;
        }
        /// <summary>
        /// Completion callback for the fetch. Cancellation adds nothing, and errors are traced as
        /// warnings and add nothing. A false result, meaning the repository was missing or not
        /// logged in, is dropped without a trace. Only a true result stores the wrapper and
        /// rebuilds the tree with a store refresh.
        /// </summary>
        private void AddWrapperToHistory(WorkItemHistoryWrapper wiWrapper, bool returnValue, bool isCanceled, Exception error)
        {
            if (isCanceled) return;
            if (error != null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "WIHistoryTreeDataProvider:AddWrapperToHistory:: Cannot add Work item to history" + error.Message);
                return;
            }
            if (returnValue)
            {
                WIHistoryManager.DefaultInstance.AddHistoryEntry(wiWrapper);
                RefreshWorkItemHistoryTree(true);
            }
        }

        /// <summary>
        /// Handles OnWorkItemModified, whose sender is an array of wrappers. A null, non-array or
        /// empty sender returns without a refresh. Updates stop at the first entry that throws, but
        /// the tree is still rebuilt with whatever was updated before it.
        /// </summary>
        private void WIHistoryDataProvider_UpdateWorkIteminHistory(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var wi = sender as WorkItemHistoryWrapper[];
                if (wi == null || wi.Length == 0)
                {
                    return;
                }

                try
                {
                    foreach (var item in wi)
                    {
                        WIHistoryManager.DefaultInstance.UpdateHistoryEntry(item);
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "WIHistoryTreeDataProvider:WIHistoryDataProvider_UpdateWorkIteminHistory " + ex.Message);
                }
                RefreshWorkItemHistoryTree(true);
            }
        }
        #endregion

        #region Work Item History Events

        /// <summary>
        /// Flags the tree node of the new current work item when the CurrentWorkItem property
        /// changes; other property names are ignored. A node matches when both its ItemId and its
        /// RepositoryURL equal those of the current item, and only the first match is flagged.
        /// Folder nodes carry a List&lt;int&gt; handle, so the type check skips them. Nodes that
        /// don't match keep their IsCurrent value, and a null current item changes nothing.
        /// </summary>
        private void CurrentWorkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyChanged = e.PropertyName;
            if (propertyChanged != null && (propertyChanged).Equals("CurrentWorkItem"))
            {
                var currentWorkItem = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
                if (rootItem != null)
                {
                    var childItems = rootItem.SubItemsExpandFolders;
                    TreeItem currentItem = null;
                    if (currentWorkItem != null)
                    {
                        foreach (var ti in childItems)
                        {
                            if (ti.Handle != null && ti.Handle is WorkItemHistoryWrapper)
                            {
                                var wiWrapper = ti.Handle as WorkItemHistoryWrapper;
                                if (wiWrapper.ItemId.Equals(currentWorkItem.ItemId)
                                    && wiWrapper.RepositoryURL.Equals(currentWorkItem.RepositoryURL))
                                {
                                    currentItem = ti;
                                    break;
                                }
                            }
                        }
                        if (currentItem != null)
                        {
                            var wiItem = currentItem as WIHistoryTreeItem;
                            if (wiItem != null)
                            {
                                wiItem.IsCurrent = true;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region MethodsForWorkItemRepositoryConnection

        /// <summary>
        /// Update History for all the repositories that are connected to this workbench
        /// </summary>
        private void UpdateHistoryForConnectedRepositories()
        {
            // One history update is started per connected repository. The try wraps the whole
            // loop, so an exception while starting one repository's update skips all the
            // repositories after it.
            try
            {
                var repositories = TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories();
                if (repositories != null && repositories.Length > 0)
                {
                    foreach (var repository in repositories)
                    {
                        UpdateWorkItemHistoryOperation(repository);
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "WIHistoryTreeDataProvider:UpdateHistoryForConnectedRepositories " + ex.Message);
            }
        }

        /// <summary>
        /// This flow deals with Fetching work items for this Repository, locally and update Refresh
        /// </summary>
        private void UpdateWorkItemHistoryOperation(ITeamRepository repository)
        {
            // Runs WorkerRun for the repository through an OperationRunner with a hidden progress
            // viewer, with WorkerCompleted as the callback. It is called at construction for each
            // connected repository and again on every login.
            IProgressViewer viewer = new HiddenProgressViewer();
            OperationRunner<ITeamRepository, Object> runner = new OperationRunner<ITeamRepository, Object>(viewer);

            runner.Run(WorkerRun, repository, WorkerCompleted);
        }

        /// <summary>
        /// Worker for one repository. It reads the stored history ids for the repository's URI,
        /// queries their summaries with a single GetResults call, and writes the results back into
        /// the history store. It returns that page, or null when the repository has no stored ids,
        /// in which case no query is made.
        /// </summary>
        private Object WorkerRun(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 10);
            try
            {
                var qClient = QueryClient.DefaultInstance;

                var HistoryIds = WIHistoryManager.DefaultInstance.GetHistoryIdListforRepository(repository.ConnectionInfo.RepositoryURI);
                if (HistoryIds != null && HistoryIds.Length > 0)
                {
                    //Retrieve all WorkItemSummaryPages. We expect all history ids to be being retrieved here
                    WorkItemSummaryPage itemsPage = qClient.GetResults(0, 50, HistoryIds, repository, new SubProgressMonitor(monitor, 1));
                    monitor.Worked(50);

                    //Check for Cancelled
                    ProgressMonitorUtil.CheckCancel(monitor);

                    // The store is written only after the cancel check above.
                    WIHistoryManager.DefaultInstance.UpdateHistoryEntries(itemsPage, repository, new SubProgressMonitor(monitor, 3));
                    return itemsPage;
                }
            }
            finally
            {
                // Done runs whether the worker returns the page, returns null or throws.
                ProgressMonitorUtil.Done(monitor);
            }
            return null;
        }
        /// <summary>
        /// Callback after WorkerRun. Cancellation does nothing. An error goes to ExceptionHandler,
        /// using the inner exception's message when there is one and the generic
        /// FETCH_WORKITEMS_FAILED text otherwise. On success the tree is rebuilt without a store
        /// refresh, including when WorkerRun returned null because the repository had no history
        /// ids. The first parameter is the repository itself, whatever its name says.
        /// </summary>
        private void WorkerCompleted(ITeamRepository repositoryUrl, Object returnValue, bool isCanceled, Exception error)
        {
            if (isCanceled) return;
            if (error != null)
            {
                String acString = WorkItemUILibraryResources.FETCH_WORKITEMS_FAILED;
                ExceptionHandler.Handle(WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS,
                    error.InnerException != null
                        ? error.InnerException.Message
                        : acString, error);
                return;
            }
            //Update - populate Tree now
            RefreshWorkItemHistoryTree(false);
        }

        #endregion

        /// <summary>
        /// Returns top-level nodes for the caller to show. With refreshFlag true it rebuilds
        /// rootItem in place and returns an empty list. With false it builds a separate day-grouped
        /// list and leaves rootItem and the items field untouched. Any exception is traced as a
        /// warning and yields an empty list.
        /// </summary>
        public List<TreeItem> PopulateHistoryEntries(bool refreshFlag, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 120);
            // This local list shadows the field of the same name.
            List<TreeItem> items = new List<TreeItem>();
            try
            {
                monitor.Worked(10);
                //When refreshing the tree, update the history entries, else they are being populated locally
                if (refreshFlag)
                {
                    RefreshWorkItemHistoryTree(true);
                }
                else
                {
                    items = PopulateItemsInHistoryTree(new SubProgressMonitor(monitor, 50));
                }
                monitor.Worked(50);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error while Populating History Entries" + ex.Message);
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
            return items;
        }

        //Flow to fetch items saved in history.
        private List<TreeItem> PopulateItemsInHistoryTree(IProgressMonitor monitor)
        {
            // Groups the store's map, which is keyed by day number, into nodes. Day 0 entries go
            // at the top level with no folder, days 1 and 2 each get their own folder, and days 3
            // to 5 are folded together according to how many earlier buckets exist. Only keys 0 to
            // 5 are read. filledTillDay counts the buckets present among keys 0 to 3.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 120);
            List<TreeItem> items = new List<TreeItem>();
            List<int> newHistoryFolderIDs = new List<int>();
            int filledTillDay = 0;
            // The map is read outside the try. If it is null, the first ContainsKey throws, the
            // finally still closes the monitor, and PopulateHistoryEntries catches the exception
            // and returns an empty list.
            Dictionary<int, List<WorkItemHistoryWrapper>> workItemHistoryMap = WIHistoryManager.DefaultInstance.GetMapOnDays();
            try
            {
                //1. Today
                if (workItemHistoryMap.ContainsKey(0))
                {
                    var items0 = workItemHistoryMap[0];
                    filledTillDay++;
                    foreach (WorkItemHistoryWrapper wiHistoryWrapper in items0)
                    {
                        var wiName = WIHistoryTreeUtil.GetTreeItemDisplayName(wiHistoryWrapper.Summary, wiHistoryWrapper.Id);
                        // Today's entries become item nodes parented to rootItem and are returned
                        // at the top level.
                        var wiItem = new WIHistoryTreeItem(wiName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM,
                            rootItem, wiHistoryWrapper);
                        items.Add(wiItem);
                    }
                }
                monitor.Worked(10);

                //2. Yesterday
                if (workItemHistoryMap.ContainsKey(1))
                {
                    var items1 = workItemHistoryMap[1];
                    filledTillDay++;
                    var wiItem1 = new WIHistoryTreeItem(WorkItemUILibraryResources.WI_HISTORY_YESTERDAY,
                        WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, 0,
                        rootItem);
                    newHistoryFolderIDs.Add(1);
                    // A folder's Handle is a List<int> of the day keys it holds, while an item
                    // node's Handle is its wrapper; other methods tell the two apart by this.
                    wiItem1.Handle = newHistoryFolderIDs;
                    foreach (WorkItemHistoryWrapper wiHistoryWrapper in items1)
                    {
                        var itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wiHistoryWrapper.Summary, wiHistoryWrapper.Id);
                        var witem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, wiItem1, wiHistoryWrapper);
                        wiItem1.Add(witem);
                    }
                    items.Add(wiItem1);
                }

                monitor.Worked(10);

                //3. 2 days ago
                if (workItemHistoryMap.ContainsKey(2))
                {
                    var items2 = workItemHistoryMap[2];
                    filledTillDay++;
                    var days = 2;
                    // WI_HISTORY_DAYS_AGO is a format string filled with the day count, here 2.
                    String title = String.Format(WorkItemUILibraryResources.WI_HISTORY_DAYS_AGO, days);
                    var wiItem2 = new WIHistoryTreeItem(title, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, days,
                        rootItem);
                    newHistoryFolderIDs.Clear();
                    newHistoryFolderIDs.Add(2);
                    wiItem2.Handle = newHistoryFolderIDs;
                    foreach (WorkItemHistoryWrapper wiHistoryWrapper in items2)
                    {
                        var itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wiHistoryWrapper.Summary, wiHistoryWrapper.Id);
                        var witem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, wiItem2, wiHistoryWrapper);
                        wiItem2.Add(witem);
                    }
                    items.Add(wiItem2);
                }

                monitor.Worked(10);

                //4. 2-5 Days ago
                if (workItemHistoryMap.ContainsKey(3))
                {
                    var items3 = workItemHistoryMap[3];
                    filledTillDay++;

                    // filledTillDay already includes day 3 at this point, so a value below 3 means
                    // at most one of days 0, 1 and 2 had entries. For example, keys 0 and 3 give
                    // 2: day 3 gets its own folder, and step 5 adds an older-than-3 folder for
                    // days 4 and 5. Keys 0, 1, 2 and 3 give 4, so days 3, 4 and 5 share one
                    // older-than-2 folder.
                    if (filledTillDay < 3)
                    {
                        var days3 = 3;
                        String title3 = String.Format(WorkItemUILibraryResources.WI_HISTORY_DAYS_AGO, days3);

                        var wiItem3 = new WIHistoryTreeItem(title3, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, days3,
                        rootItem);
                        newHistoryFolderIDs.Clear();
                        newHistoryFolderIDs.Add(3);
                        wiItem3.Handle = newHistoryFolderIDs;
                        foreach (WorkItemHistoryWrapper wiHistoryWrapper in items3)
                        {
                            var itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wiHistoryWrapper.Summary, wiHistoryWrapper.Id);
                            var witem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, wiItem3, wiHistoryWrapper);
                            wiItem3.Add(witem);
                        }
                        items.Add(wiItem3);
                    }
                    else
                    {
                        // Combined folder for days 3, 4 and 5, titled by filling
                        // WI_HISTORY_OLDER_THAN with 2 and built with the extra true argument. Its
                        // Handle is set only after days 4 and 5 are appended, so it lists every
                        // key the folder holds.
                        var days2 = 2;
                        String title2 = String.Format(WorkItemUILibraryResources.WI_HISTORY_OLDER_THAN, days2);
                        var wiItem2 = new WIHistoryTreeItem(title2, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, days2,
                            true,
                            rootItem);
                        newHistoryFolderIDs.Clear();
                        newHistoryFolderIDs.Add(3);
                        foreach (WorkItemHistoryWrapper wiHistoryWrapper in items3)
                        {
                            var itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wiHistoryWrapper.Summary, wiHistoryWrapper.Id);
                            var witem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, wiItem2, wiHistoryWrapper);
                            wiItem2.Add(witem);
                        }

                        if (workItemHistoryMap.ContainsKey(4))
                        {
                            items3 = workItemHistoryMap[4];
                            newHistoryFolderIDs.Add(4);
                            foreach (WorkItemHistoryWrapper wiHistoryWrapper in items3)
                            {
                                var itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wiHistoryWrapper.Summary, wiHistoryWrapper.Id);
                                var witem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, wiItem2, wiHistoryWrapper);
                                wiItem2.Add(witem);
                            }
                        }

                        if (workItemHistoryMap.ContainsKey(5))
                        {
                            items3 = workItemHistoryMap[5];
                            newHistoryFolderIDs.Add(5);
                            foreach (WorkItemHistoryWrapper wiHistoryWrapper in items3)
                            {
                                var itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wiHistoryWrapper.Summary, wiHistoryWrapper.Id);
                                var witem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, wiItem2, wiHistoryWrapper);
                                wiItem2.Add(witem);
                            }
                        }
                        wiItem2.Handle = newHistoryFolderIDs;
                        items.Add(wiItem2);
                    }
                }
                monitor.Worked(10);

                //5. Older items: Everything older than 5 days will be collated into a single OlderThan5 Days header
                // but data is preserved
                if (!workItemHistoryMap.ContainsKey(3) || filledTillDay < 3)
                {
                    // Step 5 runs when day 3 had no entries or got its own folder above. When days
                    // 3 to 5 were already combined it is skipped, so days 4 and 5 aren't listed
                    // twice.
                    var days4 = 3;
                    String title4 = String.Format(WorkItemUILibraryResources.WI_HISTORY_OLDER_THAN, days4);
                    var wiItem4 = new WIHistoryTreeItem(title4, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, days4,
                    true,
                    rootItem);
                    newHistoryFolderIDs.Clear();
                    if (workItemHistoryMap.ContainsKey(4))
                    {
                        var items4 = workItemHistoryMap[4];
                        newHistoryFolderIDs.Add(4);
                        foreach (WorkItemHistoryWrapper wiHistoryWrapper in items4)
                        {
                            var itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wiHistoryWrapper.Summary, wiHistoryWrapper.Id);
                            var witem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, wiItem4, wiHistoryWrapper);
                            wiItem4.Add(witem);
                        }
                    }

                    if (workItemHistoryMap.ContainsKey(5))
                    {
                        var items5 = workItemHistoryMap[5];
                        newHistoryFolderIDs.Add(5);
                        foreach (WorkItemHistoryWrapper wiHistoryWrapper in items5)
                        {
                            var itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wiHistoryWrapper.Summary, wiHistoryWrapper.Id);
                            var witem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, wiItem4, wiHistoryWrapper);
                            wiItem4.Add(witem);
                        }
                    }

                    monitor.Worked(10);

                    // The folder is added only when day 4 or day 5 has entries, so no empty folder
                    // appears.
                    if (workItemHistoryMap.ContainsKey(4) || workItemHistoryMap.ContainsKey(5))
                    {
                        wiItem4.Handle = newHistoryFolderIDs;
                        items.Add(wiItem4);
                    }
                }

            }
            finally
            {
                // Done runs even if building a node throws.
                monitor.Worked(10);
                monitor.Done();
            }
            return items;

        }

        /// <summary>
        /// Rebuilds the shared tree. It clears the items field, optionally asks the store to
        /// refresh its entries, then empties rootItem and refills it with the nodes returned by
        /// RefreshHistoryTree. TryEnter doesn't wait: if another thread holds the lock, the call
        /// returns at once and this refresh is skipped, not queued. The same thread can enter
        /// again, because Monitor locks are reentrant.
        /// </summary>
        private void RefreshWorkItemHistoryTree(bool isrefresh)
        {
            //Check the lock object
            if (Monitor.TryEnter(lockinstance))
            {
                try
                {
                    items.Clear();
                    if (isrefresh)
                    {
                        // An exception from RefreshHistoryEntries is outside the inner catch.
                        // rootItem stays as it was, and the exception propagates once the lock is
                        // released.
                        WIHistoryManager.DefaultInstance.RefreshHistoryEntries();
                    }
                    try
                    {
                        // From here on, errors are only traced, so a rebuild that fails can leave
                        // the root empty or partly filled. A null rootItem also throws here and is
                        // only traced.
                        rootItem.Clear();
                        items = WIHistoryManager.DefaultInstance.RefreshHistoryTree(rootItem);
                        foreach (var ti in items)
                        {
                            rootItem.Add(ti);
                        }
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error in refresh History Entries" + ex.Message);
                    }
                }
                finally
                {
                    // Exit runs only on the path where TryEnter succeeded, so every enter is
                    // paired with one exit.
                    Monitor.Exit(lockinstance);
                }
            }
        }

        /// <summary>
        /// This method is written to deal with changes to the TreeItem and HistoryWrapper due to editing operations in the History Tree
        /// </summary>
        /// <param name="wiItem">The modified wrapper passed by the Work Item history tree</param>
        public void SaveModifiedTreeItem(WIHistoryTreeItem wiItem)
        {
            // Stores an edited tree node. Only nodes whose Handle is a wrapper are saved; folders
            // and a null node return early. A new wrapper is built from five fields of the old
            // one, UpdateHistoryWrapperContents merges in the rest, and the result is added to the
            // store. The tree is then rebuilt without a store refresh, even if saving threw.
            if (wiItem != null)
            {
                var wi = wiItem.Handle as WorkItemHistoryWrapper;
                if (wi == null)
                {
                    return;
                }
                try
                {
                    var newWorkItem = new WorkItemHistoryWrapper(wi.RepositoryURL, wi.ItemId, wi.Summary, wi.WorkItemLocation, wi.Id);
                    newWorkItem = WIHistoryManager.DefaultInstance.UpdateHistoryWrapperContents(wi, newWorkItem);
                    //Then add to History Manager
                    WIHistoryManager.DefaultInstance.AddHistoryEntry(newWorkItem);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "WIHistoryTreeDataProvider:WIHistoryDataProvider_AddWorkItemsToHistory " + ex.Message);
                }
                RefreshWorkItemHistoryTree(false);
            }

        }

        /// <summary>
        /// Refresh History entries using the new Refresh Flag
        /// </summary>
        public void RefreshHistoryEntries(bool refreshFlag)
        {
            // This null check guards only this public path. The event handlers call
            // RefreshWorkItemHistoryTree directly, and there a null root throws inside the inner
            // try and is only traced.
            if (rootItem != null)
            {
                RefreshWorkItemHistoryTree(refreshFlag);
            }
        }

        /// <summary>
        /// This method Fetches the work item for a work item history wrapper to extract the needed data.
        /// </summary>
        /// <param name="item">WorkItemHistoryWrapper</param>
        /// <param name="repository">Repository</param>
        /// <returns>WorkItemHistoryWrapper</returns>
        private WorkItemHistoryWrapper UpdateWorkItemWrapper(WorkItemHistoryWrapper item, ITeamRepository repository)
        {
            // Uses the same GetWorkItem flags as FetchWorkItemAndUpdateWrapper, but runs directly
            // on the caller's thread with no progress monitor and no login check; any failure
            // propagates to the caller.
            var workItemDTO = WorkItemClient.DefaultInstance.GetWorkItem(item.ItemId, repository, true, false, false, false, null);
            return WorkItemWrapperUtil.GetWorkItemWrapper(workItemDTO, item, repository, null);
        }

        /// <summary>
        /// Cleanup the tree - removing all subscriptions
        /// </summary>
        public void Cleanup()
        {
            // After this call none of the six handlers receive events. Call it when the tree is
            // discarded.
            RemoveSubscriptions();
        }

        #region Remove All Subscriptions
        private void RemoveSubscriptions()
        {
            // Removing with a newly built delegate works because delegates compare equal when
            // their target and method match.
            CurrentWorkItemManager.DefaultInstance.PropertyChanged -= new PropertyChangedEventHandler(CurrentWorkPropertyChanged);
            repositoryEventMediator.RepositoryRemoved -= new EventHandler<RepositoryOperationEventArgs>(repositoryEventMediator_RepositoryRemoved);
            repositoryEventMediator.RepositoryLoggedIn -= repositoryEventMediator_RepositoryLoggedIn;
            WorkItemEventMediator.DefaultInstance.OnUpdateWorkItemHistory -= new EventHandler(WIHistoryDataProvider_AddWorkItemsToHistory);
            WorkItemEventMediator.DefaultInstance.OnAddtoWorkItemHistory -= new EventHandler(WIHistoryDataProvider_AddUpdatedWorkItemsToHistory);
            WorkItemEventMediator.DefaultInstance.OnWorkItemModified -= new EventHandler(WIHistoryDataProvider_UpdateWorkIteminHistory);
        }
        /// <summary>
        /// Also runs RemoveSubscriptions, on the .NET finalizer thread rather than on the thread
        /// that subscribed.
        /// </summary>
        ~WIHistoryTreeDataProvider()
        {
            //Remove all the subscriptions
            RemoveSubscriptions();
        }

        #endregion
    }
}
