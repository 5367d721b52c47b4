/*
 * Shows change-set search results in a WPF list and keeps the shown rows current. LoadResults
 * resets the list's DataContext to an empty ObservableCollection. When the input belongs to this
 * view, it runs the input's Compute on a background OperationRunner behind a progress dialog, and
 * WorkerCompleted copies the entries into that collection. ChangeSetsRefreshed events from
 * ScmEventMediator are subscribed in the constructor and removed in Dispose; they pick out listed
 * change sets from the same repository, fetch fresh DTOs in the background and update matching
 * rows in place. Context menus, double clicks and Enter act on the current selection, and a drag
 * manager turns selected rows into drag objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.events;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.ui.searchui {
  using com.ibm.team.filesystem.ui.resources;
  using System.Windows.Media;
  using System.Windows.Controls.Primitives;
/// <summary>
/// Interaction logic for ChangeSetResultListView.xaml
/// </summary>
  public partial class ChangeSetResultListView : SearchResultUserControl {
    /// <summary>
    /// Compared with input.Description in LoadResults to decide whether a search belongs to this
    /// view, and passed as the progress dialog's identifier.
    /// </summary>
    public static string ID = "ChangeSet"; //$NON-NLS-1$
    private readonly SearchView searchView;

    /// <summary>
    /// Owns the list's drag support; it is disposed and cleared in Dispose.
    /// </summary>
    private DragableListViewManager dragListManager;

    public ChangeSetResultListView(SearchView searchView) {
      InitializeComponent();
      this.searchView = searchView;
      this.dateModifiedColumn.Header = FilesystemUIResources.LastModified;
      // The static mediator holds a reference to this control through the handler until Dispose
      // removes it.
      ScmEventMediator.DefaultInstance.ChangeSetsRefreshed += HandleChangeSetsRefreshEvent;
      changesetListView.KeyDown += OnKeyDown;
      dragListManager = new DragableListViewManager(this.changesetListView, GetChangetDragObject);
    }

    public override void LoadResults(com.ibm.team.foundation.ui.search.data.ISearchInput input) {
      // The collection is replaced on every call, so a search meant for another view still leaves
      // this list empty; every later read of rows goes through this DataContext.
      changesetListView.DataContext = new ObservableCollection<ChangesetViewObject>();
      if (input.Description.Equals(ID)) {
        // The wait cursor set here is reset in WorkerCompleted's finally block.
        searchView.Cursor = Cursors.Wait;
        FetchAndLoadResults(input);
      }
    }

    public override void Dispose() {
      changesetListView.DataContext = null;
      dragListManager.Dispose();
      dragListManager = null;
      com.ibm.team.scm.common.events.ScmEventMediator.DefaultInstance.ChangeSetsRefreshed -= HandleChangeSetsRefreshEvent;
      base.Dispose();
    }

    private void FetchAndLoadResults(ISearchInput input) {
      searchView.ClearRefreshTimeStamp();
      searchView.SetLabelContent(FilesystemUIResources.SearchChangeSetsCaption);
      IProgressViewer viewer = new ProgressMonitorDialog(searchView, ID);
      OperationRunner<ISearchInput, object> runner = new OperationRunner<ISearchInput, object>(viewer);
      // The runner calls WorkerRun off the UI thread, then calls WorkerCompleted with the same
      // input, the result, a cancel flag and any error.
      runner.Run(this.WorkerRun, input, this.WorkerCompleted);
    }

    /// <summary>
    /// Compute fills input.SearchEntries as a side effect; the null return is ignored, because
    /// WorkerCompleted reads the entries from the input.
    /// </summary>
    private object WorkerRun(ISearchInput arg, IProgressMonitor monitor) {
      arg.Compute(monitor);
      return null;
    }

    private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error) {
      // Cancel and error both return to the initial page, and the finally block resets the cursor
      // on every path, including those early returns.
      try {
        if (isCancelled) {
          searchView.SetInitialPage();
          return;
        }
        if (error != null) {
          ExceptionHandler.Handle(FilesystemUIResources.ChangeSets, FilesystemUIResources.ProblemComputingChangeSets, error);
          searchView.SetInitialPage();
          return;
        }
        searchView.UpdateRefreshTimeStamp(this.CurrentTime);
        // If the DataContext has since been cleared, for example by Dispose, the cast yields null
        // and nothing is loaded.
        ObservableCollection<ChangesetViewObject> data = changesetListView.DataContext as ObservableCollection<ChangesetViewObject>;
        if (data != null) {
          // CheckAccess is true only on the thread that owns the list; on any other thread the
          // results are not shown.
          if (changesetListView.CheckAccess()) {
            data.Clear();
            if (input.SearchEntries.Count > 0) {
              foreach (ISearchResultObject viewObject in input.SearchEntries) {
                data.Add(viewObject as ChangesetViewObject);
              }
              // Selects the first row, so that three results leave row 0 selected and Enter or the
              // context menu acts on it straight away.
              changesetListView.SetValue(Selector.SelectedIndexProperty, 0);
            }else {
              // An empty result shows the initial page with the no-change-sets message instead of
              // an empty list.
              searchView.SetInitialPage(FilesystemUIResources.NoChangeSets);
            }
          }
        }
      }finally {
        searchView.Cursor = null; // default cursor
      }
    }

    private void RefreshCollection(ChangeSetOperationEventArgs changeSets) {
      // Refresh progress goes to the status bar rather than a modal dialog, so the user is not
      // blocked while rows update.
      IProgressViewer vsViewer = new VsStatusbarProgressViewer(searchView, FilesystemUIResources.UpdatingSameOccurrences);
      OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]> runner = new OperationRunner<ChangeSetOperationEventArgs, ChangeSetSyncDTO[]>(vsViewer);
      runner.Run(this.RunUpdate, changeSets, this.UpdateComplete);
    }

    private ChangeSetSyncDTO[] RunUpdate(ChangeSetOperationEventArgs argument, IProgressMonitor monitor) {
      // 80%
      ChangeSetSyncDTO[] results = ChangeSetSearchData.GetChangeSets(argument.RepositoryURL, argument.ChangeSetIdList, argument.ContextType, argument.ContextItemId, new SubProgressMonitor(monitor, 80));
      return results;
    }

    private void UpdateComplete(ChangeSetOperationEventArgs argument, ChangeSetSyncDTO[] result, bool isCanceled, Exception error) {
      // The caption is restored before the cancel and error checks, so it is reset on every
      // outcome.
      searchView.SetLabelContent(FilesystemUIResources.SearchChangeSetsCaption);
      if (isCanceled) {
        return;
      }
      if (error != null) {
        ExceptionHandler.Handle(FilesystemUIResources.ChangeSets, FilesystemUIResources.ProblemComputingChangeSets, error);
        return;
      }
      // A null or empty result leaves the rows unchanged.
      if (result != null && result.Length > 0) {
        ObservableCollection<ChangesetViewObject> cs = changesetListView.DataContext as ObservableCollection<ChangesetViewObject>;
        if (cs != null) {
          if (changesetListView.CheckAccess()) {
            // key: change set id
            // value: changeset viewobject
            Hashtable table = new Hashtable();
            foreach (ChangesetViewObject viewObject in cs) {
              table[viewObject.ChangeSetID] = viewObject;
            }
            foreach (ChangeSetSyncDTO dto in result) {
              // DTOs whose change set is no longer listed, for example after a reload during the
              // fetch, are skipped.
              if (table.ContainsKey(dto.ChangeSetItemId)) { // need refresh
                ChangesetViewObject viewObject = table[dto.ChangeSetItemId] as ChangesetViewObject;
                UpdateViewObject(dto, viewObject);
              }
            }
          }
        }
      }
    }

    private void OnContextMenuOpening(object sender, ContextMenuEventArgs e) {
      FrameworkElement element = sender as FrameworkElement;
      if (element == null) {
        return;
      }
      ContextMenu contextMenu = element.ContextMenu;
      // get the selected item.
      Selection selectedWrapper;
      Selection csWrapper;
      // Both selections are null when nothing is selected.
      GetWrappers(out selectedWrapper, out csWrapper);
      // Contributions are looked up from the change-set wrappers but added to the menu with the
      // view-object selection.
      ContributedMenuItem[] menuItems = ContextMenuHelper.GetContextMenuItemContributions(csWrapper);
      ContextMenuHelper.ContributeItemsToContextMenu(selectedWrapper, menuItems, contextMenu);
    }

    private void OnDoubleClick(object sender, MouseButtonEventArgs e) {
      FrameworkElement element = sender as FrameworkElement;
      if (element == null) {
        return;
      }
      DependencyObject d = e.OriginalSource as DependencyObject;
      // Walks up the visual tree from the clicked element, so double clicks on headers, scroll
      // bars or empty space find no ListViewItem and are ignored.
      while (d != null && !(d is ListViewItem)) {
        d = VisualTreeHelper.GetParent(d);
      }
      if (d == null) {
        return;
      }
      RaiseEvent(sender);
    }

    /// <summary>
    /// Used as the drag manager's callback; items that are not change-set rows give null.
    /// </summary>
    public object GetChangetDragObject(object selectedItem) {
      if (selectedItem is ChangesetViewObject) {
        ChangesetViewObject viewObject = selectedItem as ChangesetViewObject;
        return new ChangeSetDragObject(viewObject.ChangeSetID, viewObject.RepositoryURL, viewObject.Comment);
      }
      return null;
    }

    private void OnKeyDown(object sender, KeyEventArgs e) {
      FrameworkElement element = sender as FrameworkElement;
      if (element == null) {
        return;
      }
      // Only Return triggers the same action as a double click.
      if (e.Key != Key.Return) {
        return;
      }
      RaiseEvent(sender);
    }

    private void RaiseEvent(object sender) {
      if (changesetListView.SelectedItems.Count > 0) {
        List<ISearchResultObject> items = new List<ISearchResultObject>();
        foreach (object selectedItem in changesetListView.SelectedItems) {
          if (selectedItem is ISearchResultObject) {
            items.Add(selectedItem as ISearchResultObject);
          }
        }
        if (items.Count > 0) {
          // The first item's repository URL is sent for the whole list, so two selected items from
          // different repositories are reported under the first one's URL.
          SearchResultsEventMediator.DefaultInstance.RaiseDoubleClickedEvent(sender, items[0].RepositoryURL, items);
        }
      }
    }

    private void HandleChangeSetsRefreshEvent(object sender, ChangeSetOperationEventArgs refreshedChangeSets) {
      // The DataContext is null after Dispose, so events arriving then are ignored.
      if (changesetListView.DataContext != null) {
        List<string> changeSetsToRefresh = GetChangeSetsToRefresh(refreshedChangeSets);
        if (changeSetsToRefresh.Count == 0) { // no changes
          return;
        }
        // A new event argument carries only the filtered IDs with the original repository URL, so
        // the fetch asks for listed change sets alone.
        RefreshCollection(new ChangeSetOperationEventArgs(refreshedChangeSets.RepositoryURL, changeSetsToRefresh));
      }
    }

    /// <summary>
    /// Keeps an ID only when a listed row has that ID and the row's repository equals the event's;
    /// for IDs A and B from repository R, with A listed under R and B under S, only A is returned.
    /// </summary>
    private List<string> GetChangeSetsToRefresh(ChangeSetOperationEventArgs refreshedChangeSets) {
      List<string> elementsToRefresh = new List<string>();
      ObservableCollection<ChangesetViewObject> cs = changesetListView.DataContext as ObservableCollection<ChangesetViewObject>;
      if (cs != null && cs.Count >0) {
        // key : changeset id
        // value : changeset viewobject
        Hashtable changesetTable = new Hashtable();
        foreach (ChangesetViewObject viewObject in cs) {
          changesetTable[viewObject.ChangeSetID] = viewObject;
        }
        foreach (String changeSetId in refreshedChangeSets.ChangeSetIdList) {
          if (changesetTable.ContainsKey(changeSetId)) {
            ChangesetViewObject viewObject = changesetTable[changeSetId] as ChangesetViewObject;
            if (viewObject != null &&
                viewObject.RepositoryURL.Equals(refreshedChangeSets.RepositoryURL)) {
              elementsToRefresh.Add(changeSetId);
            }
          }
        }
      }
      return elementsToRefresh;
    }

    /// <summary>
    /// Does nothing when either argument is null; otherwise it replaces the row's DTO, then
    /// recomputes the comment and icon from that DTO.
    /// </summary>
    private static void UpdateViewObject(ChangeSetSyncDTO elem, ChangesetViewObject viewObject) {
      if (elem == null || viewObject == null) {
        return;
      }
      viewObject.DTO = elem;
      viewObject.Comment = ChangeSetSearchData.GetChangeSetComment(elem);
      viewObject.SetIcon(ChangeSetSearchData.GetIconType(elem));
    }

    /// <summary>
    /// Builds two selections: one holds every selected change-set row, the other a wrapper only for
    /// rows whose DTO is a ChangeSetSyncDTO, so the wrapper selection can be shorter.
    /// </summary>
    private void GetWrappers(out Selection selectedWrapper, out Selection csWrapper) {
      selectedWrapper = null;
      csWrapper = null;
      if (changesetListView.SelectedItems.Count <= 0) {
        return;
      }
      
      List<ChangeSetWrapper> dataList = new List<ChangeSetWrapper>(changesetListView.SelectedItems.Count);
      List<ChangesetViewObject> viewList = new List<ChangesetViewObject>(changesetListView.SelectedItems.Count);
      foreach (object selectedItem in changesetListView.SelectedItems) {
        ChangesetViewObject viewObject = selectedItem as ChangesetViewObject;
        if (viewObject != null) {
          // search adapter results
          viewList.Add(viewObject);
          ChangeSetSyncDTO dto = viewObject.DTO as ChangeSetSyncDTO;
          if (dto != null) {
            // wrappers for int. commands
            List<WorkItemDataInChangeset> wiCsDatas = new List<WorkItemDataInChangeset>();
            // Each work item on the DTO becomes a WorkItemDataInChangeset; with none, the wrapper
            // gets an empty list rather than null.
            if (dto.WorkItems != null && dto.WorkItems.Length >0) {
              foreach (WorkItemSyncDTO workItem in dto.WorkItems) {
                WorkItemDataInChangeset wiCsData = new WorkItemDataInChangeset();
                wiCsData.Summary = workItem.Label;
                wiCsData.Id = workItem.Id;
                wiCsData.WorkItemItemId = workItem.WorkItemItemId;
                wiCsDatas.Add(wiCsData);                
              }
            }
			dataList.Add(new ChangeSetWrapper(viewObject.RepositoryURL, viewObject.WorkspaceItemId, dto.ComponentItemId, dto.ComponentName, dto.ChangeSetItemId, dto.ChangeSetComment, dto.AuthorContributorItemId, dto.AuthorContributorName, dto.LastChangeFormattedDate, null, WrapperContext.CLIENT, wiCsDatas));
          }
        }
      }
      // Both selections are created even when their lists are empty, for example when no selected
      // item is a change-set row.
      selectedWrapper = Selection.Create<ChangesetViewObject>(this, viewList);
      csWrapper = Selection.Create<ChangeSetWrapper>(this, dataList);
    }

  }
}
