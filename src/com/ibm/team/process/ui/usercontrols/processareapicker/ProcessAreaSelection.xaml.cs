/*
 * A WPF control that lets the user check and uncheck project and team areas in a tree and records
 * which areas differ from their starting state. SetRepositories loads the tree through a
 * ProcessAreaDataProvider on a blocking OperationRunner, with progress shown in Block_Progress.
 * RefreshCompleted then enables the tree, or, when nothing was fetched, disables it and raises
 * NoProcessAreaFetched. Team-area children load lazily when a node is expanded, through
 * PendingChildrenComputer calling ComputeChildrenForPendingNodes. Every check change posts
 * UpdateSelectionInformation, which rebuilds UpdatedProjectAreas and UpdatedTeamAreas by walking
 * the loaded tree against the original selection list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Resources;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.process.ui.resources;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    public partial class ProcessAreaSelection : UserControl
    {
        /// <summary>
        /// Resource keys: the first is looked up in PickerGrid when children are computed, and the
        /// second is where the constructor registers its own provider.
        /// </summary>
        private static string PROCESS_DATA_PROVIDER = "processdataprovider";
        private static string PROCESS_DATA = "processareadata";


        // Lazy children placeholders.
        private PendingChildrenComputer pendingChildrenComputer;

        // Used to load the process areas
        private ProcessAreaDataProvider dataProvider;
        private int totalNumOfProjectAreas;
        /// <summary>
        /// Holds the selection list as passed to SetRepositories and is never null; membership here
        /// means an area started unchecked.
        /// </summary>
        private List<string> orgProcessAreasList;
        public event EventHandler<ProcessAreaSelectedEventArgs> ProcessAreaSelected;
        /// <summary>
        /// Records changes from the starting state. True marks an area that started unchecked and
        /// is now checked; false marks one that started checked and is now unchecked.
        /// </summary>
        public Dictionary<ProjectAreaWorkingCopy, bool> UpdatedProjectAreas;
        public Dictionary<TeamAreaWorkingCopy, bool> UpdatedTeamAreas;

        public ProcessAreaSelection() {
            orgProcessAreasList = new List<string>();
            UpdatedProjectAreas = new Dictionary<ProjectAreaWorkingCopy, bool>();
            UpdatedTeamAreas = new Dictionary<TeamAreaWorkingCopy, bool>();

            dataProvider = new ProcessAreaDataProvider(true);
            // Registered before InitializeComponent so that the markup loaded there can find it.
            Resources.Add(PROCESS_DATA, dataProvider);
            // Required to initialize variables
            InitializeComponent();

            TreeView_ProcessAreas.Items.SortDescriptions.Clear();
            SortDescription sd = new SortDescription("SortAttribute", ListSortDirection.Ascending);
            // Sorts only the top-level items, ascending by their SortAttribute property.
            TreeView_ProcessAreas.Items.SortDescriptions.Add(sd);

            pendingChildrenComputer = new PendingChildrenComputer( this.Dispatcher );
            pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;
            // Expanded events from any TreeViewItem in the tree bubble up to this handler, which
            // resolves pending placeholders through ComputeChildrenForPendingNodes.
            TreeView_ProcessAreas.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

            // Item check changes raised by this provider reach OnCheckStateChanged through this
            // subscription.
            dataProvider.CheckStateChanged += new EventHandler(OnCheckStateChanged);
        }

        public void SetRepositories(List<ITeamRepository> repositories, bool showTeamAreas, bool showUsers, List<string> selectedProcessAreas )
        {
            orgProcessAreasList = selectedProcessAreas ?? new List<string>();
            if(orgProcessAreasList != null && orgProcessAreasList.Count>0)
            {
                // Deselect All is switched on when some areas were preselected; otherwise it keeps
                // its current state.
                Button_DeSelectAll.IsEnabled = true;
            }
            EmbeddedProgressViewer progressViewer = new EmbeddedProgressViewer( Block_Progress, true, null );
            OperationRunner<List<ITeamRepository>, object> runner = new OperationRunner<List<ITeamRepository>, object>( progressViewer );
            runner.IsBlocking = true;

            runner.Run( delegate( List<ITeamRepository> repos, IProgressMonitor monitor )
            {
                // A budget of 100 inside the delegate: 10 here, 80 for the provider's refresh and
                // 10 in the finally block.
                monitor = ProgressMonitorUtil.BeginWork( monitor, ProcessUIResources.FETCHING_PROJECT_AREA_INFORMATION, 100 );
                try
                {
                    monitor.Worked( 10 );
                    dataProvider.ShowTeamAreas = showTeamAreas;
                    // The raw selection list is passed on, so a null list leaves every project
                    // area checked in the provider.
                    dataProvider.SetRepositories(repos, selectedProcessAreas, new SubProgressMonitor( monitor, 80 ) );
                    return null;
                }
                finally
                {
                    monitor.Worked( 10 );
                    monitor.Done();
                }
            },

            repositories,

            RefreshCompleted );
        }

        public void SetRepositories(List<ITeamRepository> repositories, bool showTeamAreas, List<string> selectedProcessAreas)
        {
            SetRepositories(repositories, showTeamAreas, false, selectedProcessAreas);
        }

        private void RefreshCompleted( List<ITeamRepository> repositories, object result, bool isCancelled, Exception error )
        {
            // A cancelled load leaves the buttons and the tree as they were.
            if ( isCancelled )
            {
                return;
            }
            if ( error != null )
            {
                ExceptionHandler.Handle( ProcessUIResources.ERROR_TITLE, ProcessUIResources.ERROR_FETCHING_PROCESS_AREAS_MESSAGE, error );
                return;
            }

            // Condition to check whether no process areas have fetched.
            if( dataProvider.items != null && dataProvider.items.Count <= 0 )
            {
                // Set Buttons to disable state.
                Button_SelectAll.IsEnabled = false;
                Button_DeSelectAll.IsEnabled = false;
                NoProcessAreaFetchedRaiseEvent();
            }
            else
            {
                TreeView_ProcessAreas.IsEnabled = true;
            }
        }

        private void FetchFilteredElements()
        {
            // fetch it from top
            ItemCollection source = TreeView_ProcessAreas.Items;

            // iterate all projects
            foreach ( object treeItem in source )
            {
                ProcessAreaTreeItem item = treeItem as ProcessAreaTreeItem;
                if (item != null)
                {
                    //iterate all teams
                    ProjectAreaWorkingCopy handle = item.Handle as ProjectAreaWorkingCopy;
                    // Only changes are recorded. With an original list of A, area A starts
                    // unchecked and B starts checked; checking A and unchecking B yields {A: true,
                    // B: false}, while an area returned to its starting state is not recorded.
                    if (((item.IsChecked == false) && (!(orgProcessAreasList.Contains(handle.DTO.ItemId)))))
                    {
                        /*It doesn't get added to items if user selects and unselects the same area
                        We get calls on both true and false, but no calls if its selected and not changed
                        This is where the tricky part comes. If we select a window and unselect it we can 
                        compare it with the whole list and also can see all the changes that were done
                        */
                        UpdatedProjectAreas.Add(handle, false);
                    }
                    else if ((item.IsChecked == true) && (orgProcessAreasList.Contains(handle.DTO.ItemId)))
                    {
                        UpdatedProjectAreas.Add(handle, true);
                    }
                }
                // This is called even when the entry is not a ProcessAreaTreeItem;
                // FetchFilteredTeamAreas returns at once for null.
                FetchFilteredTeamAreas(item);
            }
        }

        private void FetchFilteredTeamAreas(ProcessAreaTreeItem parent)
        {
            if (parent == null)
            {
                return;
            }
            // Entries that are not ProcessAreaTreeItem are skipped, and only children already
            // added to the tree are visited.
            foreach (TreeItem treeItem in parent.SubItems)
            {
                if (treeItem is ProcessAreaTreeItem)
                {
                    ProcessAreaTreeItem item = treeItem as ProcessAreaTreeItem;
                    if (item != null)
                    {
                        TeamAreaWorkingCopy handle = item.Handle as TeamAreaWorkingCopy;
                        if (((item.IsChecked == false) && (!(orgProcessAreasList.Contains(handle.ItemId)))))
                        {
                            UpdatedTeamAreas.Add(handle, false);
                        }
                        else if ((item.IsChecked == true) && (orgProcessAreasList.Contains(handle.ItemId)))
                        {
                            UpdatedTeamAreas.Add(handle, true);
                        }
                    }
                    FetchFilteredTeamAreas(item);
                }
            }

        }
        private void CheckAllItems( bool check )
        {
            foreach ( object treeItem in TreeView_ProcessAreas.Items )
            {
                ProcessAreaTreeItem item = treeItem as ProcessAreaTreeItem;
                if ( item != null )
                {
                    // Pending children are resolved synchronously on this thread, with no progress
                    // shown, so the whole hierarchy is loaded and every level gets the new state.
                    // The initial check state of the new children is then overwritten by the
                    // recursive call.
                    item.SetCheckedState( check );
                    if ( PendingChildrenComputer.HasUnresolvedChildren( item ) )
                    {
                        List<TreeItem> children = ComputeChildrenForPendingNodes( item, new NullProgressMonitor() );
                        item.Clear();
                        foreach ( TreeItem child in children )
                        {
                            item.Add( child );
                        }
                    }
                    CheckAllChildItems( item, check );
                }
            }
            // Recomputes the recorded changes once the whole tree has the new state.
            UpdateSelectionInformation();
        }

        private void CheckAllChildItems(ProcessAreaTreeItem parent, bool check)
        {
            // The same steps as CheckAllItems one level down, recursing until no children remain.
            foreach ( TreeItem treeItem in parent.SubItems )
            {
                ProcessAreaTreeItem item = treeItem as ProcessAreaTreeItem;
                if ( item != null )
                {
                    item.SetCheckedState( check );
                    if ( PendingChildrenComputer.HasUnresolvedChildren( item ) )
                    {
                        List<TreeItem> children = ComputeChildrenForPendingNodes( item, new NullProgressMonitor() );
                        item.Clear();
                        foreach ( TreeItem child in children )
                        {
                            item.Add( child );
                        }
                    }
                    CheckAllChildItems( item, check );
                }
            }
        }

        private void selectAll_Click( object sender, RoutedEventArgs e )
        {
            CheckAllItems( true );
        }

        private void unselectAll_Click( object sender, RoutedEventArgs e )
        {
            CheckAllItems( false );
        }

        private void OnCheckStateChanged( object sender, EventArgs e )
        {
            // Posted at Background priority, so the recomputation runs after the current check
            // change has been handled rather than inside it.
            Dispatcher.BeginInvoke( DispatcherPriority.Background, new ThreadStart( UpdateSelectionInformation ) );
        }

        private void UpdateSelectionInformation()
        {
            //Update Total number of Process Areas.
            totalNumOfProjectAreas = TreeView_ProcessAreas.Items.Count;

            //clear the updated list.
            UpdatedProjectAreas.Clear();
            UpdatedTeamAreas.Clear();

            // The dictionaries were just cleared, which matters because the walk adds entries with
            // Dictionary.Add, and that call throws for a key already present.
            FetchFilteredElements();

            int totalProjectAreas = UpdatedProjectAreas.Count;
            int totalTeamAreas = UpdatedTeamAreas.Count;
        }

        /// <summary>
        /// Callback to fetch the children of team areas.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="monitor"></param>
        private List<TreeItem> ComputeChildrenForPendingNodes( TreeItem parent, IProgressMonitor monitor )
        {
            monitor = ProgressMonitorUtil.BeginWork( monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100 );
            try
            {
                monitor.Worked( 10 );
                
                // The provider is looked up from the ObjectDataProvider resource in PickerGrid,
                // and it replaces the dataProvider field each time children are computed.
                ObjectDataProvider objectDataProvider = PickerGrid.TryFindResource( PROCESS_DATA_PROVIDER )
                    as ObjectDataProvider;
                dataProvider = objectDataProvider.ObjectInstance as ProcessAreaDataProvider;

                if ( parent is ProcessAreaTreeItem )
                {
                    ProcessAreaTreeItem item = (ProcessAreaTreeItem)parent;

                    if ( dataProvider != null )
                    {
                        List<TreeItem> childrenTeamAreas = dataProvider.PopulateChildrenTeamAreas( item, new SubProgressMonitor( monitor, 80 ) );

                        return childrenTeamAreas;
                    }
                }
            }
            finally
            {
                monitor.Worked( 10 );
                monitor.Done();
            }
            // Reached when the parent is not a ProcessAreaTreeItem or no provider was found; the
            // node then gets no children.
            return new List<TreeItem>();
        }

        /// <summary>
        /// Disables the tree before notifying listeners that nothing was fetched.
        /// </summary>
        private void NoProcessAreaFetchedRaiseEvent()
        {
            TreeView_ProcessAreas.IsEnabled = false;
            if (NoProcessAreaFetched != null)
            {
                NoProcessAreaFetched(this, new EventArgs());
            }
        }
        public event EventHandler<EventArgs> NoProcessAreaFetched;
    }
}
