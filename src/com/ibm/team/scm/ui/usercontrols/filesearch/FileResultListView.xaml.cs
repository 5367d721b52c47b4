/*
 * Shows file search results in a list. LoadResults clears the list and, when the input's
 * description matches ID, runs the search's Compute on a background OperationRunner behind a
 * progress dialog. WorkerCompleted then binds a sorted list of the entries as the list's
 * DataContext, or returns the search view to its initial page. The searchView given to the
 * constructor is shared state: its cursor, label, refresh timestamp and initial page are driven
 * from here, with the wait cursor set before the run and cleared in WorkerCompleted's finally
 * block. Context-menu, double-click and access-control handlers act on the current selection, and
 * a double-click on a file item fetches its remote copy in the background and opens it.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.exceptions;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WorkspaceDTO = com.ibm.team.filesystem.rest.client.core.WorkspaceDTO;

namespace com.ibm.team.scm.ui.usercontrols.filesearch
{
    /// <summary>
    /// Interaction logic for FileResultListView.xaml
    /// </summary>
    public partial class FileResultListView : SearchResultUserControl
    {
        /// <summary>
        /// Compared with ISearchInput.Description in LoadResults to decide whether an input belongs
        /// to this view, and also used as the title of the search progress dialog.
        /// </summary>
        public static string ID = "File";
        private readonly SearchView searchView;
        /// <summary>
        /// Set in the constructor, and released and nulled in Dispose, which relies on it having
        /// been set.
        /// </summary>
        private DragableListViewManager dragListManager = null;
        public FileResultListView(SearchView searchView)
        {
            InitializeComponent();
            this.searchView = searchView;
            // Merges the theme manager's resource dictionary into this control's theme dictionary
            // once, at construction.
            this.ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
            // Hands drag handling for fileListView to the manager, which calls GetDragObject back
            // for the item being dragged.
            this.dragListManager = new DragableListViewManager(fileListView, new DragableListViewManager.GetDragObject(GetDragObject));
        }

        public FileViewObject SelectedNode
        {
            get { return fileListView.SelectedItem as FileViewObject; }
        }

        /// <summary>
        /// Builds a new list on every get, keeping only selected items that are FileViewObject and
        /// skipping any others, so callers may change it freely.
        /// </summary>
        public List<FileViewObject> SelectedNodes
        {
            get
            {
                List<FileViewObject> selectedItems = new List<FileViewObject>(fileListView.SelectedItems.Count);
                foreach (object obj in fileListView.SelectedItems)
                {
                    FileViewObject fileObj = obj as FileViewObject;
                    if (fileObj != null)
                    {
                        selectedItems.Add(fileObj);
                    }
                }
                return selectedItems;
            }
        }

        public override void LoadResults(ISearchInput input)
        {
            // Clears previous results even when the input is for another view type, so a non-file
            // search leaves this list empty.
            fileListView.DataContext = new ObservableCollection<FileViewObject>(); // clean Results
            if (input.Description.Equals(ID))
            {
                // The wait cursor stays until WorkerCompleted resets it in its finally block.
                searchView.Cursor = Cursors.Wait;
                FetchAndLoadResults(input);
            }
        }

        public override void Dispose()
        {
            this.fileListView.DataContext = null;
            this.dragListManager.Dispose();
            this.dragListManager = null;
            base.Dispose();
        }

        private void FetchAndLoadResults(ISearchInput input)
        {
            // Remove timestamp
            searchView.ClearRefreshTimeStamp();

            // The runner calls WorkerRun in the background and then passes the same input to
            // WorkerCompleted; WorkerRun always returns null, so results are read from
            // input.SearchEntries, not from result.
            IProgressViewer progressViewer = new ProgressMonitorDialog(searchView, ID);
            OperationRunner<ISearchInput, Object> operationRunner = new OperationRunner<ISearchInput, Object>(progressViewer);
            operationRunner.Run(WorkerRun, input, WorkerCompleted);
        }

        private Object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            // Fills the input's SearchEntries as a side effect, and WorkerCompleted reads them
            // from there.
            arg.Compute(monitor);
            return null;
        }

        private void WorkerCompleted(ISearchInput input, Object result, bool isCancelled, Exception error)
        {
            try
            {
                // Cancellation and a null input both fall back to the initial page, and the
                // finally block still clears the cursor.
                if (isCancelled || input == null)
                {
                    searchView.SetInitialPage();
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.FetchingFiles, SCMUILibraryResources.ErrorFetchingFiles, error);
                    searchView.SetInitialPage();
                    return;
                }
                // Results are bound only when this runs on the list's dispatcher thread; the label
                // and timestamp below are updated either way.
                if (fileListView.CheckAccess())
                {
                    if (input.SearchEntries != null && input.SearchEntries.Count > 0)
                    {
                        List<FileViewObject> fileList = new List<FileViewObject>();
                        foreach (ISearchResultObject resultObject in input.SearchEntries)
                        {
                            // The as cast turns any entry that is not a FileViewObject into a null
                            // element of the list.
                            fileList.Add(resultObject as FileViewObject);
                        }
                        // Orders by file name, then by path; for example, b.txt in /a sorts before
                        // b.txt in /z, and both come after a.txt.
                        fileList.Sort(new SortFileList());
                        fileListView.DataContext = fileList;
                    }
                    else
                    {
                        searchView.SetInitialPage(SCMUILibraryResources.NoFiles);
                    }
                }
                searchView.SetLabelContent(SCMUILibraryResources.FileTitle);
                searchView.UpdateRefreshTimeStamp(DateTime.Now.ToLocalTime());
            }
            finally
            {
                searchView.Cursor = null; // reset Cursor
            }
        }

        //Drag and Drop helper method
        public object GetDragObject(object selectedItem)
        {
            if (selectedItem is FileViewObject)
            {
                Wrapper wrapper = ((FileViewObject)selectedItem).compWrapper;
                FileViewObject fileObject = selectedItem as FileViewObject;
                WorkspaceDTO workspaceDTO = fileObject.DTO as WorkspaceDTO;
            }
            return null;
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Dynamically contribute to the context menu.
            FrameworkElement feSender = sender as FrameworkElement;
            if (feSender == null)
            {
                return;
            }
            ContextMenu menu = feSender.ContextMenu;
            if (menu == null)
            {
                menu = new ContextMenu();
                feSender.ContextMenu = menu;
            }
            // Direct cast, so a selected item of another type throws InvalidCastException; with
            // nothing selected, the menu is left as it is.
            FileViewObject selectedItem = (FileViewObject)fileListView.SelectedItem;
            if (selectedItem != null)
            {
                Wrapper wrapper = selectedItem.Wrapper;
                if (wrapper != null)
                {
                    // Contributes items for the one selected wrapper, so an item without a Wrapper
                    // adds nothing to the menu.
                    ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, wrapper), menu);
                }
            }
        }

        protected void ChangeAccessControl(object sender, RoutedEventArgs e)
        {
            // Collects the selected files and hands them to the access-permission handler behind a
            // progress dialog; marking the event handled stops it from bubbling further.
            List<FileViewObject> itemsToChange = this.SelectedNodes;
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(this, SCMUILibraryResources.FETCHING);
            HandleChangeAccessControl(itemsToChange, viewer);
            e.Handled = true;
        }

        private static void HandleChangeAccessControl(List<FileViewObject> selectedItems, IProgressViewer viewer)
        {
            // One argument object per selected item, each listing only that item as its
            // versionable, so two selected files give two entries even when they share a
            // repository and component.
            List<ReadAccessHandlerArguments> readAccessHandlerArgs = new List<ReadAccessHandlerArguments>();
            foreach (FileViewObject item in selectedItems)
            {
                ReadAccessHandlerArguments args = new ReadAccessHandlerArguments();
                args.repositoryURL = item.RepositoryURL;
                args.componentID = item.ComponentId;
                VersionableInfo info = new VersionableInfo();
                info.ItemID = item.ItemId;
                info.Type = item.ObjectType;
                args.versionables = new List<VersionableInfo>() { info };
                readAccessHandlerArgs.Add(args);
            }
            OperationRunner<List<ReadAccessHandlerArguments>, List<ScmVersionablePermissionsResult>> operationRunner = new OperationRunner<List<ReadAccessHandlerArguments>, List<ScmVersionablePermissionsResult>>(viewer);
            operationRunner.Run(AccessPermissionHandler.HandleAccessOperationMultipleSelectionRun, readAccessHandlerArgs,
                AccessPermissionHandler.HandleAccessOperationMultipleSelectionRunCompleted);
        }

        /// <summary>
        /// Returns both selections as null when nothing is selected. Otherwise selectedWrapper
        /// holds every selected FileViewObject, while wsWrapper holds only their non-null Wrapper
        /// values and can be shorter or empty.
        /// </summary>
        private void GetWrappers(out Selection selectedWrapper, out Selection wsWrapper)
        {
            selectedWrapper = null;
            wsWrapper = null;
            if (fileListView.SelectedItems.Count < 1)
            {
                return;
            }
            // Process selected items
            List<FileViewObject> wrappers = new List<FileViewObject>(fileListView.SelectedItems.Count);
            List<Wrapper> wsWrappers = new List<Wrapper>(fileListView.SelectedItems.Count);
            foreach (object obj in fileListView.SelectedItems)
            {
                FileViewObject wrapper = obj as FileViewObject;
                if (wrapper != null)
                {
                    wrappers.Add(wrapper);
                    if (wrapper.Wrapper != null)
                    {
                        Wrapper itemWrapper = wrapper.Wrapper;
                        wsWrappers.Add(itemWrapper);
                    }
                }
            }
            selectedWrapper = Selection.Create(this, wrappers);
            wsWrapper = Selection.Create(this, wsWrappers);
        }

        private void OnMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            FileViewObject selectedItem = (FileViewObject)fileListView.SelectedItem;
            // Only items of type FILE are opened; other types leave the event unhandled.
            if (selectedItem != null && selectedItem.ObjectType.Equals(FileViewObject.ItemType.FILE))
            {
                IProgressViewer viewer = new ProgressMonitorDialog(this, SCMUILibraryResources.OpeningFile);
                try
                {
                    OperationRunner<FileViewObject, Object> runner = new OperationRunner<FileViewObject, Object>(viewer);
                    runner.Run(OpenRemoteFile, selectedItem, RunCompleted);
                }
                catch (Exception ex)
                {
                    // This catch covers failures while starting the runner; errors raised inside
                    // OpenRemoteFile arrive in RunCompleted instead.
                    ExceptionHandler.Handle(SCMUILibraryResources.CompareEditor, SCMUILibraryResources.GenericErrorOpeningFile, ex);
                }
                e.Handled = true;
            }
        }

        private Object OpenRemoteFile(FileViewObject selectedItem, IProgressMonitor monitor)
        {
            var fsClient = FilesystemClient.DefaultInstance;
            string uri = selectedItem.repository.ConnectionInfo.ConnectURI;
            var repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(uri);
            // Two units of work: one is reported before the download, and Done in the finally
            // block closes the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.OpeningRemoteFile, 2);
            try
            {
                monitor.Worked(1);
                // Download progress goes to a NullProgressMonitor, so the dialog does not show it;
                // the returned URI is what the file-open utility opens.
                string remoteFileURI = fsClient.GetRemoteFile(repo, selectedItem.workspaceId, selectedItem.ComponentId, selectedItem.ItemId, selectedItem.FileItem.StateId, selectedItem.FileName, new SubProgressMonitor(new NullProgressMonitor(), 2));
                // Cancellation is checked after the download but before opening, so a cancelled
                // run does not open the file.
                ProgressMonitorUtil.CheckCancel(monitor);
                ScmClientUIEnvironment.CurrentFileOpenUtility.OpenFile(remoteFileURI, false);
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        private void RunCompleted(FileViewObject arg, Object result, bool cancelled, Exception error)
        {
            if (cancelled)
            {
                return;
            }
            // A missing default editor is shown as an information message instead of being passed
            // to the error handler.
            if (error is DefaultEditorNotFoundException)
            {
                MessageDialog.Info(SCMUILibraryResources.OpenFile, SCMUILibraryResources.DefaultEditorNotFound);
                return;
            }
            if (error != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.OpenFile, SCMUILibraryResources.GenericErrorOpeningFile, error);
            }
        }

        public class SortFileList : IComparer<FileViewObject>
        {
            public int Compare(FileViewObject obj1, FileViewObject obj2)
            {
                if (obj1 != null && obj2 != null)
                {
                    // Compares file names first and uses the path only to break ties, with
                    // String.Compare's culture-sensitive ordering.
                    int result = String.Compare(obj1.FileName, obj2.FileName);
                    if (result == 0)
                    {
                        return String.Compare(obj1.Path, obj2.Path);
                    }
                    return result;
                }
                return -1;
            }
        }
    }
}
