/*
 * Shows the results of a workspace and stream search in a list view. The search runs through an
 * operation runner while a progress dialog is shown, and the list is filled when the run finishes.
 * LoadResults gives the list a fresh empty collection and starts a run only for input whose
 * description matches ID. WorkerRun computes the input, and WorkerCompleted copies the input's
 * SearchEntries into that collection and restores the cursor. Selected rows feed two paths: the
 * context menu builds one selection of view objects and one of workspace wrappers to look up
 * contributed items, and the drag manager made in the constructor turns a row into a drag object
 * through GetDragObject.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.filesystem.ui.searchdata;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for WorkspaceStreamResultListView.xaml
    /// </summary>
    public partial class WorkspaceStreamResultListView : SearchResultUserControl
    {
        /// <summary>
        /// Used both as the description an input must carry to be searched here and as the key
        /// handed to the progress dialog.
        /// </summary>
        public static string ID = "WorkspaceOrStream";

        private SearchView searchView;
        /// <summary>
        /// Created in the constructor with GetDragObject as its callback, and disposed and cleared
        /// in Dispose.
        /// </summary>
        private DragableListViewManager dragListManager;

        public WorkspaceStreamResultListView(SearchView searchView)
        {
            InitializeComponent();
            this.searchView = searchView;
            dragListManager = new DragableListViewManager(workspaceStreamListView, GetDragObject);
        }

        public override void LoadResults(ISearchInput input)
        {
            // The empty collection is set before the description check, so earlier results vanish
            // even when the input is not for this view; WorkerCompleted later finds this same
            // collection through DataContext.
            workspaceStreamListView.DataContext = new ObservableCollection<WorksapceStreamViewObject>();

            // fight off race condition
            if (input.Description.Equals(ID))
            {
                // The search only runs when the input's description equals ID, so input meant for
                // another result view does not get fetched into this list. The wait cursor is set
                // only then, and WorkerCompleted resets it in its finally block.
                searchView.Cursor = Cursors.Wait;
                FetchAndLoadResults(input);
            }
        }

        public override void Dispose()
        {
            workspaceStreamListView.DataContext = null;
            dragListManager.Dispose();
            dragListManager = null;
            base.Dispose();
        }

        private void FetchAndLoadResults(ISearchInput input)
        {
            // The timestamp is cleared before the run and set again only on a successful
            // completion, so a cancelled or failed search leaves it cleared.
            searchView.ClearRefreshTimeStamp();

            // operation runner with a run, complete, monitor progress bar
            IProgressViewer progressViewer = new ProgressMonitorDialog(searchView, ID);

            OperationRunner<ISearchInput, object> operationRunner = new OperationRunner<ISearchInput, object>(progressViewer);
            // WorkerRun does the work and WorkerCompleted receives the input back together with
            // the cancellation flag and any error.
            operationRunner.Run(WorkerRun, input, WorkerCompleted);
        }

        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            // Results travel back through the input, since WorkerCompleted reads
            // input.SearchEntries, so the returned object is always null.
            arg.Compute(monitor);

            return null;
        }

        private void WorkerCompleted(ISearchInput input, Object result, bool isCancelled, Exception error)
        {
            // The finally block resets the wait cursor on every path, including the early returns
            // for cancel and error and any exception thrown while filling the list.
            try
            {
                // Cancellation is checked before the error, so a cancelled run never shows the
                // error dialog; both cases go back to the initial page.
                if (isCancelled)
                {
                    searchView.SetInitialPage();
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(FilesystemUIResources.ShowWorkspaceStream, FilesystemUIResources.ProblemFetchingRepositoryObjects, error);
                    searchView.SetInitialPage();
                    return;
                }

                ObservableCollection<WorksapceStreamViewObject> data = workspaceStreamListView.DataContext as ObservableCollection<WorksapceStreamViewObject>;
                // The list is filled only when DataContext still holds the collection and the call
                // is on the list view's thread; otherwise the caption and timestamp below are
                // still updated.
                if (data != null && workspaceStreamListView.CheckAccess())
                {
                    data.Clear();
                    if (input.SearchEntries.Count > 0)
                    {
                        foreach (ISearchResultObject result_ in input.SearchEntries)
                        {
                            // An entry of another type becomes null through the cast and is still
                            // added as a row, which is why OnContextMenuOpening checks the first
                            // item for null.
                            WorksapceStreamViewObject viewData = result_ as WorksapceStreamViewObject;
                            data.Add(viewData);
                        }
                    }
                }

                searchView.SetLabelContent(FilesystemUIResources.SearchWorkspaceStreamCaption);
                searchView.UpdateRefreshTimeStamp(CurrentTime);

                // Selects the first row so the results open with an item selected.
                workspaceStreamListView.SetValue(System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, 0);
            }
            finally
            {
                searchView.Cursor = null;
            }
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled stops the default menu; a menu is built here only when one
            // or two rows are selected, otherwise nothing is shown.
            e.Handled = true;
            FrameworkElement frameworkElement = (sender as FrameworkElement);
            if (frameworkElement == null)
                return;

            if (workspaceStreamListView.SelectedItems.Count <= 0 || workspaceStreamListView.SelectedItems.Count > 2)
                return;

            WorksapceStreamViewObject firstItem = (WorksapceStreamViewObject)workspaceStreamListView.SelectedItems[0];
            if (firstItem == null)
                return;

            ContextMenu contextMenu = new ContextMenu();
            Selection buttonSelection, wsSelection;
            // The contributions are looked up from the workspace wrappers and then added to the
            // menu against the selection of view objects.
            GetWrappers(out buttonSelection, out wsSelection);

            ContributedMenuItem[] stateContributions = ContextMenuHelper.GetContextMenuItemContributions(wsSelection);
            ContextMenuHelper.ContributeItemsToContextMenu(buttonSelection, stateContributions, contextMenu);

            //always evaluate right before displaying the context menu
            contextMenu.IsEnabled = true;

            contextMenu.IsOpen = true;
            frameworkElement.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Both outputs stay null when nothing is selected. Rows that are not view objects are
        /// skipped, and rows whose DTO is not an ScmWorkspace go into the first list only, so the
        /// two lists can differ: two selected rows, one with a workspace DTO and one without, give
        /// two view objects and one wrapper.
        /// </summary>
        private void GetWrappers(out Selection selectedWrapper, out Selection wsWrapper)
        {
            selectedWrapper = null;
            wsWrapper = null;

            int items = workspaceStreamListView.SelectedItems.Count;
            if (items <= 0)
                return;

            List<WorksapceStreamViewObject> selList = new List<WorksapceStreamViewObject>(items);
            List<Wrapper> wsList = new List<Wrapper>(items);

            foreach (object o in workspaceStreamListView.SelectedItems)
            {
                WorksapceStreamViewObject searchResult = o as WorksapceStreamViewObject;
                if (searchResult != null)
                {
                    selList.Add(searchResult);

                    ScmWorkspace workspaceDto = searchResult.DTO as ScmWorkspace;
                    if (workspaceDto != null)
                    {
                        // IsStream is passed on because workspaces and streams share the
                        // ScmWorkspace DTO type.
                        WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(searchResult.RepositoryURL, workspaceDto.ItemId, workspaceDto.Name, null, workspaceDto, searchResult.IsStream);
                        wsList.Add(workspaceWrapper);
                    }
                }
            }

            selectedWrapper = Selection.Create(this, selList);
            wsWrapper = Selection.Create(this, wsList);
        }

        /// <summary>
        /// Returns null unless the item is a view object holding an ScmWorkspace DTO; otherwise the
        /// drag object carries the item id, repository URL, name and stream flag.
        /// </summary>
        public object GetDragObject(object selectedItem)
        {
            if (selectedItem is WorksapceStreamViewObject)
            {
                WorksapceStreamViewObject viewObject = (selectedItem as WorksapceStreamViewObject);
                if (viewObject.DTO is ScmWorkspace)
                {
                    ScmWorkspace dto = viewObject.DTO as ScmWorkspace;
                    return new WorkspaceStreamDragObject(dto.ItemId, viewObject.RepositoryURL, dto.Name, viewObject.IsStream);
                }
            }
            return null;
        }

    }
}
