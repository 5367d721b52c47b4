/*
 * A WPF control that shows project areas, team areas and users in a tree and reports which one the
 * user picks. SetRepositories loads the top level on a background operation with inline progress.
 * Expanding a node routes through PendingChildrenComputer to ComputeChildrenForPendingNodes, which
 * asks the data provider for that node's children. Selecting a node sets exactly one of three
 * selection properties and raises UserTeamAreaSelected with matching event args.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace com.ibm.team.process.ui.usercontrols.userteamareapicker {

  public partial class UserTeamAreaPicker : UserControl {
    private const string PROCESS_DATA = "userteamareadata";
    private static string PROCESS_DATA_PROVIDER = "userteamareadataprovider";
    public event EventHandler<UserTeamAreaSelectedEventArgs> UserTeamAreaSelected;
    PendingChildrenComputer pendingChildrenComputer;
    UserTeamAreaDataProvider dataProvider;
    public TeamAreaWorkingCopy SelectedTeamArea {
      get;
      private set;
    }
    public ProjectAreaWorkingCopy SelectedProjectArea {
      get;
      private set;
    }
    public ContributorDTO SelectedContributor
    {
        get;
        private set;
    }
    public UserTeamAreaPicker() {
      dataProvider = new UserTeamAreaDataProvider();
      // The provider is registered as a resource before InitializeComponent loads the markup.
      this.Resources.Add(PROCESS_DATA, dataProvider);
      this.InitializeComponent();
      pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
      pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;
      // Every TreeViewItem Expanded event bubbling up from the tree reaches the children computer,
      // which calls ComputeChildrenForPendingNodes for the expanded node.
      this.TreeView_UserTeamAreas.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
    }

    public void SetRepositories(List<ITeamRepository> repositories) {
      EmbeddedProgressViewer viewer = new EmbeddedProgressViewer(Block_Progress, true, null);
      OperationRunner<List<ITeamRepository>, object> runner = new OperationRunner<List<ITeamRepository>, object>(viewer);
      // With a non-blocking run, the UI stays responsive while project areas load; progress
      // appears in Block_Progress and no callback runs when it ends.
      runner.IsBlocking = false;
      runner.Run((repos, monitor) => {
       // The 100 ticks split as 10 + 80 for the provider's fetch + 10 in the finally block.
       monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_PROJECT_AREA_INFORMATION, 100);            
            
        try {
          monitor.Worked(10);
          dataProvider.SetRepositories(repos, new SubProgressMonitor(monitor, 80));
          return null;
        } finally {
          monitor.Worked(10);
          monitor.Done();
        }
      }, repositories, /*callback*/ null);
    }

    /// <summary>
    /// Only one selection property is non-null after a match. A null selection or a handle of
    /// another type leaves all three unchanged and raises nothing.
    /// </summary>
    private void UserTeamArea_Selected(object sender, RoutedEventArgs e) {
      UserTeamAreaTreeItem item = TreeView_UserTeamAreas.SelectedItem as UserTeamAreaTreeItem;
      if (item != null && item.Handle is TeamAreaWorkingCopy) {
        SelectedTeamArea = item.Handle as TeamAreaWorkingCopy;
        SelectedProjectArea = null;
        SelectedContributor = null;
        this.OnUserTeamAreaSelected();
      }
      else if (item != null && item.Handle is ProjectAreaWorkingCopy) {
        SelectedProjectArea = item.Handle as ProjectAreaWorkingCopy;
        SelectedTeamArea = null;
        SelectedContributor = null;
        this.OnUserTeamAreaSelected();
      }
      else if (item != null && item.Handle is ContributorDTO) {
          SelectedContributor = item.Handle as ContributorDTO;
          SelectedTeamArea = null;
          SelectedProjectArea = null;
          this.OnUserTeamAreaSelected();
      }
    }

    /// <summary>
    /// Event args are built from whichever property is set, checked in the order team area, project
    /// area, contributor. Nothing is raised when there are no subscribers or nothing is selected.
    /// </summary>
    private void OnUserTeamAreaSelected() {
      if (this.UserTeamAreaSelected != null) {
        UserTeamAreaSelectedEventArgs args = null;
        if (SelectedTeamArea != null) {
          args = new UserTeamAreaSelectedEventArgs(this.SelectedTeamArea);
        }
        else if (SelectedProjectArea != null) {
          args = new UserTeamAreaSelectedEventArgs(this.SelectedProjectArea);
        }
        else if(SelectedContributor != null) {
          args = new UserTeamAreaSelectedEventArgs(this.SelectedContributor);
        }
        if (args != null) {
          this.UserTeamAreaSelected(this, args);
        }
      }
    }



    private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor) {
      monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
      try {
        monitor.Worked(10);
        // The dataProvider field is replaced by the instance behind the markup's
        // ObjectDataProvider, so children come from that object, which may differ from the one
        // made in the constructor.
        ObjectDataProvider odp = this.PickerGrid.TryFindResource(PROCESS_DATA_PROVIDER) as ObjectDataProvider;
        dataProvider = odp.ObjectInstance as UserTeamAreaDataProvider;
        if (parent is UserTeamAreaTreeItem) {
          UserTeamAreaTreeItem item = (UserTeamAreaTreeItem)parent;
          if (dataProvider != null) {
            List<TreeItem> unfinishedChildItems = dataProvider.PopulateChildrenTeamAreas(item, new SubProgressMonitor(monitor, 80));
            return unfinishedChildItems;
          }
        }
      } finally {
        monitor.Worked(10);
        monitor.Done();
      }
      // Reached when the parent is not a UserTeamAreaTreeItem or no provider instance was found:
      // the node gets no children.
      return new List<TreeItem>();
    }
  }

    /// <summary>
    /// Each constructor sets one of the three properties and nulls the other two, so handlers can
    /// test which one is non-null.
    /// </summary>
    public class UserTeamAreaSelectedEventArgs : EventArgs {
        public TeamAreaWorkingCopy TeamArea { get; private set;  }
        public ProjectAreaWorkingCopy ProjectArea { get; private set; }
        public ContributorDTO Contributor { get; private set; }

        internal UserTeamAreaSelectedEventArgs(TeamAreaWorkingCopy teamArea) {
            this.TeamArea = teamArea;
            ProjectArea = null;
            Contributor = null;
        }

        internal UserTeamAreaSelectedEventArgs(ProjectAreaWorkingCopy projectArea) {
            this.ProjectArea = projectArea;
            TeamArea = null;
            Contributor = null;
        }

        internal UserTeamAreaSelectedEventArgs(ContributorDTO contributor) {
            this.Contributor = contributor;
            TeamArea = null;
            ProjectArea = null;
        }
    }
}
