/*
 * Hosts a tree for choosing a project area or team area from a set of repositories. The
 * constructor registers a shared ProcessAreaDataProvider as a resource and sorts the tree, and
 * SetRepositories fills that provider through a blocking OperationRunner, with RefreshCompleted
 * then enabling or disabling the tree. Children of an expanded node are fetched on demand through
 * PendingChildrenComputer, which calls ComputeChildrenForPendingNodes. When a tree item is
 * selected, one of SelectedTeamArea or SelectedProjectArea is set, the other is cleared, and
 * ProcessAreaSelected is raised with matching event arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using com.ibm.team.repository.common;


using com.ibm.team.process.common;
using com.ibm.team.process.client;

using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.resources;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    /// <summary>
    /// Interaction logic for ProcessAreaPicker.xaml
    /// </summary>
    public partial class ProcessAreaPicker : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Resource key looked up by ComputeChildrenForPendingNodes; it differs from PROCESS_DATA,
        /// which is the key the constructor registers.
        /// </summary>
        private static string PROCESS_DATA_PROVIDER = "processdataprovider";
        private static string PROCESS_DATA = "processdata";

        public event EventHandler<ProcessAreaSelectedEventArgs> ProcessAreaSelected;
        public event EventHandler<EventArgs> NoProcessAreaFetched;

        /// <summary>
        /// Routes tree expansion events to ComputeChildrenForPendingNodes so that team area
        /// children are loaded only when a node is opened.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer;

        /// <summary>
        /// Created in the constructor and filled by SetRepositories. ComputeChildrenForPendingNodes
        /// replaces it with the instance found under PROCESS_DATA_PROVIDER.
        /// </summary>
        private ProcessAreaDataProvider dataProvider;

        /// <summary>
        /// The selected Team Area item
        /// </summary>
        public TeamAreaWorkingCopy SelectedTeamArea { get; private set; }

        /// <summary>
        /// The selected Project Area item
        /// </summary>
        public ProjectAreaWorkingCopy SelectedProjectArea { get; private set; }


        public ProcessAreaPicker()
        {
            // set data provider for XAML bindings
            this.dataProvider = new ProcessAreaDataProvider();
            // The provider is added before InitializeComponent so that XAML bindings using this
            // key can resolve it while the UI is built.
            this.Resources.Add(PROCESS_DATA, this.dataProvider);

            // create the UI
            InitializeComponent();

            // default to name sorting
            TreeView_ProcessAreas.Items.SortDescriptions.Clear();
            // Items are sorted ascending by their SortAttribute property; clearing the existing
            // descriptions first keeps this as the only sort key.
            SortDescription sortDesc01 = new SortDescription("SortAttribute", ListSortDirection.Ascending);
            TreeView_ProcessAreas.Items.SortDescriptions.Add(sortDesc01);

            // setup handlers for sorting on expand
            pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(ComputeChildrenForPendingNodes);
            TreeView_ProcessAreas.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
        }

        public void SetRepositories(List<ITeamRepository> repositories, bool showTeamAreas, bool showUsers)
        {
            // Progress is shown in Block_Progress. The monitor uses 100 units: 10 at the start, 80
            // passed to the data provider through a SubProgressMonitor, and 10 in the finally
            // block.
            EmbeddedProgressViewer progressViewer = new EmbeddedProgressViewer(this.Block_Progress, true, null);
            OperationRunner<List<ITeamRepository>, object> runner = new OperationRunner<List<ITeamRepository>, object>(progressViewer);
            runner.IsBlocking = true;

            runner.Run(delegate(List<ITeamRepository> repos, IProgressMonitor monitor)
            {
                monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_PROJECT_AREA_INFORMATION, 100);
                try
                {
                    monitor.Worked(10);

                    // setup the data provider
                    dataProvider.ShowTeamAreas = showTeamAreas;
                    dataProvider.SetRepositories(repos, new SubProgressMonitor(monitor, 80));
                    return null;
                }
                finally
                {
                    // The finally block completes the monitor even when SetRepositories on the
                    // provider throws, so the runner still reaches RefreshCompleted and receives
                    // the error.
                    monitor.Worked(10);
                    monitor.Done();
                }
            }, repositories, RefreshCompleted);
        }

        private void RefreshCompleted(List<ITeamRepository> repositories, object result, bool isCancelled, System.Exception error)
        {
            // After a cancellation the tree is left in its current enabled or disabled state and
            // no event is raised.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(ProcessUIResources.ERROR_TITLE, ProcessUIResources.ERROR_FETCHING_PROCESS_AREAS_MESSAGE, error);
                return;
            }

            // An empty but non-null list disables the tree and raises NoProcessAreaFetched. A null
            // list falls through to the else branch, which enables the tree.
            if (dataProvider.items != null && dataProvider.items.Count <= 0)
            {
                NoProcessAreaFetchedRaiseEvent();
            }
            else
            {
                this.TreeView_ProcessAreas.IsEnabled = true;
            }
        }

        /// <summary>
        /// Sets the repositories to work with
        /// </summary>
        public void SetRepositories(List<ITeamRepository> repositories, bool showTeamAreas)
        {
            // Passes false for showUsers.
            SetRepositories(repositories, showTeamAreas, false);
        }

        /// <summary>
        /// Sets the repositories to fetch project and team area information from
        /// </summary>
        public void SetRepositories(List<ITeamRepository> repositories)
        {
            // Team areas are shown by default.
            SetRepositories(repositories, true);
        }

        /// <summary>
        /// Only items whose Handle is a team area or project area working copy change the
        /// selection. Any other item, or no selection, leaves both properties and the event
        /// untouched.
        /// </summary>
        void ProcessArea_Selected(object sender, RoutedEventArgs e)
        {
            ProcessAreaTreeItem treeItem = this.TreeView_ProcessAreas.SelectedItem as ProcessAreaTreeItem;

            // handle special cases
            if (treeItem != null && treeItem.Handle is TeamAreaWorkingCopy)
            {
                this.SelectedTeamArea = treeItem.Handle as TeamAreaWorkingCopy;
                // The other selection is cleared so that at most one of the two properties is
                // non-null, which OnProcessAreaSelected relies on when choosing its arguments.
                this.SelectedProjectArea = null;
                OnProcessAreaSelected();
            }
            else if (treeItem != null && treeItem.Handle is ProjectAreaWorkingCopy)
            {
                this.SelectedProjectArea = treeItem.Handle as ProjectAreaWorkingCopy;
                this.SelectedTeamArea = null;
                OnProcessAreaSelected();
            }
        }

        private void OnProcessAreaSelected()
        {
            if (ProcessAreaSelected != null)
            {
                ProcessAreaSelectedEventArgs args;
                // The team area is checked first; when it is null, the project area is sent
                // instead.
                if (this.SelectedTeamArea != null)
                {
                    args = new ProcessAreaSelectedEventArgs(this.SelectedTeamArea);
                }
                else
                {
                    args = new ProcessAreaSelectedEventArgs(this.SelectedProjectArea);
                }

                ProcessAreaSelected(this, args);
            }
        }

        /// <summary>
        /// Called through the ChildrenProviders delegate. It returns the team area children of a
        /// ProcessAreaTreeItem, or an empty list when the parent is a different kind of item or no
        /// provider is available. Progress is split 10/80/10 in the same way as in SetRepositories.
        /// </summary>
        List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);
                ObjectDataProvider processDataProvider = PickerGrid.TryFindResource(PROCESS_DATA_PROVIDER) as ObjectDataProvider;
                // Overwrites the dataProvider field, so later calls on this control use the
                // instance found here.
                dataProvider = processDataProvider.ObjectInstance as ProcessAreaDataProvider;

                if (parent is ProcessAreaTreeItem)
                {
                    ProcessAreaTreeItem parentTreeItem = (ProcessAreaTreeItem)parent;

                    // handle special cases
                    if (dataProvider != null)
                    {
                        List<TreeItem> childTreeItems = dataProvider.PopulateChildrenTeamAreas(parentTreeItem, new SubProgressMonitor(monitor, 80));
                        return childTreeItems;
                    }
                }

                return new List<TreeItem>();
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        private void NoProcessAreaFetchedRaiseEvent()
        {
            // The tree is disabled before handlers run, so it is already inactive when subscribers
            // respond to the empty result.
            this.TreeView_ProcessAreas.IsEnabled = false;

            if (NoProcessAreaFetched != null)
            {
                NoProcessAreaFetched(this, new EventArgs());
            }
        }
    }


    /// <summary>
    /// Event arguments for ProcessAreaSelected event
    /// </summary>
    public class ProcessAreaSelectedEventArgs : EventArgs
    {
        // The selected team area
        public TeamAreaWorkingCopy TeamArea { get; private set; }

        // The selected project area
        public ProjectAreaWorkingCopy ProjectArea { get; private set; }

        /// <summary>
        /// Each constructor sets exactly one property; the other is null, which tells handlers what
        /// kind of area was picked.
        /// </summary>
        internal ProcessAreaSelectedEventArgs(TeamAreaWorkingCopy teamArea)
        {
            this.TeamArea = teamArea;
            this.ProjectArea = null;
        }

        internal ProcessAreaSelectedEventArgs(ProjectAreaWorkingCopy projectArea)
        {
            this.ProjectArea = projectArea;
            this.TeamArea = null;
        }
    }
}
