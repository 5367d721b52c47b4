/*
 * Shows snapshot search results in a list view and supplies drag data and context menus for the
 * selected snapshots. LoadResults resets the list and starts a background fetch only when the
 * input's Description matches ID. The fetch runs the input's Compute under a progress dialog.
 * WorkerCompleted then copies the entries into the list on the UI thread. The search view's wait
 * cursor is set before the fetch and cleared in WorkerCompleted, whatever the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.ibm.team.filesystem.ui.resources;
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
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.common.wrappers;
using scm=com.ibm.team.scm;

namespace com.ibm.team.filesystem.ui.searchui
{
	/// <summary>
	/// Interaction logic for SnapshotResultListView.xaml
	/// </summary>
	public partial class SnapshotResultListView : SearchResultUserControl
	{
		public static string ID = "Snapshot";
		private DragableListViewManager dragListManager;
		private SearchView searchView;
		
		public SnapshotResultListView(SearchView searchView)
		{
			InitializeComponent();
			this.searchView = searchView;
			this.ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
			// The drag manager calls GetDragObjects to build the payload from the current
			// selection.
			dragListManager = new DragableListViewManager(snapshotListView, GetDragObjects);
		}
		
		public override void LoadResults(ISearchInput input)
		{
			// A fresh empty collection is bound on every call, so non-matching inputs leave an
			// empty list.
			snapshotListView.DataContext = new ObservableCollection<SnapshotViewObject>();
			if(input.Description.Equals(ID))
			{
				// The wait cursor is set only for a fetch; WorkerCompleted clears it.
				searchView.Cursor = System.Windows.Input.Cursors.Wait;
				FetchAndLoadResults(input);
			}
		}
		
		public override void Dispose()
		{
			snapshotListView.DataContext = null;
			// Both the bound collection and the drag manager are released before the base class is
			// disposed.
			dragListManager.Dispose();
			dragListManager = null;
			base.Dispose();
		}
		
		private void FetchAndLoadResults(ISearchInput input)
		{
			searchView.ClearRefreshTimeStamp();
			UpdateCaption(input);
			// WorkerRun runs with the progress dialog, and WorkerCompleted receives its outcome
			// afterwards.
			OperationRunner<ISearchInput, Object> runner = new OperationRunner<ISearchInput, Object>(new ProgressMonitorDialog(searchView, ID));
			runner.Run(WorkerRun, input, WorkerCompleted);
		}
		
		private void UpdateCaption(ISearchInput input)
		{
			// The input must be a SnapshotSearchData, because the `as` cast is dereferenced at
			// once; an empty workspace name gives the plain caption.
			String workspaceName = (input as SnapshotSearchData).GetWorkspaceName();
			String label = String.IsNullOrEmpty(workspaceName)?FilesystemUIResourceUtil.SearchSnapshotsCaption:String.Format(FilesystemUILibraryResources.SnapshotSearchCaption, FilesystemUIResourceUtil.SearchSnapshotsCaption ,workspaceName);
			searchView.SetLabelContent(label);
		}
		
		private Object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
		{
			// Compute fills input.SearchEntries; the return value is unused by WorkerCompleted.
			arg.Compute(monitor);
			return null;
		}
		
		private void WorkerCompleted(ISearchInput input, Object result, bool isCancelled, Exception error)
		{
			try
			{
				// A cancelled or failed fetch returns the view to its initial page, and the
				// finally block still clears the cursor.
				if(isCancelled)
				{
					searchView.SetInitialPage();
					return;
				}
				if(error != null)
				{
					ExceptionHandler.Handle(FilesystemUILibraryResources.FetchingSnapshots, FilesystemUILibraryResources.ErrorFetchingSnapshots, error);
					searchView.SetInitialPage();
					return;
				}
				ObservableCollection<SnapshotViewObject> collection = snapshotListView.DataContext as ObservableCollection<SnapshotViewObject>;
				// The list is filled only when its bound collection exists and this runs on the
				// list's thread; the refresh time stamp is updated either way.
				if(collection != null && snapshotListView.CheckAccess())
				{
					collection.Clear();
					if (input.SearchEntries.Count > 0)
					{
						foreach (var entry in input.SearchEntries)
							collection.Add(entry as SnapshotViewObject);
					}
					else
					{
						searchView.SetInitialPage(FilesystemUILibraryResources.NoSnapshots);
					}
				}
				searchView.UpdateRefreshTimeStamp(CurrentTime);
				// Selects the first row, if there is one.
				snapshotListView.SetValue(Selector.SelectedIndexProperty, 0);
					
			}finally{
				searchView.Cursor = null;
			}
		}
		
		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// Marked handled before the checks, so the default menu is suppressed even when no
			// menu is built.
			e.Handled = true;
			FrameworkElement fw = sender as FrameworkElement;
			if(fw == null)
			{
				return;
			}
			if(this.snapshotListView.SelectedItems.Count == 0)
			{
				return;
			}
			SnapshotViewObject snapshotVO = this.snapshotListView.SelectedItems[0] as SnapshotViewObject;
			if(snapshotVO == null)
			{
				return;
			}
			
			ContextMenu menu = new ContextMenu();
			Selection selectedWrapper = null;
			Selection wsWrapper = null;
			GetWrappers(out selectedWrapper, out wsWrapper);
			
			// Contributions are looked up from the snapshot wrappers but applied with the
			// selection of view objects.
			ContributedMenuItem[] items = ContextMenuHelper.GetContextMenuItemContributions(wsWrapper);
			ContextMenuHelper.ContributeItemsToContextMenu(selectedWrapper, items, menu);
			menu.IsEnabled = true;
			menu.IsOpen = true;
			fw.ContextMenu = menu;
		}
		
		private void GetWrappers(out Selection selectedWrapper, out Selection wsWrapper)
		{
			selectedWrapper = null;
			wsWrapper = null;
			
			// With nothing selected, both outputs stay null.
			if(this.snapshotListView.SelectedItems.Count <= 0)
			{
				return ;
			}
			List<SnapshotViewObject> snapshots = new List<SnapshotViewObject>(this.snapshotListView.SelectedItems.Count);
			List<Wrapper> wrappers = new List<Wrapper>(this.snapshotListView.SelectedItems.Count);
			
			foreach(object o in this.snapshotListView.SelectedItems)
			{
				SnapshotViewObject ws = o as SnapshotViewObject;
				if(ws != null)
				{
					
					snapshots.Add(ws);
					// Only view objects whose DTO is an ScmSnapshot get a wrapper, so wsWrapper
					// can hold fewer entries than selectedWrapper.
					scm.rich.rest.dto.ScmSnapshot ics = ws.DTO as scm.rich.rest.dto.ScmSnapshot;
					if(ics != null)
					{
						Wrapper wsWrapper1 = new SnapshotWrapper(ws.RepositoryURL,ws.ParentDTO,ics);
						wrappers.Add(wsWrapper1);
					}
				}
			}
			
			selectedWrapper = Selection.Create<SnapshotViewObject>(this, snapshots);
			wsWrapper = Selection.Create<Wrapper>(this, wrappers);
		}
		
		private bool GetDragObjects(IList selectedItems, out List<RTCDragObject> dragObjects)
		{
			dragObjects = new List<RTCDragObject>();
			
			foreach (SnapshotViewObject snapshot in selectedItems.OfType<SnapshotViewObject>())
			{
				if (snapshot != null)
				{
					SnapshotViewObject snapshotVO = snapshot;
					scm.rich.rest.dto.ScmSnapshot ics = snapshotVO.DTO as scm.rich.rest.dto.ScmSnapshot;
					if (ics != null)
					{
						dragObjects.Add(new SnapshotDragObject(ics.ItemId,
										snapshotVO.RepositoryURL,
										ics.Name));
					}
				}
			}
			// Dragging proceeds only when at least one selected item carries an ScmSnapshot DTO.
			return dragObjects.Count > 0;
		}
	}
}
