/*
 * A WPF page that shows a repository file tree for a ParmsRepositoryFileBrowser input and handles
 * what the user does with it. LoadResult builds a new RepositoryFileTree, binds it to grid1 and
 * raises LoadedFileBrowser; Refresh does the same again with the cached input. The mouse-down
 * handlers move the selection onto the clicked TreeViewItem, so the context menu and double click
 * act on that item. Double-clicking a file fetches it through an OperationRunner, and FileOpened
 * is raised with the local path. ChangeAccessControl builds read-access arguments for the selected
 * items and runs the permissions operation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.repository.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.repository.common;

using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.ui.usercontrols.filebrowser
{
    public partial class FileBrowserListViewPage : UserControl
    {
        /// <summary>
        /// Replaced on every LoadResult, and null until the first one, which
        /// UpdateComponentLockStatus depends on.
        /// </summary>
        private RepositoryFileTree repositoryTree;
        //caching the current input
        private ParmsRepositoryFileBrowser currentInput;

        public event EventHandler<EventArgs> OnSelectionChanged_RepositoryTreeView;
        public event EventHandler<EventArgs> LoadedFileBrowser;

        public void OnLoadedFileBrowser()
        {
            if( LoadedFileBrowser != null )
            {
                LoadedFileBrowser( this, new EventArgs() );
            }
        }


        /// <summary>
        /// Null when nothing is selected or the selected item is not a RepositoryItemViewModel.
        /// </summary>
        public RepositoryItemViewModel SelectedNode
        {
            get
            {
                return repositoryTreeView.SelectedItem as RepositoryItemViewModel;
            }
        }

        /// <summary>
        /// Drops selected entries that are not RepositoryItemViewModel, so the list can be shorter
        /// than the selection.
        /// </summary>
        public List<RepositoryItemViewModel> SelectedNodes
        {
            get
            {
                var selected = repositoryTreeView.GetSelectedItems();
                var ret = new List<RepositoryItemViewModel>( selected.Count );
                foreach( var item in selected )
                {
                    if( item is RepositoryItemViewModel )
                    {
                        ret.Add( item as RepositoryItemViewModel);
                    }
                }
                return ret;
            }
        }

        public FileBrowserListViewPage()
        {
            InitializeComponent();

            //need to add the current theme into view dictionaky
            this.ThemeResourceDictionary.MergedDictionaries.Add( ClientEnvironment.ThemeManager.GetResourceDictionary() );

            //sorting
            repositoryTreeView.Items.SortDescriptions.Clear();
            // The sort descriptions are cleared first, so the tree is ordered only by the
            // GroupAndName property, ascending.
            SortDescription name = new SortDescription( "GroupAndName", System.ComponentModel.ListSortDirection.Ascending );
            repositoryTreeView.Items.SortDescriptions.Add( name );
        }

        /// <summary>
        /// The old tree's event listeners are unregistered before the tree is replaced, so the old
        /// tree stops receiving events.
        /// </summary>
        public void LoadResult( ParmsRepositoryFileBrowser input )
        {
            this.currentInput = input;
            if( repositoryTree != null )
            {
                repositoryTree.UnregisterEventListeners();
            }
            this.repositoryTree = new RepositoryFileTree();
            repositoryTree.InitializeTree( input );

            grid1.DataContext = repositoryTree;


            // Listeners run after the new tree is bound, so they see the new DataContext.
            OnLoadedFileBrowser();

            input.LockedItemsCache.ClearCache();
        }

        /// <summary>
        /// Does nothing before the first LoadResult, because the input is cached there.
        /// </summary>
        public void Refresh()
        {
            if( currentInput != null )
            {
                LoadResult( currentInput );
            }            
        }

        #region Event Handling (context menu, double click)

        private void OnContextMenuOpening( object sender, ContextMenuEventArgs e )
        {
            FrameworkElement element = sender as FrameworkElement;
            if( element == null )
            {
                return;
            }

            var selection = repositoryTreeView.GetSelectedItems();
            // With an empty selection the element's current menu is left as it is.
            if( selection.Count == 0 )
            {
                return;
            }

            ContextMenu contextMenu = element.ContextMenu;
            if( contextMenu == null )
            {
                contextMenu = new ContextMenu();
                element.ContextMenu = contextMenu;
            }

            var actualSelection = new List<object>( selection.Count );

            //check the selection to make sure all of them are in the same type
            var types = new HashSet<RepositoryItemType>();
            // Items that are not view models are skipped; a view model with a null Wrapper still
            // adds its type but is not passed to the contributors.
            foreach( var item in selection )
            {
                var repoItem = item as RepositoryItemViewModel;
                if( repoItem != null )
                {
                    types.Add( repoItem.ItemType );
                    Wrapper wrapper = repoItem.Wrapper;
                    if( wrapper != null )
                    {
                        actualSelection.Add( wrapper );
                    }
                }
            }

            //user has selected items with different type
            if( types.Count != 1 )
            {
                //clear the selection actual selection so the contributions can only applied to the editors
                actualSelection.Clear();

                //disable the rest of the selections
                contextMenu = new ContextMenu();
                // types.Count is 0 when no selected item was a view model and 2 or more for a mix
                // such as a file and a folder; in both cases a fresh, empty menu replaces the old
                // one.
                element.ContextMenu = contextMenu;
            }

            //create selection object and pass it to the registry
            ContextMenuHelper.ContributeItemsToContextMenu(
                Selection.Create<Object>( this, actualSelection ), null, contextMenu );

            //if the contributions are empty, make sure no context menu is shown

            if( contextMenu.Items == null || contextMenu.Items.Count == 0 )
            {
                // Setting the menu to null stops WPF from opening an empty menu; the next opening
                // creates a new menu.
                element.ContextMenu = null;
            }
        }

        private void OnMouseDoubleClick( object sender, RoutedEventArgs e )
        {
            // This is a direct cast, so it throws if the selected item is some other type; only
            // FILE items go further.
            RepositoryItemViewModel selectedRepoItem = (RepositoryItemViewModel)repositoryTreeView.SelectedItem;
            if( selectedRepoItem != null &&
                selectedRepoItem.ItemType.Equals( RepositoryItemType.FILE ) )
            {
                //get the file data 
                FileBrowserArguments arg = FileBrowserHandlerUtil.CreateArgument( selectedRepoItem.Input, selectedRepoItem );
                // When no valid arguments can be built, the method returns quietly and the event
                // is not marked handled.
                if( arg == null || !arg.areArgsValid() )
                {
                    return;
                }

                IProgressViewer viewDialog = new ProgressMonitorDialog( this, SCMUILibraryResources.OpeningFile );

                //parameter is passed to the task
                try
                {
                    OperationRunner<FileBrowserArguments, object> runner = new OperationRunner<FileBrowserArguments, object>( viewDialog );
                    // OpenRemoteFile runs with arg, and RunCompleted receives its outcome; the
                    // catch only covers exceptions thrown while the run is being started.
                    runner.Run( OpenRemoteFile, arg, RunCompleted );
                }
                catch( Exception ex )
                {
                    ExceptionHandler.Handle( SCMUILibraryResources.CompareEditor, SCMUILibraryResources.GenericErrorOpeningFile, ex );
                }

                // Marked handled only for file items; other double clicks keep their default
                // behaviour, such as expanding the node.
                e.Handled = true;
            }
        }

        /// <summary>
        /// handler for mouse down event, used for highlighting selected item.
        /// </summary>
        private void OnMouseRightButtonDown( object sender, RoutedEventArgs e )
        {
            // we need to set selected TreeViewItem
            DependencyObject obj = e.OriginalSource as DependencyObject;
            // Walks up the visual tree from the clicked element to the TreeViewItem that contains
            // it; a click outside any item ends with null and leaves the selection unchanged.
            while( obj != null && !( obj is TreeViewItem ) )
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent( obj );
            }

            if( obj is TreeViewItem )
            {
                ( obj as TreeViewItem ).IsSelected = true;
            }
            // The event is marked handled even when no item was found.
            e.Handled = true;
        }

        /// <summary>
        /// handler for mouse down event, used for highlighting selected item.
        /// </summary>
        private void OnMouseLeftButtonDown( object sender, RoutedEventArgs e )
        {
            // we need to set selected TreeViewItem
            DependencyObject obj = e.OriginalSource as DependencyObject;
            // Same walk as the right-button handler, so a left click also selects the item under
            // the pointer.
            while( obj != null && !( obj is TreeViewItem ) )
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent( obj );
            }

            if( obj is TreeViewItem )
            {
                ( obj as TreeViewItem ).IsSelected = true;
            }
            e.Handled = true;
        }


        /// <summary>
        /// Works on SelectedNodes, so selected entries that are not view models are ignored.
        /// </summary>
        protected void ChangeAccessControl( object sender, RoutedEventArgs e )
        {
            var selection = this.SelectedNodes;
            IProgressViewer viewDialog = new ProgressMonitorDialog( this, SCMUILibraryResources.FETCHING );
            HandleChangeAccessControl( selection, viewDialog );
            e.Handled = true; //don't need to expand or anything else
        }
        #endregion

        /// <summary>
        /// Builds one ReadAccessHandlerArguments per selected item, each holding a single
        /// VersionableInfo, and runs the whole list as one multiple-selection operation.
        /// </summary>
        private static void HandleChangeAccessControl( List<RepositoryItemViewModel> selectedItems, IProgressViewer viewer )
        {
            List<ReadAccessHandlerArguments> argumentArray = new List<ReadAccessHandlerArguments>();
            foreach (RepositoryItemViewModel itemViewModel in selectedItems)
            {
                if (itemViewModel.ItemType != RepositoryItemType.FILE && itemViewModel.ItemType != RepositoryItemType.FOLDER
                    && itemViewModel.ItemType != RepositoryItemType.SYM_LINK )
                {
                    // One item that is not a file, folder or symbolic link cancels everything; for
                    // example, a file together with a component runs no operation at all.
                    return;
                }
                ReadAccessHandlerArguments args = new ReadAccessHandlerArguments();
                args.repositoryURL = itemViewModel.Input.repository.ConnectionInfo.RepositoryURI;
                args.componentID = itemViewModel.ComponentId;
                VersionableInfo infoItem = new VersionableInfo();
                infoItem.ItemID = itemViewModel.ItemId;
                infoItem.Type = itemViewModel.ItemType.ToString();
                args.versionables = new List<VersionableInfo>{ infoItem };
                // Only folders get a parent seed, which is the input's workspace id with the type
                // "workspace".
                if (itemViewModel.ItemType == RepositoryItemType.FOLDER)
                {
                    args.parentSeed_ItemID = itemViewModel.Input.WorkspaceId;
                    args.parentSeed_Type = "workspace";

                    if (itemViewModel.Input.Workspace != null && itemViewModel.Input.Workspace.Workspace != null)
                    {
                        // The seed URL comes from the workspace wrapper when one is present, and
                        // otherwise from the connection of the input repository.
                        args.parentSeed_repoUrl = ((Wrapper)itemViewModel.Input.Workspace).RepositoryURL;
                    }

                    else
                    {
                        args.parentSeed_repoUrl = itemViewModel.Input.repository.ConnectionInfo.RepositoryURI;
                    }
                }
                argumentArray.Add(args);
            }
            // An empty selection still reaches the runner, with an empty argument list.
            OperationRunner<List<ReadAccessHandlerArguments>, List<com.ibm.team.scm.rich.rest.dto.ScmVersionablePermissionsResult>> runner = new OperationRunner<List<ReadAccessHandlerArguments>, List<com.ibm.team.scm.rich.rest.dto.ScmVersionablePermissionsResult>>(viewer);
            runner.Run(AccessPermissionHandler.HandleAccessOperationMultipleSelectionRun,
                       argumentArray,
                       AccessPermissionHandler.HandleAccessOperationMultipleSelectionRunCompleted);
        }

        public void UpdateComponentLockStatus( string componentId )
        {
            // Assumes LoadResult has already run; all component entries with a matching id refresh
            // their lock status.
            foreach( var item in repositoryTree.FileBrowser )
            {
                if( item.ItemType == RepositoryItemType.COMPONENT &&
                    item.ComponentId.Equals( componentId ) )
                {
                    item.UpdateLockStatus();
                }
            }
        }

        public class FileOpenedArgs : EventArgs
        {
            public string fileName;
            public FileOpenedArgs( string fileName )
            {
                this.fileName = fileName;
            }
        }
        public event EventHandler<FileOpenedArgs> FileOpened;
        /// <summary>
        /// Raised by OpenRemoteFile with the local path of the file that was fetched.
        /// </summary>
        public void OnOpenFile( string fileName )
        {
            if( FileOpened != null )
            {
                FileOpened( this, new FileOpenedArgs( fileName ) );
            }
        }

        /// <summary>
        /// Fetches the remote file and raises FileOpened with the local file path
        /// </summary>
        private object OpenRemoteFile( FileBrowserArguments args, IProgressMonitor monitor )
        {
            FilesystemClient client = FilesystemClient.DefaultInstance;
            string repositoryUrl = args.repositoryURL;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository( repositoryUrl );
            // Two work units: one is reported before the fetch, and Done closes the rest.
            monitor = ProgressMonitorUtil.BeginWork( monitor, SCMUILibraryResources.OpeningRemoteFile, 2 );
            try
            {
                monitor.Worked( 1 );
                string fileName = client.GetRemoteFile(
                    /*repository         */repository,
                    /*contextID          */args.contextID,
                    /*componentID        */args.componentID,
                    /*fileItemID         */args.fileItemID,
                    /*stateID            */args.stateID,
                    /*fileName           */args.fileName,
                    /*monitor            */new SubProgressMonitor( new NullProgressMonitor(), 2 ) );
                // Cancellation is checked after the download, so a cancelled run does not raise
                // FileOpened.
                ProgressMonitorUtil.CheckCancel( monitor );

                OnOpenFile( fileName );
            }
            finally
            {
                // Runs on every exit from the try block, including when the fetch throws.
                monitor.Done();
            }
            // The result is not used; RunCompleted only looks at the cancelled flag and the error.
            return null;
        }

        private void RunCompleted( FileBrowserArguments arg, object result, bool cancelled, Exception error )
        {
            // A cancelled run shows nothing, even if an error was also passed in.
            if( cancelled )
                return;

            // A file with no default editor is shown as an information message, not as an error.
            if( error is com.ibm.team.scm.common.exceptions.DefaultEditorNotFoundException )
            {
                MessageDialog.Info( SCMUILibraryResources.OpenFile, SCMUILibraryResources.DefaultEditorNotFound );
            }
            else if( error != null )
            {
                ExceptionHandler.Handle( SCMUILibraryResources.OpenFile, SCMUILibraryResources.GenericErrorOpeningFile, error );
            }
        }

        private void OnSelectionChanged_TreeView( object sender, RoutedPropertyChangedEventArgs<object> e )
        {
            if( OnSelectionChanged_RepositoryTreeView != null )
            {
                // Forwards the change with a null EventArgs, so handlers must not read the
                // arguments.
                OnSelectionChanged_RepositoryTreeView( this, null );
            }
        }
    }
}
