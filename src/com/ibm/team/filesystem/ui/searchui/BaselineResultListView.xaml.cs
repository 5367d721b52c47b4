/*
 * Shows baseline search results in a list. LoadResults resets the list to an empty collection. For
 * an input whose description equals ID, it runs the input's Compute through an OperationRunner
 * with a progress dialog. WorkerCompleted then copies the computed entries into that collection,
 * or shows an initial or no-baseline page on the search view. The search view is shared state
 * whose label, cursor, refresh timestamp and page change across each fetch. The control also
 * supplies drag objects for baselines, and it builds context menus from baseline wrappers made
 * from the selected rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common.wrappers;
using Binding=System.Windows.Data.Binding;

namespace com.ibm.team.filesystem.ui.searchui
{
    public partial class BaselineResultListView : SearchResultUserControl
    {
        /// <summary>
        /// Used both to decide which inputs trigger a fetch and to name the progress dialog.
        /// </summary>
        public static string ID = "Baseline";
        private readonly SearchView searchView;
        private DragableListViewManager dragListManager;

        public BaselineResultListView(SearchView searchView)
        {
            InitializeComponent();
            this.searchView = searchView;
            ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
            // The drag manager calls GetDragObject with the dragged item to get the payload.
            dragListManager = new DragableListViewManager(baselineListView, GetDragObject);
        }

        /// <summary>
        /// The wait cursor is set only when a fetch runs, and WorkerCompleted clears it.
        /// </summary>
        public override void LoadResults(ISearchInput input)
        {
            // A fresh empty collection is installed on every call, so an input with another
            // description leaves the list empty. WorkerCompleted later fills this same collection.
            baselineListView.DataContext = new ObservableCollection<BaselineViewObject>();

            if (input.Description.Equals(ID))
            {
                searchView.Cursor = Cursors.Wait;
                FetchAndLoadResults(input);
            }
        }

        public override void Dispose()
        {
            baselineListView.DataContext = null;
            dragListManager.Dispose();
            dragListManager = null;
            base.Dispose();
        }

        private void FetchAndLoadResults(ISearchInput input)
        {
            // The timestamp is cleared before fetching and is set again in WorkerCompleted only
            // when the load gets past the cancel and error checks.
            searchView.ClearRefreshTimeStamp();
            searchView.SetLabelContent(FilesystemUIResourceUtil.Baselines);

            IProgressViewer viewer = new ProgressMonitorDialog(searchView, ID);
            OperationRunner<ISearchInput, object> runner = new OperationRunner<ISearchInput, object>(viewer);
            // Results stay on the input itself, which is why WorkerRun returns null and
            // WorkerCompleted reads input.SearchEntries.
            runner.Run(WorkerRun, input, WorkerCompleted);
        }

        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            arg.Compute(monitor);
            return null;
        }

        private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
        {
            try
            {
                // Cancellation or a missing input sends the view back to its initial page without
                // touching the list.
                if (isCancelled || input == null)
                {
                    searchView.SetInitialPage();
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(FilesystemUIResourceUtil.FetchingBaseline, FilesystemUIResourceUtil.ErrorFetchingBaseline, error);
                    searchView.SetInitialPage();
                    return;
                }

                // This is the collection LoadResults installed. CheckAccess limits the changes to
                // the thread that owns the list view.
                ObservableCollection<BaselineViewObject> list = baselineListView.DataContext as ObservableCollection<BaselineViewObject>;

                if (list != null && baselineListView.CheckAccess())
                {
                    list.Clear();
                    // A null or empty entry list shows the no-baseline page instead of an empty
                    // list.
                    if (input.SearchEntries != null && input.SearchEntries.Count > 0)
                    {
                        foreach (ISearchResultObject baseline in input.SearchEntries)
                        {
                            list.Add(baseline as BaselineViewObject);
                        }
                    }
                    else
                    {
                        searchView.SetInitialPage(FilesystemUIResourceUtil.NoBaseline);
                    }
                }
                searchView.UpdateRefreshTimeStamp(DateTime.Now.ToLocalTime());
                // Selects the first row after each load that gets this far.
                baselineListView.SetValue(Selector.SelectedIndexProperty, 0);
            }
            finally
            {
                // Runs on every path, including the early returns, so the wait cursor set in
                // LoadResults is cleared.
                searchView.Cursor = null;
            }
        }

        public Object GetDragObject(Object selectedItem)
        {
            // Only rows carrying a BaselineDTO produce a drag object; anything else returns null.
            if (selectedItem is BaselineViewObject)
            {
                Wrapper wrapper = ((BaselineViewObject)selectedItem).compWrapper;
                BaselineViewObject baselineViewObject = selectedItem as BaselineViewObject;
                BaselineDTO baselineDTO = baselineViewObject.DTO as BaselineDTO;
                if (baselineDTO != null)
                {
                    return new BaselineDragObject(baselineDTO.ItemId, baselineViewObject.RepositoryURL,
                                                  baselineDTO.Name, baselineDTO.Id, wrapper);
                }
            }
            return null;
        }


        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marks the event handled so the default menu does not open; the menu built here is
            // opened directly.
            e.Handled = true;

            FrameworkElement tappedElement = sender as FrameworkElement;
            if (null == tappedElement) return;
            if (baselineListView.SelectedItems.Count == 0) return;
            
            BaselineViewObject firstSelectedItem = (BaselineViewObject)baselineListView.SelectedItems[0];
            // A null first row means no menu is built.
            if (firstSelectedItem == null) return;
            
            ContextMenu contextMenu = new ContextMenu();

            Selection selectedWrapper;
            Selection wsWrapper;

            // Two selections come back: the row view objects, and baseline wrappers built from
            // those rows.
            GetWrappers(out selectedWrapper, out wsWrapper);

            // Contributions are looked up from the baseline wrappers, while the row selection is
            // what the items are contributed with.
            ContributedMenuItem[] items = ContextMenuHelper.GetContextMenuItemContributions(wsWrapper);
            ContextMenuHelper.ContributeItemsToContextMenu(selectedWrapper, items, contextMenu);

            contextMenu.IsEnabled = true;
            contextMenu.IsOpen = true;

            tappedElement.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Both outputs stay null for an empty selection. Otherwise, rows without a BaselineDTO
        /// stay in the view-object selection but get no wrapper, so the two selections can differ
        /// in length.
        /// </summary>
        private void GetWrappers(out Selection selectedWrapper, out Selection wsWrapper)
        {
            selectedWrapper = null;
            wsWrapper = null;
            
            if (baselineListView.SelectedItems.Count <= 0)
                return;
            
            List<BaselineViewObject> selectedViewObject = new List<BaselineViewObject>(baselineListView.SelectedItems.Count);
            List<Wrapper> selectedCompWrapper = new List<Wrapper>(baselineListView.SelectedItems.Count);

            foreach (Object viewObject in baselineListView.SelectedItems)
            {
                BaselineViewObject baselineViewObject = viewObject as BaselineViewObject;

                if (baselineViewObject != null)
                {
                    selectedViewObject.Add(baselineViewObject);
                    BaselineDTO baseline = baselineViewObject.DTO as BaselineDTO;
                    {
                        if (baseline != null)
                        {
                            Wrapper wrapper = new BaselineWrapper(baselineViewObject.compWrapper, baseline.Id, baseline.ItemId, baselineViewObject.BaselineName, baselineViewObject.baselineItem, baselineViewObject.DTO);
                            selectedCompWrapper.Add(wrapper);
                        }
                    }
                }
            }

            selectedWrapper = Selection.Create(this, selectedViewObject);
            wsWrapper = Selection.Create(this, selectedCompWrapper);
        }

        /// <summary>
        /// Left empty, so double-clicking a row has no action.
        /// </summary>
        void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
