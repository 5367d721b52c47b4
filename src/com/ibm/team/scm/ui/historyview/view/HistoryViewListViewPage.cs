/*
 * A WPF control that shows history entries for the history view's current input in one list and,
 * for a single selected change set, that change set's intermediate states in a second list below
 * it. LoadResults clears both lists and starts a background run in which the input computes its
 * own entries. WorkerCompleted then binds those entries, but only if the input is still the view's
 * current one. Selecting a row while the lower pane is shown starts a second background run
 * through the view's change set history provider. Each run cancels the one before it, and shared
 * events about version id preferences and baseline edits update the columns or rows in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview.merges;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rich.rest.dto;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.scm.ui.historyview.view
{
    public partial class HistoryViewListViewPage : UserControl
    {
        /// <summary>
        /// Compared with the RemoteExceptionType of a failed load to pick the "item not found"
        /// message instead of the generic error description.
        /// </summary>
        private String ITEM_NOT_FOUND = "com.ibm.team.repository.common.ItemNotFoundException";

        /// <summary>
        /// Whether or not to show change set history in addition to the file history.
        /// </summary>
        public Boolean IsChangeSetHistoryShown { get; set; }

        /// <summary>
        /// The owning view; it supplies the current input, selection, progress viewer and change
        /// set history provider, and it receives page switches and labels from this page.
        /// </summary>
        private readonly HistoryView historyView;

        public String currentUser;

        /// <summary>
        /// Holds the history load in progress so that a new load can cancel it before starting.
        /// </summary>
        private OperationRunner<IHistoryInput, Object> runner = null;
        /// <summary>
        /// Holds the change set history computation in progress; LoadChangeSetHistory cancels it
        /// before starting another, so rapid selection changes leave at most the newest running.
        /// </summary>
        private OperationRunner<string, ChangeSetHistoryResult> computeChangeSetHistoryRunner = null;

        public HistoryViewListViewPage(HistoryView historyView)
        {
            // Assigned before anything else because CheckVersionIdPreference, called below, reads
            // the current input through this field.
            this.historyView = historyView;
            InitializeComponent();
            ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());

            // Must follow InitializeComponent, because it adds or removes the version id columns,
            // which exist only once the XAML has loaded.
            CheckVersionIdPreference();

            SetCommandBindings();

            // The final true makes the handler run even after the column header has marked the
            // drag as handled, so resizing a column still reaches Thumb_DragDelta.
            historyListView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
            changeSetHistoryView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);

            // Both subscriptions are to a shared mediator, so preference changes and baseline
            // edits made elsewhere reach this page while it is alive.
            ScmEventMediator.DefaultInstance.VersionIdPreferencesChanged += new EventHandler<EventArgs>(
                OnVersionIdPreferencesChanged);

            ScmEventMediator.DefaultInstance.BaselineUpdated += new EventHandler<BaselineUpdateArgs>(
                OnBaselineUpdated);

            // The manager is created and not kept; it turns dragged history rows into the objects
            // returned by GetDragObject.
            new DragableListViewManager(historyListView, GetDragObject);
        }

        /// <summary>
        /// Maps a dragged row to a baseline or change set drag object built from the row's wrapper;
        /// any other row or wrapper type yields null.
        /// </summary>
        public Object GetDragObject(Object selectedItem)
        {
            if (selectedItem is HistoryViewItem)
            {
                Wrapper wrapper = (selectedItem as HistoryViewItem).Wrapper;
                if (wrapper is BaselineWrapper)
                {
                    BaselineWrapper baseline = wrapper as BaselineWrapper;
                    // A baseline without a numeric id is passed with id 0.
                    return new BaselineDragObject(baseline.BaselineItemId, baseline.RepositoryURL,
                        baseline.Name, baseline.BaselineId ?? 0, baseline);
                }
                else if (wrapper is ChangeSetWrapper)
                {
                    ChangeSetWrapper changeSet = wrapper as ChangeSetWrapper;
                    return new ChangeSetDragObject(changeSet.ChangeSetId, changeSet.RepositoryURL,
                        changeSet.ChangeSetComment);
                }
            }
            return null;
        }

        /// <summary>
        /// This method is only pertinent for showing or hiding the merge count column
        /// </summary>
        private void Thumb_DragDelta(Object sender, DragDeltaEventArgs e)
        {
            // Refreshes a list only when the column being resized is that list's merge column;
            // resizing any other header leaves both lists alone.
            Thumb thumb = e.OriginalSource as Thumb;

            DependencyObject depObj = thumb.TemplatedParent;
            GridViewColumnHeader columnHeader = depObj as GridViewColumnHeader;
            if (columnHeader != null)
            {
                if (columnHeader.Column == mergesColumn)
                    historyListView.Items.Refresh();
                if (columnHeader.Column == checkinMergesColumn)
                    changeSetHistoryView.Items.Refresh();
            }
        }

        private void historyListView_MouseDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            // Ignores double clicks that did not land on a row, for example on a header or the
            // empty area below the last row.
            if (EventUtil.getSourceListViewItem<ListViewItem>(e) == null)
            {
                return;
            }
            this.OpenSelectedItem();
        }

        private void historyListView_KeyDown(Object sender, KeyEventArgs e)
        {
            // on the return key, behave the same as double-clicking the cell
            if (e.Key == Key.Return)
            {
                // Enter opens the selected change set just as a double click does.
                this.OpenSelectedItem();
            }
        }

        private void OnItemSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // The lower pane is reloaded only while it is visible; ShowChangeSetHistory loads it
            // when it is shown again.
            if (IsChangeSetHistoryShown)
            {
                UpdateChangeSetView();
            }
        }

        /// <summary>
        /// Check whether or not the input is the same as the currently displayed history.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool IsSameInput(IHistoryInput input)
        {
            // Two missing inputs count as the same. A missing current input with a given input
            // counts as different, and otherwise the current input's IsEqual decides, even when
            // the given input is null.
            IHistoryInput currentInput = historyView.GetCurrentInput();
            if (currentInput == null && input == null)
            {
                return true;
            }

            if (currentInput != null)
            {
                return currentInput.IsEqual(input);
            }

            return false;
        }

        private void OpenSelectedItem()
        {
            // Opening compares the file against the selected change set, so it only applies when
            // the view can show change set history.
            if (!historyView.CanShowChangeSetHistory())
            {
                return;
            }

            // Acts only in file history, with exactly one change set selected; any other input or
            // selection does nothing.
            ChangeSetWrapper selected = historyView.GetSingleSelectedItem() as ChangeSetWrapper;
            ChangeSetsFromFile input = historyView.GetCurrentInput() as ChangeSetsFromFile;
            if (input != null && selected != null)
            {
                var file = (FileItemWrapper)input.Wrapper;
                var cmdHandler = ChangeSetsFromFile.GetCompareCommandHandler(historyView, file, selected);
                var binding = cmdHandler.Binding;

                // The binding is added to the view only for the duration of the call so that the
                // routed command finds a handler when executed. The finally block removes it even
                // if the compare throws, so bindings do not pile up across double clicks.
                historyView.CommandBindings.Add(binding);
                try
                {
                    binding.Command.Execute(null);
                }
                finally
                {
                    historyView.CommandBindings.Remove(binding);
                }
            }
        }

        private void SetCommandBindings()
        {
        }

        /// <summary>
        /// Runs the background job to load the history and set up the tree.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="showEmbeddedProgress"></param>
        public void LoadResults(IHistoryInput input, Boolean showEmbeddedProgress)
        {
            // The wait cursor is reset in WorkerCompleted, including when the load is cancelled,
            // fails or is stale.
            historyView.Cursor = Cursors.Wait; // Set cursor to 'wait'

            // Shows the in-progress page until WorkerCompleted switches to the list or back to the
            // initial page.
            historyView.SetActiveViewPage("com.ibm.team.scm.ui.historyview.inprogress");

            historyView.ClearRefreshTimeStamp();

            historyView.SetLabelContent(String.Empty);

            // Clear the version and intermediate change set lists while loading history
            // Observable Collection must be instantiated for list to be observable
            historyListView.DataContext = new ObservableCollection<HistoryViewItem>();
            // Fresh empty observable collections replace the old rows, so nothing from the
            // previous input stays visible while loading. The history collection is also the model
            // DiscardItems edits.
            changeSetHistoryView.DataContext = new ObservableCollection<IntermediateChangeSetStateViewItem>();

            // Re-evaluated here because the version id columns depend on whether the new input is
            // file history.
            CheckVersionIdPreference();

            // The same input object is handed to the worker and later to WorkerCompleted, which
            // compares it with the view's current input.
            RunLoadHistoryOperation(input, showEmbeddedProgress);
        }

        private void RunLoadHistoryOperation(IHistoryInput input, Boolean showEmbeddedProgress)
        {
            // With embedded progress the status viewer reports progress inside the client;
            // otherwise a modal progress dialog over the view is used.
            var progressViewer = showEmbeddedProgress
                ? ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(
                    this.Dispatcher, ScmUIHistoryViewResources.HistoryViewListViewPage_progress_title)
                : new ProgressMonitorDialog(historyView, ScmUIHistoryViewResources.HistoryViewListViewPage_progress_title);
            
            // Cancels an unfinished earlier load; its completion still runs but returns early,
            // because its input is no longer the current one.
            if (runner != null)
                runner.Cancel();
            
            // The view's own progress viewer and a status viewer are attached alongside the main
            // one, so progress shows in each of them.
            runner = new OperationRunner<IHistoryInput, Object>(progressViewer);
            runner.AddProgressViewer(historyView.GetProgressViewer());
            runner.AddProgressViewer(ClientUIEnvironment.CurrentClientUIProvider.
                                                GetStatusViewer(historyView.Dispatcher,
                                                    ScmUIHistoryViewResources.HistoryViewListViewPage_progress_title));

            // WorkerRun runs off the UI thread, and WorkerCompleted receives the same input
            // together with the cancel and error state.
            runner.Run(
                this.WorkerRun,
                input,
                this.WorkerCompleted);
        }

        /// <summary>
        /// The input fills its own entries, merge history and column flags, so the runner's result
        /// is unused and null is returned.
        /// </summary>
        private Object WorkerRun(IHistoryInput arg, IProgressMonitor monitor)
        {
            arg.ComputeHistoryEntries(monitor);

            return null;
        }

        /// <summary>
        /// Lists the entries the input computed, with the columns the input asks for, and shows
        /// the list page. A load that a newer input replaced is ignored; a cancelled or failed one
        /// goes back to the initial page, a failure with its error (an item the server no longer
        /// has gives the plain "no data" message).
        /// </summary>
        private void WorkerCompleted(IHistoryInput input, Object result, bool isCancelled, Exception error)
        {
            // Reset first so the cursor returns to normal on every path, including the stale-input
            // return.
            historyView.Cursor = null;
            // Reference identity rather than IsEqual, so a result from a replaced load is dropped
            // even if the new input is equal to it.
            if (!ReferenceEquals(historyView.GetCurrentInput(), input))
                return;

            if (isCancelled || error != null)
            {
                historyView.SetActiveViewPage("com.ibm.team.scm.ui.historyview.initial");
                if (error != null)
                {
                    // Only a repository exception can carry a remote exception type; any other
                    // error gets the generic description.
                    com.ibm.team.repository.TeamRepositoryException repositoryError = error as com.ibm.team.repository.TeamRepositoryException;
                    String message = repositoryError != null && ITEM_NOT_FOUND.Equals(repositoryError.RemoteExceptionType)
                        ? ScmUIHistoryViewResources.HistoryViewListViewPage_Item_Not_Found_error
                        : ScmUIHistoryViewResources.HistoryViewListViewPage_error_description;
                    ExceptionHandler.Handle(historyView, ScmUIHistoryViewResources.HistoryViewListViewPage_error_title, message, error);
                }
                return;
            }

            // With merge history the converter is primed with it and the list background before
            // rows bind, and the merges column is shown; without it the column is removed.
            ScmItemHistory mergeHistory = input.MergeHistory;
            if (mergeHistory != null)
            {
                HistoryConverter.Instance.Initialize(mergeHistory, historyListView.Background);
            }
            // Each ShowColumn call adds or removes a column, so the set of visible columns follows
            // the input that was just loaded.
            ShowColumn(historyGridView, mergesColumn, mergeHistory != null);
            ShowColumn(historyGridView, descriptionColumn, input.ShowDescriptionColumn);
            ShowColumn(historyGridView, AddedByColumn, input.ShowAddedByColumn);
            ShowColumn(historyGridView, DateAddedColumn, input.ShowDateAddedColum);

            // Replaces the empty collection set in LoadResults with the input's entries.
            historyListView.DataContext = input.HistoryEntries;
            // The remaining view updates run only after a successful, current load: the list page,
            // the input's description, the refresh time, the back list and the populated event.
            historyView.SetActiveViewPage("com.ibm.team.scm.ui.historyview.list");
            historyView.SetLabelContent(input.Description);
            historyView.UpdateRefreshTimeStamp(DateTime.Now.ToLocalTime());
            historyView.UpdateToolbarBackList();
            historyView.RaiseEntriesPopulated();
        }

        /// <summary>
        /// Check the user's preference for showing version ids in history. This will set the
        /// the outgoing parameters and will show or hide the version id columns in the lists
        /// accordingly.
        /// </summary>
        /// <param name="showVersionIdInHistory">whether to show version ids in history</param>
        /// <param name="showVersionIdInIntermediateHistory">whether to show version ids in
        /// intermediate history (change sets in file history mode)</param>
        private void CheckVersionIdPreference(out Boolean showVersionIdInHistory,
            out Boolean showVersionIdInIntermediateHistory)
        {
            // Both flags are false unless the current input is file history and version id options
            // exist. For example, a baseline input hides both version columns whatever the
            // preference says.
            IVersionIdentifierOptions versionIdOptions = ScmClient.DefaultInstance.VersionIdentifierOptions;
            showVersionIdInHistory = IsFileHistory() && versionIdOptions != null && versionIdOptions.ShowVersionInHistory;
            showVersionIdInIntermediateHistory = IsFileHistory() && versionIdOptions != null
                && versionIdOptions.ShowVersionInIntermediateHistory;

            // Handle versions
            ShowColumn(historyGridView, HistoryVersionIdColumn, showVersionIdInHistory);

            // Handle change sets
            ShowColumn(changeSetHistoryGridView, ChangeSetHistoryVersionId,
                showVersionIdInIntermediateHistory);
        }

        /// <summary>
        /// Check the user's preference for showing version ids in history, and show or hide the
        /// version id columns in the lists accordingly.
        /// </summary>
        private void CheckVersionIdPreference()
        {
            // Call the private method that takes outgoing parameters but throw away the result.
            CheckVersionIdPreference(out Boolean showVersionIdInHistory,
                out Boolean showVersionIdInIntermediateHistory);
        }

        /// <summary>
        /// True only when the view exists and its current input is change sets from a file; a
        /// missing view or input counts as not file history.
        /// </summary>
        private Boolean IsFileHistory()
        {
            if (historyView != null)
            {
                IHistoryInput input = historyView.GetCurrentInput();
                if (input != null)
                {
                    return input is ChangeSetsFromFile;
                }
            }
            return false;
        }

        /// <summary>
        /// Idempotent: a column already in the requested state is left as is, so callers may apply
        /// the same setting repeatedly.
        /// </summary>
        private void ShowColumn(GridView gridView, GridViewColumn column, bool show)
        {
            if (show && !gridView.Columns.Contains(column))
            {
                gridView.Columns.Add(column);
            }
            else if (!show && gridView.Columns.Contains(column))
            {
                gridView.Columns.Remove(column);
            }
        }

        /// <summary>
        /// Return the single selected wrapper from the tree. If there are 0 or more than 1
        /// selected nodes then return null.
        /// </summary>
        /// <returns></returns>
        public Wrapper GetSingleSelectedItem()
        {
            // Any selected row is assumed to be a HistoryViewItem; its wrapper is returned.
            if (historyListView.SelectedItems.Count != 1)
                return null;

            return ((HistoryViewItem)historyListView.SelectedItems[0]).Wrapper;
        }

        public void BringFirstSelectionIntoView()
        {
            // SelectedItem is the first selected row when several are selected.
            Object firstSelection = historyListView.SelectedItem;
            if (firstSelection != null)
            {
                historyListView.ScrollIntoView(firstSelection);
            }
        }

        public void ClearAllSelection()
        {
            historyListView.UnselectAll();
        }

        public List<Wrapper> GetSelectedItems()
        {
            // Each selected row is cast to HistoryViewItem, so the result holds one wrapper per
            // selected row, in selection order.
            System.Collections.IList selectedItems = this.historyListView.SelectedItems;
            List<Wrapper> result = new List<Wrapper>(selectedItems.Count);

            foreach (HistoryViewItem itemVO in selectedItems)
            {
                result.Add(itemVO.Wrapper);
            }

            return result;
        }

        public List<HistoryViewItem> GetAllItems()
        {
            // Reads the rows currently shown by the list rather than the bound collection.
            ItemCollection items = this.historyListView.Items;
            List<HistoryViewItem> results = new List<HistoryViewItem>(items.Count);

            foreach (HistoryViewItem itemVO in items)
            {
                results.Add(itemVO);
            }

            return results;
        }

        /// <summary>
        /// Discard the given items from the tree view.
        /// This is a cheap operation and does not reload the model.
        /// </summary>
        public void DiscardItems(List<HistoryViewItem> items)
        {
            // Works only while the list is bound to an observable collection of rows. Removing
            // from it updates the list through change notification. Items not in the model are
            // skipped, and any other binding makes this a no-op.
            ObservableCollection<HistoryViewItem> model = historyListView.DataContext as ObservableCollection<HistoryViewItem>;
            if (model != null)
            {
                foreach (HistoryViewItem item in items)
                {
                    if (model.Contains(item))
                        model.Remove(item);
                }
            }
        }

        private void OnContextMenuOpening(Object sender, ContextMenuEventArgs e)
        {
            // The senders wired to this handler are expected to carry their own ContextMenu.
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
                return;

            ContextMenu contextMenu = element.ContextMenu;

            ContributedMenuItem[] itemsFromInput = null; 
            List<Wrapper> selectedItems = GetSelectedItems();
            // The selection is built from the wrappers of the selected rows, so contributors see
            // the underlying items rather than the rows.
            Selection selection = Selection.Create(this.historyView, selectedItems);

            IHistoryInput input = historyView.GetCurrentInput();
            // Without a current input only generally registered contributions are added, with a
            // null list from the input.
            if (input != null)
                itemsFromInput = input.GetContextMenuItems(historyView, selection);

            ContextMenuHelper.ContributeItemsToContextMenu(
                selection,
                itemsFromInput,
                contextMenu);

            // The menu is opened by hand only when something was contributed.
            if (contextMenu.HasItems)
            {
                contextMenu.IsEnabled = true;
                contextMenu.IsOpen = true;
            }

            // Marking the event handled stops WPF from opening the menu itself, so a menu with no
            // items never appears.
            e.Handled = true;
        }

        public void SelectSingleRow(HistoryViewItem toSelect)
        {
            if (toSelect != null)
            {
                // Clears the selection flag on every shown row before setting it on the given one;
                // a null argument leaves the selection unchanged.
                var itemVOs = GetAllItems();
                foreach (HistoryViewItem itemVO in itemVOs)
                {
                    if (itemVO.IsSelected)
                    {
                        itemVO.IsSelected = false;
                    }
                }
                toSelect.IsSelected = true;
            }
        }

        public void ShowChangeSetHistory(bool show)
        {
            if (show)
            {
                // The lower list is loaded before the flag is set, so it reflects the current
                // selection when it becomes visible.
                UpdateChangeSetView();
                IsChangeSetHistoryShown = true;
                // A row span of 1 leaves the grid's second row to the change set list; a span of 2
                // lets the history list cover both rows.
                Grid.SetRowSpan(historyListView, 1);
            }
            else
            {
                Grid.SetRowSpan(historyListView, 2);
                IsChangeSetHistoryShown = false;
            }
        }

        /// <summary>
        /// Refreshes the change set history if it is visible
        /// </summary>
        public void RefreshChangeSetHistoryView()
        {
            UpdateChangeSetView();
        }

        private void UpdateChangeSetView()
        {
            // No selection or several selected rows clear the lower list. A single selected row
            // that is not a change set leaves it as it was.
            Wrapper selectedItem = GetSingleSelectedItem();
            if (selectedItem != null)
            {
                if (selectedItem is ChangeSetWrapper)
                {
                    LoadChangeSetHistory(((ChangeSetWrapper)selectedItem).ChangeSetId);
                }
            }
            else 
            {
                ClearChangeSetHistoryView();
            }
        }

        private void ClearChangeSetHistoryView()
        {
            var items = changeSetHistoryView.DataContext as ObservableCollection<IntermediateChangeSetStateViewItem>;
            if (items != null)
            {
                items.Clear();
            }
        }

        private void changeSetListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void changeSetListView_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void LoadChangeSetHistory(string changeSetId)
        {
            // Progress goes to a status viewer only; no dialog is shown for this computation.
            var progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(
                this.Dispatcher, ScmUIHistoryViewResources.ChangeSetHistoryProgressMessage);
            if (computeChangeSetHistoryRunner != null)
                computeChangeSetHistoryRunner.Cancel();
            computeChangeSetHistoryRunner = new OperationRunner<string, ChangeSetHistoryResult>(progressViewer);

            // The delegate runs off the UI thread. It first computes the intermediate history and
            // then its content status, each with the same monitor, and returns both as one result.
            computeChangeSetHistoryRunner.Run(
                delegate(string changeSet, IProgressMonitor monitor)
                {
                    ScmIntermediateHistory history = historyView.ChangeSetHistoryProvider.ComputeChangesetHistory(changeSetId, monitor);
                    ContentStatusDTO[] contentStatusDtos = historyView.ChangeSetHistoryProvider.GetContentStatus(history, monitor);
                    return new ChangeSetHistoryResult(history, contentStatusDtos);
                },
                changeSetId,
                this.ComputeChangeSetHistoryCompleted);
        }
        
        private void OnChangeSetHistoryContextMenu(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            // Leaves without opening a menu when the sender is not an element or there is no
            // selection collection.
            if ((element == null) || (changeSetHistoryView.SelectedItems == null))
                return;

            ContextMenu contextMenu = element.ContextMenu;
            
            // Rows that are not intermediate state items enter the list as null entries.
            var list = new List<IntermediateChangeSetStateViewItem>(changeSetHistoryView.SelectedItems.Count);
            foreach (var item in changeSetHistoryView.SelectedItems)
            {
                list.Add(item as IntermediateChangeSetStateViewItem);
            }

            // The change set list, not the history view, is given as the selection's source.
            Selection selection = Selection.Create(this.changeSetHistoryView, list);
            
            // Without a provider nothing is contributed, so the menu stays closed unless it
            // already held items.
            if (historyView.ChangeSetHistoryProvider != null)
            {
                ContributedMenuItem[] items = historyView.ChangeSetHistoryProvider.GetContextMenuItems(historyView, selection);
                ContextMenuHelper.ContributeItemsToContextMenu(selection, items, contextMenu);
            }

            if (contextMenu.HasItems)
            {
                contextMenu.IsEnabled = true;
                contextMenu.IsOpen = true;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Lists the intermediate states of the selected change set, newest first, with their
        /// merge graph. A cancelled computation leaves the list as it is; a failed one is reported.
        /// </summary>
        private void ComputeChangeSetHistoryCompleted(string changeSetId, ChangeSetHistoryResult result, bool isCancelled, Exception error)
        {
            // A cancelled run belongs to a selection that has since been replaced, so its
            // completion changes nothing.
            if (isCancelled)
                return;
            if (error != null)
            {
                ExceptionHandler.Handle(historyView, ScmUIHistoryViewResources.CheckinHistory_error_title,
                    ScmUIHistoryViewResources.CheckinHistory_error_description, error);
                return;
            }
            // The input may have changed meanwhile to one without change set history.
            if (result == null || result.IntermediateHistory == null || historyView.ChangeSetHistoryProvider == null)
            {
                ClearChangeSetHistoryView();
                return;
            }

            // The converter is primed with the new history before the rows are bound, so the merge
            // graph is drawn from the same history the rows come from.
            IntermediateStateHistoryConverter.Instance.Initialize(result.IntermediateHistory);
            // A new observable collection replaces the old one, so ClearChangeSetHistoryView can
            // later empty it in place.
            changeSetHistoryView.DataContext = new ObservableCollection<IntermediateChangeSetStateViewItem>(
                historyView.ChangeSetHistoryProvider.GetIntermediateChangeSetEntries(result.IntermediateHistory, result.ContentStatus));
        }

        /// <summary>
        /// Carries the intermediate history and its content status back from the background run,
        /// because the runner returns a single value.
        /// </summary>
        class ChangeSetHistoryResult
        {
            public ScmIntermediateHistory IntermediateHistory { get; private set; }
            public ContentStatusDTO[] ContentStatus { get; private set; }

            public ChangeSetHistoryResult(ScmIntermediateHistory intermediateHistory, ContentStatusDTO[] contentStatusDtos)
            {
                this.IntermediateHistory = intermediateHistory;
                this.ContentStatus = contentStatusDtos;
            }
        }

        private void OnVersionIdPreferencesChanged(object sender, EventArgs args)
        {
            // Check if the user specified or changed their preference for showing a version id
            // column in file or change set history.
            bool showVersionIdInHistory, showVersionIdInIntermediateHistory;
            // Re-evaluating also adds or removes both version id columns at once, before any
            // reload.
            this.CheckVersionIdPreference(out showVersionIdInHistory, out showVersionIdInIntermediateHistory);

            // And reload the history if the we are in file history mode.
            if (showVersionIdInHistory && historyView != null && historyView.GetCurrentInput() != null)
            {
                // Reload the history
                historyView.ShowHistory(historyView.GetCurrentInput());
            }

            // Or if we are in change set history mode, and the user showed or hid the new version
            // column.
            if (showVersionIdInIntermediateHistory && historyView != null)
            {
                // Reload the change set history.
                historyView.RefreshChangeSetHistory();
            }
        }

        private void OnBaselineUpdated(object sender, BaselineUpdateArgs e)
        {
            // Only baseline result lists show baselines as rows; other inputs ignore the event.
            if (historyView.GetCurrentInput() is BaselineResultInput)
            {
                foreach (HistoryViewItem item in historyView.GetAllItems())
                {
                    Wrapper wrapper = item.Wrapper;
                    if (wrapper is BaselineWrapper)
                    {
                        BaselineWrapper baseline = (BaselineWrapper)wrapper;
                        // Matches rows by baseline item id, so every row for the edited baseline
                        // is updated in place without reloading.
                        if (e.BaselineDTO.ItemId.Equals(baseline.BaselineItemId))
                        {
                            // A null new name or description means that part was not changed, so
                            // the row keeps its current text.
                            if (e.NewName != null)
                            {
                                // The comment is rebuilt from the baseline's numeric id and the
                                // new name, formatted as the input formats it.
                                item.Comment = BaselineResultInput.GetComment(baseline.BaselineId, e.NewName);
                            }
                            if (e.NewDescription != null)
                            {
                                // Control characters are removed before the description is shown
                                // in the row.
                                item.Description = LabelUtil.RemoveControlCharacters(e.NewDescription);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the focus on the item(the selected item if possible, otherwise the list grid.
        /// This is to fix a PMR issue where the keyboard context menu does not work in a dirty editor.
        /// </summary>
        private void FocusListView(object sender, MouseEventArgs e)
        {
            if (this.historyListView == null)
                return;

            try
            {
                // A selected index of -1 means nothing is selected, so focus falls through to the
                // list itself.
                int index = this.historyListView.SelectedIndex;
                if (index >= 0)
                {
                    // The container can be missing, for example for a row that has not been
                    // generated, and then the list itself takes focus.
                    Object selectedItem = historyListView.ItemContainerGenerator.ContainerFromIndex(index);
                    ListBoxItem listBoxItem = selectedItem as ListBoxItem;
                    if (listBoxItem != null)
                    {
                        listBoxItem.Focus();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while focusing the row is only traced as a warning; the list still
                // receives focus below.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.Message);
            }

            historyListView.Focus();
        }
    }
}
