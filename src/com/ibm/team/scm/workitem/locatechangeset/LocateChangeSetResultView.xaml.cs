/*
 * Shows locate-change-set search results as a tree and gives its nodes context menus. LoadResults
 * accepts only inputs described as "LCS", sets a wait cursor, and runs the input's Compute through
 * an OperationRunner with a progress dialog. On completion, the result items are copied into
 * ViewDataContext, which becomes the tree's data context. On cancel or error, the search view
 * returns to its initial page instead. Right-clicking selects the node under the mouse, so the
 * menu that opens next applies to that node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.ui.search;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.client;
using System.Windows.Input;
using System.Windows;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    ///<summary>
    /// Interaction logic for LocateChangeSetResultView.xaml
    ///</summary>
    public partial class LocateChangeSetResultView : SearchResultUserControl
    {
        /// <summary>
        /// Used both as the description that LoadResults matches and as the id given to the
        /// progress dialog.
        /// </summary>
        public static String ID = "LCS";
        private readonly SearchView searchView;

        ///<summary>
        /// Tree view data context
        ///</summary>
        public ObservableCollection<ResultViewTreeItem> ViewDataContext = new ObservableCollection<ResultViewTreeItem>();

        /// <summary>
        /// Search result user control
        /// </summary>
        /// <param name="searchView">search view</param>
        public LocateChangeSetResultView(SearchView searchView)
        {
            this.InitializeComponent();
            this.searchView = searchView;
        }

        /// <summary>
        /// Tree view mouse button right click handler
        /// </summary>
        /// <param name="sender">the source</param>
        /// <param name="e">event arguments</param>
        private void TreeView_ResultTree_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element to its tree item; a click outside any item leaves
            // the selection unchanged.
            TreeViewItem treeItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (treeItem != null)
            {
                treeItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Tree view context menu opening handler
        /// </summary>
        /// <param name="sender">the source</param>
        /// <param name="e">event arguments</param>
        private void TreeView_ResultTree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement focus = sender as FrameworkElement;
            if (focus == null)
            {
                return;
            }
            // The previous menu is cleared first, so no menu shows when the checks below fail.
            focus.ContextMenu = null;
            List<object> list = TreeView_ResultTree.GetSelectedItems();
            Selection selection = null;
            if (list.Count > 0)
            {
                List<object> entries = new List<object>();
                HashSet<ResultTreeItemType> types = new HashSet<ResultTreeItemType>();
                foreach (object item in list)
                {
                    ResultViewTreeItem treeItem = item as ResultViewTreeItem;
                    if (treeItem != null)
                    {
			            types.Add(treeItem.Type);
                        if (treeItem.Wrapper != null)
                        {
                            entries.Add(treeItem.Wrapper);
                        }
                    }
                }
                // A menu is built only when every selected node has the same type and at least one
                // carries a wrapper. For example, selecting a stream and a baseline gives two
                // types, so no menu appears.
                if (types.Count == 1 && entries.Count > 0)
                {
                    ContextMenu contextmenu = new ContextMenu();
                    focus.ContextMenu = contextmenu;
                    // The selection holds the wrappers, not the tree items.
                    selection = Selection.Create(this, entries);
                    ContextMenuHelper.ContributeItemsToContextMenu(selection, contextmenu);
                }
            }
        }

        /// <summary>
        /// Load search result
        /// </summary>
        /// <param name="input">inputs</param>
        public override void LoadResults(ISearchInput input)
        {
            // Inputs for other result views are ignored, and the cursor is left unchanged.
            if (input.Description.Equals(ID))
            {
                // Reset to null in WorkerCompleted's finally block, whatever the outcome.
                searchView.Cursor = Cursors.Wait;
                FetchAndLoadResults(input);
            }
        }

        /// <summary>
        ///dispose
        /// </summary>
        public override void Dispose()
        {
            // Detaching the data context before base disposal drops the tree's binding to the
            // result collection.
            TreeView_ResultTree.DataContext = null;
            base.Dispose();
        }

        /// <summary>
        /// Fetch and load result
        /// </summary>
        /// <param name="input">search inputs</param>
        private void FetchAndLoadResults(ISearchInput input)
        {
            IProgressViewer viewer = new ProgressMonitorDialog(searchView, ID);
            OperationRunner<ISearchInput, object> runner = new OperationRunner<ISearchInput, object>(viewer);
            // WorkerRun does the search through Compute and returns null. Results are read from
            // input.SearchEntries in WorkerCompleted instead of from the result argument.
            runner.Run(WorkerRun, input, WorkerCompleted);
        }

        /// <summary>
        /// WorkerRun
        /// </summary>
        /// <param name="arg">parameter information</param>
        /// <param name="monitor">monitor</param>
        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            arg.Compute(monitor);
            return null;
        }

        /// <summary>
        /// WorkerCompleted
        /// </summary>
        /// <param name="input">search input information</param>
        /// <param name="result">operation result</param>
        /// <param name="isCancelled">isCancelled or not</param>
        /// <param name="error">exception error</param>
        private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
        {
            try
            {
                // check if the action is cancelled
                if (isCancelled)
                {
                    // Both the cancel and error paths return early; the finally block still clears
                    // the wait cursor.
                    searchView.SetInitialPage();
                    return;
                }
                // check if exception occurs
                if (error != null)
                {
                    ExceptionHandler.Handle(FilesystemClientResourceUtil.LocateChangesetEditorTitle, FilesystemClientResourceUtil.LocateChangesetEditorShowResultError, error);
                    searchView.SetInitialPage();
                    return;
                }
                searchView.SetLabelContent(FilesystemClientResourceUtil.LocateChangesetEditorTitle);
                // provide result
                ViewDataContext.Clear();
				// Entries that are not ResultViewTreeItem are skipped. Empty input leaves an empty
				// collection bound to the tree.
				if (input.SearchEntries.Count > 0)
				{
					foreach (ISearchResultObject entry in input.SearchEntries)
					{
                        if (entry is ResultViewTreeItem)
                        {
                            ViewDataContext.Add(entry as ResultViewTreeItem);
                        }
					}
                } 
				// The same collection instance is assigned each time; it was cleared and refilled
				// above.
				TreeView_ResultTree.DataContext = ViewDataContext;
            }
            finally
            {
                // remove the busy-cursor
                searchView.Cursor = null;
            }
        }
    }
}
