using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.filesystem.ui.searchui
{
    public partial class LocksResultsListView : SearchResultUserControl
    {
        /// <summary>
        /// Lower bound, in WPF device-independent units, that Thumb_DragDelta enforces on a
        /// column's width after each resize drag.
        /// </summary>
        const double MIN_WIDTH = 25;
        /// <summary>
        /// LoadResults fetches only when the input's Description equals this value, and the
        /// progress dialog receives it as well.
        /// </summary>
        public static string ID = "Locks";

        /// <summary>
        /// The hosting search view, which owns the cursor, header label, refresh timestamp and
        /// initial page that loading updates.
        /// </summary>
        private readonly SearchView searchView;

        /// <summary>
        /// constructor
        /// </summary>
        public LocksResultsListView(SearchView searchView)
        {
            this.InitializeComponent();
            this.searchView = searchView;

            // The handler is attached to a static mediator instance, so the mediator keeps a
            // reference to this control until Dispose detaches it.
            ScmEventMediator.DefaultInstance.ResourceUnlocked += HandleResourceUnlockEvent;

            // prevents width of locksListView column from being too small
            locksListView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
        }

        /// <summary>
        /// Removes rows from the bound collection whose lock has been released, matching each row
        /// to the event's resources by a key built from repository URL, item id, component id and
        /// stream id.
        /// </summary>
        private void HandleResourceUnlockEvent(object sender, ResourceUnlockEventArgs resourcesUnlocked)
        {
            if (locksListView.DataContext != null && resourcesUnlocked != null && resourcesUnlocked.ResourceList != null && resourcesUnlocked.ResourceList.Count > 0)
            {
                // When raised off the UI thread, the event is ignored rather than marshalled, so
                // no rows are removed for it.
                if (!CheckAccess())
                {
                    return;
                }
                // Keys concatenate the four values with no separator; a row is removed only if its
                // key string equals one of these exactly.
                List<String> resourcesUnlockedList = new List<String>(resourcesUnlocked.ResourceList.Count);
                foreach (ResourceUnlockEventArgs.ResourceData resourceData in resourcesUnlocked.ResourceList)
                {
                    resourcesUnlockedList.Add(String.Format("{0}{1}{2}{3}", resourceData.RepositoryURL, resourceData.ItemId, resourceData.ComponentId, resourceData.StreamId));
                }

                ObservableCollection<LocksViewObject> lockViewObjects = locksListView.DataContext as ObservableCollection<LocksViewObject>;
                if (lockViewObjects != null)
                {
                    // Matches are gathered first and removed afterwards, because removing from an
                    // ObservableCollection while enumerating it throws InvalidOperationException.
                    List<LocksViewObject> resourcesToRemove = new List<LocksViewObject>(resourcesUnlocked.ResourceList.Count);
                    foreach (LocksViewObject lockViewObject in lockViewObjects)
                    {
                        // Null rows can exist because WorkerCompleted adds entries with an "as"
                        // cast; they and rows without a wrapper never match.
                        if (lockViewObject == null || lockViewObject.Wrapper == null)
                        {
                            continue;
                        }
                        // The fields are in the same order as the event key above (repository,
                        // file item, component, stream), so that equal resources give equal
                        // strings.
                        String locksListKey = String.Format("{0}{1}{2}{3}", lockViewObject.Wrapper.RepositoryURL, lockViewObject.Wrapper.FileItemId, lockViewObject.Wrapper.ComponentItemId, lockViewObject.Wrapper.StreamItemId);
                        if (resourcesUnlockedList.Contains(locksListKey))
                        {
                            resourcesToRemove.Add(lockViewObject);
                        }
                    }
                    foreach (LocksViewObject resourceToRemove in resourcesToRemove)
                    {
                        lockViewObjects.Remove(resourceToRemove);
                    }
                }
            }
        }

        #region SearchResultUserControl Overrides

        public override void LoadResults(ISearchInput input)
        {
            // A fresh empty collection is bound before the description check, so an input with
            // another description leaves the list empty.
            this.locksListView.DataContext = new ObservableCollection<LocksViewObject>();

            // Only inputs whose description equals ID are fetched; the wait cursor is set only
            // then and reset in WorkerCompleted, which runs only after a fetch.
            if (input.Description.Equals(ID))
            {
                this.searchView.Cursor = Cursors.Wait;
                FetchAndLoadResults(input);
            }
        }

        /// <summary>
        /// Detaching the unlock handler first stops further events from touching locksListView
        /// after its binding is cleared.
        /// </summary>
        public override void Dispose()
        {
            ScmEventMediator.DefaultInstance.ResourceUnlocked -= HandleResourceUnlockEvent;
            this.locksListView.DataContext = null;
            base.Dispose();
        }

        #endregion


        #region Load Results

        /// <summary>
        /// Clears the old refresh timestamp and sets the header, then runs WorkerRun under a
        /// progress dialog; WorkerCompleted receives the same input when the run ends, is cancelled
        /// or fails.
        /// </summary>
        private void FetchAndLoadResults(ISearchInput input)
        {
            searchView.ClearRefreshTimeStamp();
            searchView.SetLabelContent(FilesystemUIResources.LocksHeader);

            IProgressViewer progressViewer = new ProgressMonitorDialog(searchView, ID);
            OperationRunner<ISearchInput, object> runner = new OperationRunner<ISearchInput, object>(progressViewer);

            runner.Run(WorkerRun, input, WorkerCompleted);
        }

        /// <summary>
        /// Compute fills the input's SearchEntries, which WorkerCompleted reads, so no separate
        /// result is returned.
        /// </summary>
        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            arg.Compute(monitor);
            return null;
        }

        /// <summary>
        /// Handles the three outcomes of a run: cancellation and failure return the view to its
        /// initial page, and success copies the entries into the bound collection. The cursor set
        /// in LoadResults is reset in every case.
        /// </summary>
        private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled)
                {
                    searchView.SetInitialPage();
                }
                else if (error != null)
                {
                    foundation.ui.ExceptionHandler.Handle(FilesystemUIResources.LocksHeader,
                                               FilesystemUIResources.FindLocksFailed,
                                               error);
                    searchView.SetInitialPage();
                }
                else
                {
                    // The timestamp is recorded on success even when no locks are found or when
                    // the collection is not reloaded.
                    searchView.UpdateRefreshTimeStamp(CurrentTime);

                    // If DataContext was replaced by something other than this collection type, or
                    // this runs off the UI thread, nothing is loaded.
                    ObservableCollection<LocksViewObject> viewObjects = locksListView.DataContext as ObservableCollection<LocksViewObject>;

                    // Start from clean, old results are removed
                    if ((viewObjects != null) && (locksListView.CheckAccess()))
                    {
                        viewObjects.Clear();
                        if (input.SearchEntries.Count > 0)
                        {
                            // This is a shallow copy, the values inside input.SearchEntries is the same objects as in locksListView.DataContext
                            foreach (ISearchResultObject entry in input.SearchEntries)
                            {
                                // An entry that is not a LocksViewObject becomes a null row here.
                                viewObjects.Add(entry as LocksViewObject);
                            }

                            // Set first item as Selected
                            locksListView.SetValue(ListView.SelectedIndexProperty, 0);
                        }
                        else
                        {
                            // With zero entries, the view shows the no-locks message instead of an
                            // empty list.
                            searchView.SetInitialPage(FilesystemUIResources.FindLocks_NoLocksFound);
                        }
                    }
                }
            }
            finally
            {
                // Runs even if the exception handler or the binding updates throw, so the wait
                // cursor is never left behind.
                searchView.Cursor = null;
            }
        }

        #endregion


        #region Thumb_DragDelta - prevent columns from adjusting too small

        /// <summary>
        /// Registered with handledEventsToo set to true, so it sees header-gripper drags even if
        /// the list view has already marked them handled. After a drag leaves a column at, for
        /// example, 10 units, its width is set back to 25.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = e.OriginalSource as Thumb; // (value observed to be) <System.Windows.Controls.Primitives.Thumb:System.Windows.Controls.GridViewColumnHeaderGripper>
            if (thumb != null)
            {
                GridViewColumnHeader header = thumb.TemplatedParent as GridViewColumnHeader; // (value observed to be) <System.Windows.Controls.GridViewColumnHeader>
                if (header != null)
                {
                    // ActualWidth is compared because Width may be NaN for auto-sized columns, and
                    // a comparison with NaN is always false.
                    if (header.Column.ActualWidth < MIN_WIDTH)
                    {
                        header.Column.Width = MIN_WIDTH;
                    }
                }
            }

            // The event is marked handled even when the source was not a column gripper.
            e.Handled = true;
        }

        #endregion


        #region Context Menu

        /// <summary>
        /// Builds the context menu from the current selection: contributions are looked up using
        /// the lock wrappers, then added to the menu with the selection of view objects.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement ContextMenuOwner = sender as FrameworkElement;
            if (ContextMenuOwner == null)
            {
                return;
            }
            ContextMenu menu = ContextMenuOwner.ContextMenu;
            
            Selection selectedWrapper;
            Selection LockWrapper;
            GetWrappers(out selectedWrapper, out LockWrapper);

            ContributedMenuItem[] contributions = ContextMenuHelper.GetContextMenuItemContributions(LockWrapper);
            ContextMenuHelper.ContributeItemsToContextMenu(
                selectedWrapper,
                contributions, 
                menu);
        }

        /// <summary>
        /// Both outputs stay null when nothing is selected. Otherwise, rows that lack a wrapper
        /// appear in selectedWrapper but not in LockWrapper, so the two selections can differ in
        /// length.
        /// </summary>
        private void GetWrappers(out Selection selectedWrapper, out Selection LockWrapper)
        {
            selectedWrapper = null;
            LockWrapper = null;
            if (locksListView.SelectedItems.Count > 0)
            {
                List<LockWrapper> lockWrappers = new List<LockWrapper>(locksListView.SelectedItems.Count);
                List<LocksViewObject> selectedViewObjects = new List<LocksViewObject>(locksListView.SelectedItems.Count);
                foreach (object obj in locksListView.SelectedItems)
                {
                    // Selected items that are not LocksViewObject instances are left out of both
                    // selections.
                    LocksViewObject value = obj as LocksViewObject;
                    if (value != null)
                    {
                        selectedViewObjects.Add(value);
                        if (value.Wrapper != null)
                        {
                            lockWrappers.Add(value.Wrapper);
                        }
                    }
                }

                selectedWrapper = Selection.Create(this, selectedViewObjects);
                LockWrapper = Selection.Create(this, lockWrappers);
            }
        }

        #endregion
    }
}
