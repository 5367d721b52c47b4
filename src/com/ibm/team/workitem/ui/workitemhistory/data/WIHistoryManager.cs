/*
 * Keeps one process-wide, most-recent-first list of visited work items, mirrored to a persistence
 * manager, and turns it into tree nodes grouped by how many days ago each item was accessed. The
 * single instance comes from DefaultInstance; its constructor loads the stored history, and later
 * reloads replace the in-memory list wholesale. AddHistoryEntry moves or inserts an entry at the
 * front, merges fields from any copy it replaces, trims the list and stores the entry, while
 * RemoveHistoryEntry(string) drops a whole repository's entries from memory and storage.
 * GetMapOnDays buckets entries by day difference from their TimeStamp, and RefreshHistoryTree
 * turns those buckets into top-level items and folders. Many methods catch exceptions and write
 * them to the trace log instead of throwing, so callers see empty, partial or null results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.workitemhistory.data
{
    public class WIHistoryManager
    {
        /// <summary>
        /// Guards the lazy creation of instance in DefaultInstance; being static, it is the same
        /// object for every caller.
        /// </summary>
        private static object lockinstance = new object();
        private static WIHistoryManager instance;
        /// <summary>
        /// Newest first, because AddHistoryEntry inserts at index 0. The reference is replaced on
        /// every reload, and GetHistoryEntries hands it out directly, so a caller holding an
        /// earlier reference keeps the old list.
        /// </summary>
        private List<WorkItemHistoryWrapper> historyItems;
        /// <summary>
        /// Taken around the list writes in AddHistoryEntry and RemoveHistoryEntry(string) and
        /// around reloads; several readers, such as GetMapOnDays, RefreshHistoryEntries' lookups
        /// and UpdateHistoryEntry, run without it.
        /// </summary>
        private readonly object lockhistory = new object();
        private WIHistoryPersistenceManager persistenceManager = new WIHistoryPersistenceManager();
        /// <summary>
        /// Limit used by AddHistoryEntry's trimming loop, which removes only indices above
        /// MAX_ENTRY, so up to MAX_ENTRY + 1 entries (51) can remain.
        /// </summary>
        private int MAX_ENTRY = 50;
        private WIHistoryManager()
        {
            historyItems = new List<WorkItemHistoryWrapper>();
            // The empty list from the line above is replaced at once by the loaded one; an
            // exception here propagates to DefaultInstance, which logs it.
            historyItems = persistenceManager.GetWorkItemHistory();


        }

        public static WIHistoryManager DefaultInstance
        {
            get
            {
                // The null check and construction both run under the lock so two threads cannot
                // each see null and build separate instances.
                lock (lockinstance)
                {
                    if (instance == null)
                    {
                        try
                        {
                            instance = new WIHistoryManager();
                        }
                        catch (Exception e)
                        {
                            // On failure instance stays null, so this access returns null and the
                            // next access tries the constructor again.
                            RTCTrace.Msg(TraceLevel.Error, "WIHistoryManager: Default instance could not be created. - " + e);
                        }
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Not set anywhere in this class; GetCurrentStatus compares entries with it by ItemId and
        /// RepositoryURL.
        /// </summary>
        public WorkItemHistoryWrapper CurrentWorkItem { get; set; }

        public void AddHistoryEntry(WorkItemHistoryWrapper wiWrapper)
        {

            try
            {
                // The existence test matches on ItemId alone and runs before lockhistory is taken;
                // a null ItemId always takes the insert path.
                if (!IsItemExists(historyItems, wiWrapper.WorkItemItemID))
                {
                    lock (lockhistory)
                    {
                        historyItems.Insert(0, wiWrapper);
                        if (historyItems.Count > MAX_ENTRY)
                        {
                            // Example: after the insert the list holds 52 entries, so length is 51
                            // and only index 51 is removed, leaving indices 0 to 50. Each removed
                            // entry is also removed from storage, one call per entry.
                            int length = historyItems.Count - 1;
                            for (int i = length; i > MAX_ENTRY; i--)
                            {
                                WorkItemHistoryWrapper olditem = historyItems[i];
                                historyItems.RemoveAt(i);
                                persistenceManager.RemoveWorkItemHistoryEntry(olditem);
                            }
                        }
                    }
                }
                else
                {
                    WorkItemHistoryWrapper existingItem = null;
                    lock (lockhistory)
                    {
                        // Removes every copy with the same ItemId and RepositoryURL and returns
                        // the last one removed; null fields on the new wrapper are then filled
                        // from it before it goes to the front. If the ItemId matched only in
                        // another repository, nothing is removed, existingItem is null and the
                        // wrapper is inserted unchanged, without the trimming done in the other
                        // branch.
                        existingItem = RemoveHistoryEntry(wiWrapper.ItemId, wiWrapper.RepositoryURL);
                        wiWrapper = UpdateDisplayWrapperContents(existingItem, wiWrapper);
                        historyItems.Insert(0, wiWrapper);
                    }
                }
                // Stored after either branch and outside the lock; in the second branch this is
                // the merged wrapper.
                persistenceManager.StoreWorkItemHistoryEntry(wiWrapper);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error While refreshing history entries :RefreshHistoryEntries " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the in-memory list itself, not a copy, and does not reload.
        /// </summary>
        public List<WorkItemHistoryWrapper> GetHistoryEntries()
        {
            return GetHistoryEntries(false);
        }
        /// <summary>
        /// With isrefresh the list is first reloaded from storage; a failed reload is logged and
        /// the current list is filtered instead. Entries with a null RepositoryURL are skipped and
        /// a null repoUrl matches nothing. The returned list is new, but the wrappers in it are the
        /// shared ones.
        /// </summary>
        public List<WorkItemHistoryWrapper> GetHistoryEntries(string repoUrl, bool isrefresh)
        {
            if (isrefresh)
            {
                try
                {

                    lock (lockhistory)
                    {
                        historyItems = persistenceManager.GetWorkItemHistory();
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "GetHistoryEntries " + e.Message);
                }
            }

            List<WorkItemHistoryWrapper> lst = new List<WorkItemHistoryWrapper>();
            foreach (WorkItemHistoryWrapper wrapper in historyItems)
            {
                if (wrapper.RepositoryURL != null && wrapper.RepositoryURL.Equals(repoUrl))
                {
                    lst.Add(wrapper);

                }
            }
            return lst;
        }

        /// <summary>
        /// Reloads the stored history and, for each loaded entry, merges in the in-memory entry
        /// with the same Id using UpdateHistoryWrapperContents, so non-null owner, project area,
        /// resolution, state and type already held in memory win over the stored values. Loaded
        /// entries with no in-memory match are taken as loaded.
        /// </summary>
        public void RefreshHistoryEntries()
        {
            List<WorkItemHistoryWrapper> newHistoryItems = new List<WorkItemHistoryWrapper>();
            try
            {
                lock (lockhistory)
                {
                    newHistoryItems = persistenceManager.GetWorkItemHistory();
                }
                for (int index = 0; index < newHistoryItems.Count; index++)
                {
                    WorkItemHistoryWrapper newItem = newHistoryItems[index];
                    // Matches by numeric Id only, not by repository, and searches the list as it
                    // was before the swap below.
                    WorkItemHistoryWrapper exisitngItem = historyItems.Find((wiHistory) => { return wiHistory.Id == newItem.Id; });
                    newHistoryItems[index] = UpdateHistoryWrapperContents(exisitngItem, newItem);
                }
                // The reference is swapped after merging, outside the lock; if loading or merging
                // throws, the old list is kept.
                historyItems = newHistoryItems;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error While refreshing history entries :RefreshHistoryEntries " + ex.Message);
            }
        }

        /// <summary>
        /// Both branches return the same field; with isrefresh it is first replaced by a fresh
        /// load, and a failed load is logged and leaves the old list in place.
        /// </summary>
        public List<WorkItemHistoryWrapper> GetHistoryEntries(bool isrefresh)
        {
            if (isrefresh)
            {
                try
                {

                    lock (lockhistory)
                    {
                        historyItems = persistenceManager.GetWorkItemHistory();
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "GetHistoryEntries " + e.Message);
                }
                return historyItems;
            }
            else
            {
                return historyItems;
            }
        }

        /// <summary>
        /// Drops every entry from the given repository, from memory under the lock and then from
        /// storage in one call. A null repoURL returns null rather than an empty list; on an
        /// exception the entries collected so far are returned, and storage is not updated if the
        /// failure came during the loop.
        /// </summary>
        public List<WorkItemHistoryWrapper> RemoveHistoryEntry(String repoURL)
        {
            if (repoURL == null)
            {
                return null;
            }
            List<WorkItemHistoryWrapper> removedItems = new List<WorkItemHistoryWrapper>();
            try
            {
                lock (lockhistory)
                {
                    int length = historyItems.Count;
                    for (int i = 0; i < length; i++)
                    {
                        WorkItemHistoryWrapper item = historyItems[i];
                        // An entry with a null RepositoryURL throws here, which is caught below
                        // and ends the removal.
                        if (item.RepositoryURL.Equals(repoURL))
                        {
                            removedItems.Add(item);
                            historyItems.Remove(item);
                            // Removal shifts the next entry into index i, so i and length step
                            // back to test that slot again. Example: [A(r1), B(r1), C(r2)] with r1
                            // removes A at 0, then B now at 0, and keeps C.
                            i--;
                            length--;
                        }
                    }
                }
                persistenceManager.RemoveWorkItemHistoryEntry(removedItems);

            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "RemoveHistoryEntry " + e.Message);
            }
            return removedItems;
        }


        /// <summary>
        /// Buckets entries by GetAccessedDaysNumber: keys 0 to 4 hold entries accessed that many
        /// days ago and key 5 holds everything else, including five days or more and any negative
        /// difference. Only non-empty buckets become keys, so callers test ContainsKey, and each
        /// bucket keeps the list's newest-first order.
        /// </summary>
        public Dictionary<int, List<WorkItemHistoryWrapper>> GetMapOnDays()
        {
            Dictionary<int, List<WorkItemHistoryWrapper>> filterdlist = new Dictionary<int, List<WorkItemHistoryWrapper>>();

            List<WorkItemHistoryWrapper> todaylist = new List<WorkItemHistoryWrapper>();
            List<WorkItemHistoryWrapper> yesterday = new List<WorkItemHistoryWrapper>();
            List<WorkItemHistoryWrapper> threeDay = new List<WorkItemHistoryWrapper>();
            List<WorkItemHistoryWrapper> fourDay = new List<WorkItemHistoryWrapper>();
            List<WorkItemHistoryWrapper> fiveDay = new List<WorkItemHistoryWrapper>();
            List<WorkItemHistoryWrapper> eqlmoreFivedays = new List<WorkItemHistoryWrapper>();
            foreach (WorkItemHistoryWrapper item in historyItems)
            {
                // A null or non-numeric TimeStamp makes long.Parse throw, and nothing in this
                // method catches it.
                int diff = GetAccessedDaysNumber(item.TimeStamp);
                switch (diff)
                {
                    case 0:
                        todaylist.Add(item);
                        break;
                    case 1:
                        yesterday.Add(item);
                        break;
                    case 2:
                        threeDay.Add((item));
                        break;
                    case 3:
                        fourDay.Add(item);
                        break;
                    case 4:
                        fiveDay.Add(item);
                        break;
                    default:
                        eqlmoreFivedays.Add(item);
                        break;

                }

            }
            if (todaylist.Count > 0)
            {
                filterdlist.Add(0, todaylist);
            }
            if (yesterday.Count > 0)
            {
                filterdlist.Add(1, yesterday);
            }
            if (threeDay.Count > 0)
            {
                filterdlist.Add(2, threeDay);
            }
            if (fourDay.Count > 0)
            {
                filterdlist.Add(3, fourDay);
            }
            if (fiveDay.Count > 0)
            {
                filterdlist.Add(4, fiveDay);
            }
            if (eqlmoreFivedays.Count > 0)
            {
                filterdlist.Add(5, eqlmoreFivedays);
            }
            return filterdlist;
        }

        /// <summary>
        /// True only when ohandle is a WorkItemHistoryWrapper whose ItemId and RepositoryURL equal
        /// those of CurrentWorkItem. Any other object or a null CurrentWorkItem gives false; a null
        /// ItemId or RepositoryURL on the passed entry throws inside the try, is logged and also
        /// gives false.
        /// </summary>
        public bool GetCurrentStatus(object ohandle)
        {
            bool currentStatus = false;

            if (ohandle is WorkItemHistoryWrapper)
            {
                WorkItemHistoryWrapper wiWrapper = ohandle as WorkItemHistoryWrapper;
                WorkItemHistoryWrapper thisWiWrapper = CurrentWorkItem;

                try
                {

                    if (wiWrapper != null && thisWiWrapper != null
                        && wiWrapper.ItemId.Equals(thisWiWrapper.ItemId)
                        && wiWrapper.RepositoryURL.Equals(thisWiWrapper.RepositoryURL))
                    {

                        currentStatus = true;
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "WIHistoryTreeItem:GetCurretStatus - " + e.Message);
                }

            }

            return currentStatus;
        }

        /// <summary>
        /// Builds the top-level nodes under rootItem: today's entries become direct item nodes,
        /// yesterday and two days ago get folders of their own, and older ages go into a dated
        /// folder or an "older than" folder depending on how many groups came before.
        /// displayedGroups counts the existing groups for keys 0 to 3 and decides whether three
        /// days ago keeps its own folder.
        /// </summary>
        public List<TreeItem> RefreshHistoryTree(TreeItem rootItem)
        {
            List<TreeItem> treeItems = new List<TreeItem>();
            int displayedGroups = 0;
            // Called before the try, so an exception from GetMapOnDays, such as an unparsable
            // TimeStamp, reaches the caller; failures while building nodes are logged and the
            // nodes built so far are returned.
            Dictionary<int, List<WorkItemHistoryWrapper>> sortedList = GetMapOnDays();
            try
            {
                if (sortedList.ContainsKey(0))
                {
                    List<WorkItemHistoryWrapper> todaylist = sortedList[0];
                    displayedGroups++;
                    foreach (WorkItemHistoryWrapper wrapper in todaylist)
                    {

                        string itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wrapper.Summary, wrapper.Id);
                        WIHistoryTreeItem wiItem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, rootItem, wrapper);
                        treeItems.Add(wiItem);
                    }
                }
                if (sortedList.ContainsKey(1))
                {
                    List<WorkItemHistoryWrapper> yesterdaylist = sortedList[1];
                    displayedGroups++;

                    // The yesterday folder passes 0 where the dated folders pass their day count.
                    WIHistoryTreeItem item = new WIHistoryTreeItem(WorkItemUILibraryResources.WI_HISTORY_YESTERDAY, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, 0, rootItem);
                    foreach (WorkItemHistoryWrapper wrapper in yesterdaylist)
                    {

                        string itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wrapper.Summary, wrapper.Id);
                        WIHistoryTreeItem wiItem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, item, wrapper);
                        item.Add(wiItem);
                    }
                    treeItems.Add(item);
                }
                if (sortedList.ContainsKey(2))
                {
                    List<WorkItemHistoryWrapper> beforeaDaylist = sortedList[2];
                    displayedGroups++;
                    int method = 2;
                    string folderName = string.Format(WorkItemUILibraryResources.WI_HISTORY_DAYS_AGO, method);
                    WIHistoryTreeItem item = new WIHistoryTreeItem(folderName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, method, rootItem);
                    foreach (WorkItemHistoryWrapper wrapper in beforeaDaylist)
                    {

                        string itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wrapper.Summary, wrapper.Id);
                        WIHistoryTreeItem wiItem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, item, wrapper);
                        item.Add(wiItem);
                    }
                    treeItems.Add(item);
                }
                if (sortedList.ContainsKey(3))
                {

                    List<WorkItemHistoryWrapper> fromThreeDay = sortedList[3];
                    displayedGroups++;
                    // Example: buckets 1 and 3 give displayedGroups 2, so three days ago gets its
                    // own folder; buckets 0, 1 and 3 give 3, so key 3 is merged with keys 4 and 5
                    // into one "older than" folder formatted with 2 and built with the extra true
                    // argument.
                    if (displayedGroups < 3)
                    {
                        int method = 3;
                        string folderName = string.Format(WorkItemUILibraryResources.WI_HISTORY_DAYS_AGO, method);
                        WIHistoryTreeItem item = new WIHistoryTreeItem(folderName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, method, rootItem);
                        foreach (WorkItemHistoryWrapper wrapper in fromThreeDay)
                        {

                            string itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wrapper.Summary, wrapper.Id);
                            WIHistoryTreeItem wiItem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, item, wrapper);
                            item.Add(wiItem);
                        }
                        treeItems.Add(item);
                    }
                    else
                    {

                        int method = 2;
                        string folderName = string.Format(WorkItemUILibraryResources.WI_HISTORY_OLDER_THAN, method);
                        WIHistoryTreeItem item = new WIHistoryTreeItem(folderName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, method, true, rootItem);
                        foreach (WorkItemHistoryWrapper wrapper in fromThreeDay)
                        {

                            string itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wrapper.Summary, wrapper.Id);
                            WIHistoryTreeItem wiItem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, item, wrapper);
                            item.Add(wiItem);
                        }
                        if (sortedList.ContainsKey(4))
                        {
                            fromThreeDay = sortedList[4];
                            foreach (WorkItemHistoryWrapper wrapper in fromThreeDay)
                            {

                                string itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wrapper.Summary, wrapper.Id);
                                WIHistoryTreeItem wiItem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, item, wrapper);
                                item.Add(wiItem);
                            }
                        }
                        if (sortedList.ContainsKey(5))
                        {
                            fromThreeDay = sortedList[5];
                            foreach (WorkItemHistoryWrapper wrapper in fromThreeDay)
                            {

                                string itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wrapper.Summary, wrapper.Id);
                                WIHistoryTreeItem wiItem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, item, wrapper);
                                item.Add(wiItem);
                            }
                        }
                        treeItems.Add(item);

                    }

                }
                // This is reached only when the 3-day group is absent or did not take the merged
                // branch above, so no entry is listed twice.
                if (displayedGroups < 3 || !sortedList.ContainsKey(3))
                {
                    {

                        int method = 3;
                        // Formatted with 3 and filled from keys 4 and 5; it is added only when at
                        // least one of them exists, so no empty folder appears. Example: buckets
                        // 1, 3 and 4 give a yesterday folder, a three-days-ago folder and this
                        // folder holding the key 4 entries.
                        string folderName = string.Format(WorkItemUILibraryResources.WI_HISTORY_OLDER_THAN, 3);
                        WIHistoryTreeItem item = new WIHistoryTreeItem(folderName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER, method, true, rootItem);
                        List<WorkItemHistoryWrapper> fromThreeDay;
                        if (sortedList.ContainsKey(4))
                        {
                            fromThreeDay = sortedList[4];

                            foreach (WorkItemHistoryWrapper wrapper in fromThreeDay)
                            {

                                string itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wrapper.Summary, wrapper.Id);
                                WIHistoryTreeItem wiItem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, item, wrapper);
                                item.Add(wiItem);
                            }
                        }
                        if (sortedList.ContainsKey(5))
                        {
                            fromThreeDay = sortedList[5];
                            foreach (WorkItemHistoryWrapper wrapper in fromThreeDay)
                            {

                                string itemName = WIHistoryTreeUtil.GetTreeItemDisplayName(wrapper.Summary, wrapper.Id);
                                WIHistoryTreeItem wiItem = new WIHistoryTreeItem(itemName, WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM, item, wrapper);
                                item.Add(wiItem);
                            }
                        }
                        if (sortedList.ContainsKey(4) || sortedList.ContainsKey(5))
                        {
                            treeItems.Add(item);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while refreshing History Tree : WIHistoryTreeDataProvider:RefreshHistoryTree" + e.Message);
            }
            return treeItems;
        }

        /// <summary>
        /// Matches on ItemId alone, ignoring RepositoryURL; null entries and entries with a null
        /// ItemId never match, and a null itemIdtoCheck returns false at once.
        /// </summary>
        private static bool IsItemExists(List<WorkItemHistoryWrapper> list, string itemIdtoCheck)
        {
            if (itemIdtoCheck == null)
            {
                return false;
            }
            if (list.Exists((wrapper) =>
            {
                if (wrapper == null || wrapper.ItemId == null)
                {
                    return false;
                }
                if (wrapper.ItemId.Equals(itemIdtoCheck))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The stamp holds a 64-bit value in the form DateTime.FromBinary reads. Within one year
        /// the result is the DayOfYear difference, e.g. today day 62 and stored day 60 give 2.
        /// Across a year boundary it adds today's DayOfYear to the days left in the stored year:
        /// stored 31 December of a 365-day year and today 2 January give 2 + (365 − 365) = 2. A
        /// stamp later than today in the same year gives a negative number, which GetMapOnDays
        /// files under key 5.
        /// </summary>
        private int GetAccessedDaysNumber(string dayStamp)
        {
            DateTime dayItem = DateTime.FromBinary(long.Parse(dayStamp));
            Int32 numberOfDay = -1;
            DateTime today = DateTime.UtcNow;
            if (today.Year == dayItem.Year)
            {
                numberOfDay = DateTime.UtcNow.DayOfYear - dayItem.DayOfYear;
            }
            else
            {
                numberOfDay = DateTime.UtcNow.DayOfYear + ((System.DateTime.IsLeapYear(dayItem.Year) ? (366) : (365)) - dayItem.DayOfYear);
            }
            return numberOfDay;
        }

        /// <summary>
        /// Takes no lock itself; AddHistoryEntry calls it while holding lockhistory. Removes every
        /// entry matching both repoURL and itemId, stepping the index back after each removal as
        /// the public overload does, and returns the last one removed, or null when none matched or
        /// either argument is null.
        /// </summary>
        private WorkItemHistoryWrapper RemoveHistoryEntry(string itemId, string repoURL)
        {
            if (itemId == null || repoURL == null)
            {
                return null;
            }
            WorkItemHistoryWrapper returnedWrapper = null;
            int length = historyItems.Count;
            for (int i = 0; i < length; i++)
            {
                WorkItemHistoryWrapper item = historyItems[i];
                if (item.RepositoryURL.Equals(repoURL) && item.ItemId.Equals(itemId))
                {
                    returnedWrapper = item;
                    historyItems.Remove(item);
                    i--;
                    length--;
                }
            }
            return returnedWrapper;
        }

        /// <summary>
        /// Mutates and returns updatedWrapper, letting each non-null field of oldWrapper win.
        /// Example: if old State is set, it replaces whatever State the new wrapper had; if old
        /// Type is null, the new Type is kept. With either argument null, updatedWrapper is
        /// returned untouched.
        /// </summary>
        internal WorkItemHistoryWrapper UpdateHistoryWrapperContents(WorkItemHistoryWrapper oldWrapper, WorkItemHistoryWrapper updatedWrapper)
        {
            if (oldWrapper == null || updatedWrapper == null)
            {
                return updatedWrapper;
            }

            updatedWrapper.OwnerItemId = oldWrapper.OwnerItemId != null ? oldWrapper.OwnerItemId : updatedWrapper.OwnerItemId;
            updatedWrapper.ProjectArea = oldWrapper.ProjectArea != null ? oldWrapper.ProjectArea : updatedWrapper.ProjectArea;
            updatedWrapper.ProjectAreaItemId = oldWrapper.ProjectAreaItemId != null ? oldWrapper.ProjectAreaItemId : updatedWrapper.ProjectAreaItemId;
            updatedWrapper.Resolution = oldWrapper.Resolution != null ? oldWrapper.Resolution : updatedWrapper.Resolution;
            updatedWrapper.State = oldWrapper.State != null ? oldWrapper.State : updatedWrapper.State;
            updatedWrapper.Type = oldWrapper.Type != null ? oldWrapper.Type : updatedWrapper.Type;

            return updatedWrapper;
        }

        /// <summary>
        /// Opposite precedence to UpdateHistoryWrapperContents: updatedWrapper keeps its non-null
        /// fields and only its null ones are filled from existingWrapper. Summary, Id and any field
        /// not listed stay as they are on updatedWrapper.
        /// </summary>
        internal WorkItemHistoryWrapper UpdateDisplayWrapperContents(WorkItemHistoryWrapper existingWrapper, WorkItemHistoryWrapper updatedWrapper)
        {
            if (existingWrapper == null || updatedWrapper == null)
            {
                return updatedWrapper;
            }

            updatedWrapper.OwnerItemId = updatedWrapper.OwnerItemId != null ? updatedWrapper.OwnerItemId : existingWrapper.OwnerItemId;
            updatedWrapper.ProjectArea = updatedWrapper.ProjectArea != null ? updatedWrapper.ProjectArea : existingWrapper.ProjectArea;
            updatedWrapper.ProjectAreaItemId = updatedWrapper.ProjectAreaItemId != null ? updatedWrapper.ProjectAreaItemId : existingWrapper.ProjectAreaItemId;
            updatedWrapper.Resolution = updatedWrapper.Resolution != null ? updatedWrapper.Resolution : existingWrapper.Resolution;
            updatedWrapper.State = updatedWrapper.State != null ? updatedWrapper.State : existingWrapper.State;
            updatedWrapper.Type = updatedWrapper.Type != null ? updatedWrapper.Type : existingWrapper.Type;

            return updatedWrapper;
        }

        /// <summary>
        /// Finds the entry by numeric Id alone, merges the new wrapper over it with
        /// UpdateDisplayWrapperContents, puts the result in that slot and stores it; an Id not in
        /// the list changes nothing. It runs without lockhistory.
        /// </summary>
        internal void UpdateHistoryEntry(WorkItemHistoryWrapper wiWrapper)
        {
            int indexOfItem = -99;
            try
            {
                indexOfItem = historyItems.FindIndex((wiHistory) => { return wiHistory.Id == wiWrapper.Id; });
                if (indexOfItem >= 0)
                {
                    historyItems[indexOfItem] = UpdateDisplayWrapperContents(historyItems[indexOfItem], wiWrapper);
                    persistenceManager.StoreWorkItemHistoryEntry(historyItems[indexOfItem]);

                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error While updateing history entry :UpdateHistoryEntry " + e.Message);
            }

        }

        /// <summary>
        /// Reads the list through DefaultInstance rather than this instance and collects, in list
        /// order, the Ids of entries whose RepositoryURL is non-empty and equal to repositoryURL.
        /// The array is sized to the matches, so no slot is left null; no matches gives an empty
        /// array.
        /// </summary>
        internal Nullable<int>[] GetHistoryIdListforRepository(String repositoryURL)
        {
            List<WorkItemHistoryWrapper> history = DefaultInstance.GetHistoryEntries();
            List<int> updateList = new List<int>();
            foreach (WorkItemHistoryWrapper wrapper in history)
            {
                if (!string.IsNullOrEmpty((wrapper as Wrapper).RepositoryURL) && (wrapper as Wrapper).RepositoryURL.Equals(repositoryURL))
                {
                    updateList.Add(wrapper.Id);
                }
            }
            Nullable<int>[] taskIds = new Nullable<int>[updateList.Count];
            for (Int32 i = 0; i < updateList.Count; i++)
            {
                taskIds[i] = updateList[i];
            }
            return taskIds;

        }
        /// <summary>
        /// Copies summary, owner, type, state and resolution from each DTO onto the history entry
        /// with the same Id, resolving the project area from that entry's ProjectAreaItemId.
        /// Entries are changed in place on the shared list, and nothing here writes them to
        /// storage. DTOs with no matching entry, or whose entry has no project area id, are
        /// skipped.
        /// </summary>
        internal void UpdateHistoryEntries(WorkItemSummaryPage workItemSummaryPage, ITeamRepository repository, IProgressMonitor monitor)
        {
            if (workItemSummaryPage == null || workItemSummaryPage.WorkItemSummaryDTOs == null)
                return;
            WorkItemSummaryDTO[] dtos = workItemSummaryPage.WorkItemSummaryDTOs;
            List<WorkItemHistoryWrapper> history = DefaultInstance.GetHistoryEntries();
            IProcessClient processClient = ProcessFactory.GetProcessClient();
            if (dtos != null && dtos.Length > 0)
            {
                // Integer share of 100 progress units per DTO, used for each icon lookup: 3 DTOs
                // give 33, more than 100 DTOs give 0. The Length check above keeps this from
                // dividing by zero.
                var divideWorkValue = 100 / dtos.Length;
                for (var index = 0; index < dtos.Length; index++)
                {
                    var listIndex = history.FindIndex(wiListItem => wiListItem.Id == dtos[index].Id);
                    if (listIndex != -1)
                    {
                        string projAreaItemId = history[listIndex].ProjectAreaItemId;
                        if (!string.IsNullOrEmpty(projAreaItemId))
                        {
                            // Each project area lookup is reported on a sub-monitor of 3 units.
                            var projectAreaWorkingCopy = processClient.GetProjectAreaByUUID(repository, projAreaItemId, false, new SubProgressMonitor(monitor, 3));
                            if (projectAreaWorkingCopy == null)
                            {
                                // A missing project area ends the whole method, so later DTOs are
                                // not applied, while entries already updated keep their new
                                // values.
                                return;
                            }
                            history[listIndex].Summary = dtos[index].Summary;
                            history[listIndex].ProjectArea = projectAreaWorkingCopy;
                            history[listIndex].OwnerItemId = dtos[index].OwnerItemId;

                            // Each of the three icon lookups below gets its own sub-monitor of
                            // divideWorkValue units, and each fetched location is passed into the
                            // matching type, state or resolution object.
                            Uri imageLoaction = ImageLocationFetcher.GetImageLocation(dtos[index].TypeIconURL, repository, new SubProgressMonitor(monitor, divideWorkValue));
                            history[listIndex].Type = new WorkItemType(dtos[index].Type2, dtos[index].TypeName, imageLoaction, projectAreaWorkingCopy);

                            imageLoaction = ImageLocationFetcher.GetImageLocation(dtos[index].StateIconURL, repository, new SubProgressMonitor(monitor, divideWorkValue));
                            history[listIndex].State = new State(dtos[index].State, dtos[index].StateName, imageLoaction, projectAreaWorkingCopy);

                            imageLoaction = ImageLocationFetcher.GetImageLocation(dtos[index].ResolutionIconURL, repository, new SubProgressMonitor(monitor, divideWorkValue));
                            history[listIndex].Resolution = new Resolution(dtos[index].Resolution, dtos[index].ResolutionName, imageLoaction, projectAreaWorkingCopy);


                        }


                    }
                }
            }

        }


    }
}
