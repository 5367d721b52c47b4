/*
 * Lets a user pick work items from a WPF list that merges a remote text search with a remembered
 * selection history. Search cancels any running search, builds SearchParameters and schedules
 * WorkerRun on an OperationRunner. WorkerRun queries the project area through the query client.
 * WorkerCompleted passes the outcome to GetMergedResults, whose collection becomes the list's
 * DataContext, and then raises SearchCompleted. The history is one static SelectionHistory shared
 * by every instance; it is filled by AddToHistory and by pulling the history manager's entries for
 * the current repository. A separator row splits history matches from other hits, and the getters
 * for items and counts leave it out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Web;
using System.Collections.ObjectModel;
using System.Diagnostics;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.workflow;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.workitemhistory.data;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.dialogs.workitemselection
{
	public partial class WorkItemSelector : UserControl
	{
        /// <summary>
        /// START_INDEX and MAX_RESULTS are passed to the query as first-result index and page size,
        /// so one search brings back at most 100 items, while MAX_HISTORY_ENTRIES caps how many
        /// entries the selection history keeps.
        /// </summary>
        public const int START_INDEX = 0;
        public const int MAX_RESULTS = 100;
        public const int MAX_HISTORY_ENTRIES = 20;

        /// <summary>
        /// Sentinel row put between history matches and other search hits; GetWorkItems,
        /// GetItemCount and GetSelectedItemsCount leave it out so callers never treat it as a work
        /// item.
        /// </summary>
        public static readonly WorkItemSummary RepositoryMatchSeparator = new WorkItemSummary() { ItemId = "__SEPARATOR_IN_RESULT__" };

		private ITeamRepository repository;
		private ProjectAreaWorkingCopy projectArea;
        /// <summary>
        /// Replaced on every Search call and kept so CancelSearch can stop the search still
        /// running.
        /// </summary>
        private OperationRunner<SearchParameters, List<WorkItemSummary>> searchRunner;

        public event EventHandler SearchCompleted;
        public event EventHandler SearchResultSelectionChanged;

        /// <summary>
        /// Static, so every selector in the process reads and writes the same history.
        /// </summary>
        private static readonly SelectionHistory selectionHistory = new SelectionHistory(MAX_HISTORY_ENTRIES);

		//Constructor
		public WorkItemSelector(ProjectAreaWorkingCopy projectArea, bool multiSelection)
		{
			InitializeComponent();

			this.projectArea = projectArea;
            // A null project area leaves repository null, which makes WorkerRun return no results
            // and makes GetMergedResults skip the history lookup.
            this.repository = (projectArea != null) ? projectArea.Parent : null;

			listBox.SelectionMode = multiSelection ? SelectionMode.Extended : SelectionMode.Single;

			// Default parameters mean empty text, current user only and no resolved items, so the
			// list opens with filtered history instead of search results.
			listBox.DataContext = GetMergedResults(new SearchParameters(), null);
		}

		//Address the KeyUp problem
		private void listBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key.Equals(System.Windows.Forms.Keys.Up))
			{
				int currentIndex = listBox.SelectedIndex;
				if (listBox.HasItems && currentIndex != 0)
				{
					listBox.SelectedIndex = currentIndex - 1;
				}
			}
			else if (e.Key.Equals(System.Windows.Forms.Keys.Down))
			{
				int currentIndex = listBox.SelectedIndex;
				if (listBox.HasItems && currentIndex != listBox.Items.Count)
				{
					listBox.SelectedIndex = currentIndex + 1;
				}
			}
		}

        public void SetDataContext(List<WorkItemSummary> workItems)
        {
            // Sets the list contents directly, bypassing the history merge and the separator.
            listBox.DataContext = workItems;
        }

		public void SetFocus()
		{
			this.listBox.Focus();
			// The first row is selected only when nothing is selected yet, so an existing
			// selection survives a focus change.
			if (listBox.HasItems && listBox.SelectedItems.Count == 0)
			{
				listBox.SelectedIndex = 0;
			}
		}

		public void SetProjectArea(ProjectAreaWorkingCopy selectedProjectArea)
		{
			projectArea = selectedProjectArea;
            // The list keeps its current rows; the new project area and repository take effect
            // from the next search or merge.
            repository = selectedProjectArea.Parent;
		}

        public List<WorkItemSummary> GetWorkItems()
        {
            List<WorkItemSummary> workItems = new List<WorkItemSummary>();

            if (listBox.HasItems && listBox.SelectedItems != null && listBox.SelectedItems.Count > 0)
            {
                foreach (WorkItemSummary summary in listBox.SelectedItems)
                {
                    // The separator can be selected together with real rows, so it is dropped
                    // here.
                    if (!summary.Equals(RepositoryMatchSeparator))
                    {
                        workItems.Add(summary);
                    }
                }
            }

            return workItems;
        }

        public int GetItemCount()
        {
            if (listBox.HasItems)
            {
                //RepositoryMatchSeparator isn't a real item
                if (listBox.Items.Contains(RepositoryMatchSeparator))
                {
                    // E.g. 2 history matches, the separator and 3 search hits make 6 rows and a
                    // count of 5.
                    return (listBox.Items.Count) - 1;
                }

                //Else if it doesn't (e.g. only 1 result)
                return listBox.Items.Count;
            }

            return 0;
        }

        public int GetSelectedItemsCount()
        {
            if (listBox.HasItems)
            {
                //RepositoryMatchSeparator isn't a real item
                if (listBox.SelectedItems.Contains(RepositoryMatchSeparator))
                {
                    // Same correction for the selection: 3 selected rows that include the
                    // separator count as 2.
                    return (listBox.SelectedItems.Count) - 1;
                }

                //Else if it doesn't (e.g. only 1 result)
                return listBox.SelectedItems.Count;
            }

            return 0;
        }

        public static void AddToHistory(WorkItemSummary workItem)
        {
            // Only items with a project area reach the shared history manager, because the wrapper
            // takes its repository from the project area's parent and its item ID from the project
            // area's DTO.
            if (workItem != null && WIHistoryManager.DefaultInstance != null && workItem.ProjectArea != null)
            {
                var wrapper = new WorkItemHistoryWrapper(workItem.ItemId, workItem.Summary, workItem.Id, workItem.ProjectArea.Parent);
                wrapper.ProjectArea = workItem.ProjectArea;
                wrapper.ProjectAreaItemId = workItem.ProjectArea.DTO.ItemId;
                wrapper.State = workItem.State;
                WIHistoryManager.DefaultInstance.AddHistoryEntry(wrapper);
            }

            // The local selection history gets the item even when no manager entry was made.
            selectionHistory.Add(workItem);
        }

        public static void AddToHistory(List<WorkItemSummary> workItems)
        {
            foreach (WorkItemSummary workItem in workItems)
            {
                AddToHistory(workItem);
            }
            // Each item was already added one at a time, each with its own sort and prune; this
            // call adds the whole list again, refreshing all their access times and sorting and
            // pruning once more.
            selectionHistory.Add(workItems);
        }

        public void Search(string text)
        {
            // Defaults to the current user's items and leaves resolved items out.
            Search(text, true, false);
        }

        public void Search(string text, bool currentUserOnly, bool includeResolved)
        {
            // Any earlier search is cancelled first, so only the latest search is left running.
            CancelSearch();

            var searchParameters = new SearchParameters(text, currentUserOnly, includeResolved);

            // The status viewer is tied to this control's Dispatcher and serves as the runner's
            // progress display.
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher, WorkItemUILibraryResources.WorkItemSelectionDialog_SEARCH_WORK_ITEMS);
            this.searchRunner = new OperationRunner<SearchParameters, List<WorkItemSummary>>(progressViewer);

            // The runner calls WorkerRun with these parameters and hands its result, cancel flag
            // or error to WorkerCompleted.
            this.searchRunner.Schedule(500, WorkerRun, searchParameters, WorkerCompleted);
        }

        public void Search(string text, bool currentUserOnly, bool includeResolved, UIItemDTO selectedType)
        {
            CancelSearch();

            // A null type becomes "Any", which WorkerRun and GetMergedResults treat as no type
            // filter.
            string selectedTypeID = (selectedType != null ? selectedType.Id : "Any");
            var searchParameters = new SearchParameters(text, currentUserOnly, includeResolved, selectedTypeID);

            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher, WorkItemUILibraryResources.WorkItemSelectionDialog_SEARCH_WORK_ITEMS);
            this.searchRunner = new OperationRunner<SearchParameters, List<WorkItemSummary>>(progressViewer);

            this.searchRunner.Schedule(500, WorkerRun, searchParameters, WorkerCompleted);
        }

        public void CancelSearch()
        {
            if (searchRunner != null)
            {
                try
                {
                    // A failure while cancelling is only traced, so the new search still starts.
                    searchRunner.Cancel();
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Cancelling search operation");
                    RTCTrace.Msg(TraceLevel.Warning, e.Message);
                }
            }
        }

        /// <summary>
        /// Keeps chosen work items newest first with one entry per ItemId, trimmed to
        /// maxEntriesToDisplay after each public Add.
        /// </summary>
        private class SelectionHistory
        {
            private class EntryComparer : IComparer<Entry>
            {
                public int Compare(Entry x, Entry y)
                {
                    // Null entries sort ahead of any non-null entry.
                    if (x == null && y == null)
                    {
                        return 0;
                    }
                    if (x == null)
                    {
                        return -1;
                    }
                    if (y == null)
                    {
                        return 1;
                    }

                    // Descending order puts the most recent entries first, so Prune removes from
                    // the tail, which holds the oldest ones.
                    return y.TimeLastAccessed.CompareTo(x.TimeLastAccessed);
                }
            }

            /// <summary>
            /// Pairs a work item with its last access time; two entries are equal when their work
            /// items share an ItemId, which is what Contains and IndexOf in Add rely on.
            /// </summary>
            private class Entry
            {
                public Entry(WorkItemSummary workItem) : this(workItem, DateTime.Now)
                {}

                public Entry(WorkItemSummary workItem, DateTime timeLastAccessed)
                {
                    this.WorkItem = workItem;
                    this.TimeLastAccessed = timeLastAccessed;
                }

                public WorkItemSummary WorkItem { get; set; }

                public DateTime TimeLastAccessed { get; set; }

                public override bool Equals(object obj)
                {
                    if (ReferenceEquals(null, obj))
                    {
                        return false;
                    }
                    if (ReferenceEquals(this, obj))
                    {
                        return true;
                    }

                    if (obj is Entry)
                    {
                        Entry other = obj as Entry;
                        // Only ItemId is compared, so a fresh Entry for an item already held
                        // matches the stored one even when its other fields differ.
                        return WorkItem.ItemId.Equals(other.WorkItem.ItemId);
                    }

                    return false;
                }

                public override int GetHashCode()
                {
                    return base.GetHashCode();
                }
            }

            private readonly int maxEntriesToDisplay;
            private readonly List<Entry> history;

            public SelectionHistory(int maxEntriesToDisplay)
            {
                this.maxEntriesToDisplay = maxEntriesToDisplay;
                history = new List<Entry>();
            }

            /// <summary>
            /// A new item is appended unsorted; a known one is refreshed only when the addition is
            /// newer, and only non-empty fields are copied so a sparse summary does not blank data
            /// already held. Sorting and pruning are left to the callers.
            /// </summary>
            private void Add(Entry addition)
            {
                if (history.Contains(addition))
                {
                    int index = history.IndexOf(addition);
                    var toUpdate = history[index];
                    if (toUpdate.TimeLastAccessed.CompareTo(addition.TimeLastAccessed) < 0)
                    {
                        toUpdate.TimeLastAccessed = addition.TimeLastAccessed;
                        if (addition.WorkItem.ProjectArea != null)
                        {
                            // The stored WorkItemSummary object itself is changed, so every list
                            // holding that object sees the new values.
                            toUpdate.WorkItem.ProjectArea = addition.WorkItem.ProjectArea;
                        }
                        if (!String.IsNullOrEmpty(addition.WorkItem.OwnerItemId))
                        {
                            toUpdate.WorkItem.OwnerItemId = addition.WorkItem.OwnerItemId;
                        }
                        if (addition.WorkItem.Resolution != null)
                        {
                            toUpdate.WorkItem.Resolution = addition.WorkItem.Resolution;
                        }
                        if (addition.WorkItem.Type != null)
                        {
                            toUpdate.WorkItem.Type = addition.WorkItem.Type;
                        }
                        if (!String.IsNullOrEmpty(addition.WorkItem.Summary))
                        {
                            toUpdate.WorkItem.Summary = addition.WorkItem.Summary;
                        }
                        if (addition.WorkItem.State != null)
                        {
                            toUpdate.WorkItem.State = addition.WorkItem.State;
                        }
                    }
                }
                else
                {
                    history.Add(addition);
                }
                return;
            }

            private void Sort()
            {
                EntryComparer comparer = new EntryComparer();
                history.Sort(comparer);
            }

            private void Prune()
            {
                // E.g. with a limit of 20 and 23 entries, RemoveRange(20, 3) drops the last three,
                // which after Sort are the oldest.
                if (history.Count > maxEntriesToDisplay)
                {
                    int numberToPrune = history.Count - maxEntriesToDisplay;
                    history.RemoveRange(maxEntriesToDisplay, numberToPrune);
                }
            }

            /// <summary>
            /// Merges the manager's entries for one repository into history; each new Entry is
            /// stamped with the current time, so an entry already held counts as newer and has its
            /// time and fields refreshed.
            /// </summary>
            private void GetWorkItemHistoryEntries(string repositoryUrl)
            {
                List<WorkItemHistoryWrapper> historyEntries = WIHistoryManager.DefaultInstance.GetHistoryEntries(repositoryUrl, /*isSortedByRepository*/false);
                int count = 0;
                foreach (WorkItemHistoryWrapper wrapper in historyEntries)
                {
                    WorkItemSummary summary = new WorkItemSummary();
                    summary.ItemId = wrapper.ItemId;
                    summary.Id = wrapper.Id;
                    summary.OwnerItemId = wrapper.OwnerItemId;
                    summary.ProjectArea = wrapper.ProjectArea;
                    summary.Resolution = wrapper.Resolution;
                    summary.State = wrapper.State;
                    if (!String.IsNullOrEmpty(wrapper.Summary))
                    {
                        // Converted from HTML and then entity-decoded, the same way WorkerRun
                        // treats search summaries, so both sources show summaries alike.
                        summary.Summary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(wrapper.Summary));
                    }
                    summary.Type = wrapper.Type;
                    summary.OwnerItemId = wrapper.OwnerItemId;

                    // Only the first maxEntriesToDisplay wrappers, in the order the manager
                    // returns them, are merged; the rest are passed over.
                    if (count < maxEntriesToDisplay)
                    {
                        Add(new Entry(summary));
                        ++count;
                    }
                }
            }

            public void Add(WorkItemSummary workItem)
            {
                Add(new Entry(workItem));
                // Sort must run before Prune so that the entries cut from the tail are the oldest.
                Sort();
                Prune();
            }

            public void Add(List<WorkItemSummary> workItems)
            {
                foreach (WorkItemSummary workItem in workItems)
                {
                    Add(new Entry(workItem));
                }
                Sort();
                Prune();
            }

            /// <summary>
            /// Swaps in the fresh summary for the entry with the same ItemId and records it again
            /// through AddToHistory, which re-sorts and may prune this very list, so the loop stops
            /// right after the first match.
            /// </summary>
            public void UpdateWorkItem(WorkItemSummary workItem)
            {
                foreach (Entry anEntry in history)
                {
                    if (anEntry.WorkItem.ItemId.Equals(workItem.ItemId))
                    {
                        anEntry.WorkItem = workItem;
                        AddToHistory(workItem);
                        break;
                    }
                }
            }

            public List<WorkItemSummary> GetWorkItems(string repositoryURL)
            {
                List<WorkItemSummary> result = new List<WorkItemSummary>();

                // A null or empty URL returns null, not an empty list.
                if (string.IsNullOrEmpty(repositoryURL))
                {
                    return null;
                }

                // The returned list holds every entry in history, whatever its repository; the URL
                // only picks which manager entries are merged in first.
                GetWorkItemHistoryEntries(repositoryURL);
                foreach (Entry anEntry in history)
                {
                    result.Add(anEntry.WorkItem);
                }

                return result;
            }
        }

        /// <summary>
        /// One search's inputs; WorkItemType stays null unless the four-argument constructor is
        /// used, and null counts as "Any" in both WorkerRun and GetMergedResults.
        /// </summary>
        private class SearchParameters
        {
            public string Text { get; set; }

            public Boolean CurrentUserOnly { get; set; }

            public Boolean IncludeResolved { get; set; }

            public string WorkItemType { get; set; }

            /// <summary>
            /// Chains to empty text, current user only and no resolved items.
            /// </summary>
            public SearchParameters() : this(String.Empty)
            { }

            public SearchParameters(string text) : this(text, true, false)
            { }

            public SearchParameters(string text, bool currentUserOnly, bool includeResolved)
            {
                this.Text = text;
                this.CurrentUserOnly = currentUserOnly;
                this.IncludeResolved = includeResolved;
            }

            public SearchParameters(string text, bool currentUserOnly, bool includeResolved, string workitemType)
            {
                this.Text = text;
                this.CurrentUserOnly = currentUserOnly;
                this.IncludeResolved = includeResolved;
                this.WorkItemType = workitemType;
            }
        }

        /// <summary>
        /// Builds display summaries from one page of query results and keeps only the selected type
        /// when one is set.
        /// </summary>
        private List<WorkItemSummary> WorkerRun(SearchParameters searchParameters, IProgressMonitor monitor)
        {
            // Empty text skips the query; GetMergedResults then lists history instead.
            if (String.IsNullOrEmpty(searchParameters.Text))
            {
                return new List<WorkItemSummary>();
            }

            // A missing type reads as "Any", which keeps every returned item.
            var workItemType = String.IsNullOrEmpty(searchParameters.WorkItemType) ? "Any" : searchParameters.WorkItemType;
            bool isNoTypeSelected = true;
            if (!workItemType.Equals("Any"))
            {
                isNoTypeSelected = false;
            }

            // Of the 1000 units of work, 500 are reported when the query returns and each icon
            // fetch takes a sub-monitor from the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItemSelectionDialog_SEARCH_WORK_ITEMS, 1000);
            try
            {
                // Without a repository whose login succeeded, or without a project area, the
                // search returns an empty list instead of querying.
                if (this.repository == null || this.repository.State != TeamRepositoryState.CONNECTION_AUTH_SUCCESS || projectArea == null)
                {
                    return new List<WorkItemSummary>();
                }

                IQueryClient client = QueryClient.DefaultInstance;

                WorkItemSummaryPage SearchResult = client.GetResults(START_INDEX, MAX_RESULTS, searchParameters.Text,
                    projectArea, searchParameters.CurrentUserOnly, searchParameters.IncludeResolved, monitor);

                monitor.Worked(500);
                ProgressMonitorUtil.CheckCancel(monitor);

                var workItems = SearchResult.WorkItemSummaryDTOs;

                var results = new List<WorkItemSummary>();

                if (workItems != null && workItems.Length > 0)
                {
                    // Integer division gives each icon fetch its share of work, e.g. 100 / 8 hits
                    // = 12 units each.
                    int itemCount = MAX_RESULTS / workItems.Length;

                    for (int i = 0; i < workItems.Length; i++)
                    {
                        var summary = new WorkItemSummary();
                        summary.ItemId = workItems[i].WorkItemItemId;
                        summary.ProjectArea = projectArea;
                        summary.Id = workItems[i].Id;
                        summary.Summary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(workItems[i].Summary));
                        summary.OwnerItemId = workItems[i].OwnerItemId;

                        //Get and set work item type
                        var typeIconLocation = ImageLocationFetcher.GetImageLocation(workItems[i].TypeIconURL, repository,
                            new SubProgressMonitor(monitor, itemCount));

                        // Type2 is the value the type filter below compares with the selected
                        // type's ID; the type icon above is fetched even for items that filter
                        // then skips.
                        summary.Type = new WorkItemType(workItems[i].Type2, workItems[i].TypeName, typeIconLocation, projectArea);
                        ProgressMonitorUtil.CheckCancel(monitor);

                        //If a type is set and the workItem does not correspond to it, skip it
                        if (!isNoTypeSelected && !workItemType.Equals(workItems[i].Type2))
                        {
                            // Skipped items never get a state or resolution and are not added.
                            ProgressMonitorUtil.CheckCancel(monitor);
                            continue;
                        }

                        //Else if the given type is acceptable or no type was specified, add it to the workItemSummaries
                        var stateIconLocation = ImageLocationFetcher.GetImageLocation(workItems[i].StateIconURL, repository,
                            new SubProgressMonitor(monitor, itemCount));

                        summary.State = new State(workItems[i].State, workItems[i].StateName, stateIconLocation, projectArea);
                        ProgressMonitorUtil.CheckCancel(monitor);

                        var resolutionIconLocation = ImageLocationFetcher.GetImageLocation(workItems[i].ResolutionIconURL, repository,
                            new SubProgressMonitor(monitor, itemCount));

                        summary.Resolution = new Resolution(workItems[i].Resolution, workItems[i].ResolutionName, resolutionIconLocation, projectArea);
                        ProgressMonitorUtil.CheckCancel(monitor);

                        results.Add(summary);
                    }
                }

                return results;
            }
            finally
            {
                // Runs on every exit, including the early empty return and any exception.
                monitor.Done();
            }
        }

        /// <summary>
        /// Cancelled and failed searches still refresh the list by passing no results, which shows
        /// filtered history when the text is empty and an empty list otherwise; SearchCompleted is
        /// raised in all three cases, but not when merging throws, since that exception is only
        /// traced.
        /// </summary>
        private void WorkerCompleted(SearchParameters searchParameters, List<WorkItemSummary> returnVal, bool isCanceled, Exception error)
        {
            try
            {
                if (isCanceled)
                {
                    listBox.DataContext = GetMergedResults(searchParameters, null);
                    RaiseSearchCompletedEvent();
                    return;
                }

                if (error != null)
                {
                    listBox.DataContext = GetMergedResults(searchParameters, null);
                    RaiseSearchCompletedEvent();
                    return;
                }

                listBox.DataContext = GetMergedResults(searchParameters, returnVal);
                RaiseSearchCompletedEvent();
            }
            catch (Exception exc)
            {
                RTCTrace.Msg(TraceLevel.Warning, "WorkItemSelector::WorkerCompleted: error " + exc);
            }
        }

        private void RaiseSearchCompletedEvent()
        {
            if (SearchCompleted != null)
            {
                SearchCompleted(this, new EventArgs());
            }
        }

        //If the search results or the textbox were empty, retrieve the workItems from the history.
        //Else retrieve the item from history only if they had matched the last search results.
        private ObservableCollection<WorkItemSummary> GetMergedResults(SearchParameters searchParameters, List<WorkItemSummary> searchResults)
        {
            // searchWorked decides whether history may be listed on its own: it is true when the
            // text is empty or the search found something.
            var searchWorked = false;
            var historyResults = new List<WorkItemSummary>();
            if (repository != null)
            {
                historyResults = selectionHistory.GetWorkItems(repository.ConnectionInfo.RepositoryURI);
            }

            if (String.IsNullOrEmpty(searchParameters.Text))
            {
                searchWorked = true;
            }

            var historyItems = new List<WorkItemSummary>();
            var rootSearchResults = new List<WorkItemSummary>();

            if (searchResults != null && searchResults.Count > 0)
            {
                searchWorked = true;
                //Test if the work item is from history or not
                foreach (WorkItemSummary aSearchResult in searchResults)
                {
                    //Add it only if it is from history
                    if (historyResults.Contains(aSearchResult))
                    {
                        // Hits already in history go first, in search order, and their stored
                        // entries are replaced by the fresh summaries.
                        selectionHistory.UpdateWorkItem(aSearchResult);
                        historyItems.Add(aSearchResult);
                    }
                    else
                    {
                        rootSearchResults.Add(aSearchResult);
                    }
                }
            }
            else if (searchWorked) //If there weren't any matches, still show the history
            {
                // Reached only with empty text and no hits; a non-empty search with no hits leaves
                // both lists empty, so nothing is shown.
                foreach (WorkItemSummary aHistoryEntry in historyResults)
                {
                    //Test whether the history item should be shown based on the given search parameters
                    bool isSafeToAdd = true;

                    // Entries without a project area are never shown; when the selector has no
                    // project area, any entry that has one passes.
                    bool projectAreasMatch = (aHistoryEntry.ProjectArea != null);
                    if (projectArea != null && aHistoryEntry.ProjectArea != null)
                    {
                        ProjectAreaComparer comparer = new ProjectAreaComparer();
                        if (!comparer.Equals(aHistoryEntry.ProjectArea, projectArea))
                        {
                            projectAreasMatch = false;
                        }
                    }
                    isSafeToAdd = projectAreasMatch;

                    //We want only the items that are active. So we filter out the following:
                    //1. Item is in closed state
                    //2. Item has a resolved state
                    if (!searchParameters.IncludeResolved)
                    {
                        // && binds tighter than ||, so an entry is dropped when its state group
                        // equals CLOSED_STATES or it carries a resolution identifier.
                        if (isSafeToAdd && (aHistoryEntry.State != null && aHistoryEntry.State.StateGroup > 0 && aHistoryEntry.State.StateGroup.Equals(WorkFlowInfo.CLOSED_STATES)
                            || aHistoryEntry.Resolution != null && aHistoryEntry.Resolution.Identifier != null))
                        {
                            isSafeToAdd = false;
                        }
                    }

                    //If this is done, then if item's type is not "unknown type" then
                    //history item will not be shown if its type does not match the selected type
                    try
                    {
                        // When a type is selected, an entry with a null Type throws here; the
                        // exception is only traced and the entry stays in.
                        if (searchParameters.WorkItemType != null
                            && !searchParameters.WorkItemType.Equals("Any")
                            && !searchParameters.WorkItemType.Equals(aHistoryEntry.Type.Identifier))
                        {
                            isSafeToAdd = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "WorkItemSelector::GetMergedResults" + exc);
                    }

                    if (isSafeToAdd && repository != null)
                    {
                        // The logged-in contributor is looked up again for every entry; ownership
                        // only matters when CurrentUserOnly is set.
                        com.ibm.team.repository.Contributor currentUser = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repository);
                        bool doOwnersMatch = currentUser.ItemId.Equals(aHistoryEntry.OwnerItemId);
                        isSafeToAdd = searchParameters.CurrentUserOnly ? doOwnersMatch : true;
                    }

                    if (isSafeToAdd)
                    {
                        historyItems.Add(aHistoryEntry);
                    }
                }
            }

            //Else if there were no matches, both lists will be empty
            var workItemSummaries = new ObservableCollection<WorkItemSummary>();
            // E.g. hits A, B and C with B in history give B, separator, A, C; history entries
            // listed on their own get no separator.
            if (historyItems.Count > 0)
            {
                foreach (WorkItemSummary aHistoryItem in historyItems)
                {
                    workItemSummaries.Add(aHistoryItem);
                }
            }

            if (rootSearchResults.Count > 0)
            {
                if (historyItems.Count > 0)
                {
                    // The separator appears only when both groups have items.
                    workItemSummaries.Add(RepositoryMatchSeparator);
                }
                foreach (WorkItemSummary aSearchItem in rootSearchResults)
                {
                    workItemSummaries.Add(aSearchItem);
                }
            }

            return workItemSummaries;
        }

        /// <summary>
        /// Forwards the list's own sender and arguments, so handlers see the list box as sender,
        /// not this control.
        /// </summary>
        private void OnListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SearchResultSelectionChanged != null)
            {
                SearchResultSelectionChanged(sender, e);
            }
        }
	}
}
