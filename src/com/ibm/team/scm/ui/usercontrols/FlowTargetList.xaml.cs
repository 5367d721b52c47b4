/*
 * Lists a workspace's flow targets and lets the user add one. The constructor fills the list box
 * from the workspace DTO and records each target's item ID. The add button opens a workspace
 * picker, ignores a workspace whose ID is already recorded, and adds a list entry. It then writes
 * the new flow target to the repository through FilesystemClient, in an operation run with a
 * progress dialog. The ID list is kept in step with the list box items and is the only duplicate
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;


// Contains the list of stream or workspace flow targets, to which
// a flow target can be added.
namespace com.ibm.team.scm.ui.usercontrols {
    /// <summary>
    /// Interaction logic for FlowTargetList.xaml
    /// </summary>
    public partial class FlowTargetList : UserControl {
        string repositoryURI;
        string sourceWorkspaceId;
        ITeamRepository repository;
        /// <summary>
        /// Item IDs of every listed target, in the order added, checked before each addition to
        /// reject duplicates.
        /// </summary>
        List<string> flowTargetItemIds = new List<string>();

        public FlowTargetList(string repositoryURI, WorkspaceDTO workspaceDto) {
            this.repositoryURI = repositoryURI;
            this.repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURI);

            InitializeComponent();
            // If the DTO has no workspace ID, sourceWorkspaceId stays null, and later add
            // operations pass that null to the client.
            if (workspaceDto != null && workspaceDto.Workspace != null && workspaceDto.Workspace.ItemId != null) {
                this.sourceWorkspaceId = workspaceDto.Workspace.ItemId;
            }
            // A null DTO or a null FlowTargets collection leaves the list empty.
            if (workspaceDto == null || workspaceDto.FlowTargets == null)
                return;

            foreach (com.ibm.team.scm.Workspace f in workspaceDto.FlowTargets) {
                FlowTargetWorkingCopy flowTarget = new FlowTargetWorkingCopy(repositoryURI, f.ItemId);
                flowTarget.Name = f.Name;
                flowTarget.IsStream = f.Stream;
                ListBox_FlowTargetDetailItem ldi = new ListBox_FlowTargetDetailItem(flowTarget);
                this._ListBox_FlowTargets.Items.Add(ldi);
                flowTargetItemIds.Add(f.ItemId);
            }
        }

        private void ListBox_Flow_Targets_Loaded(object sender, RoutedEventArgs e) {

        }

        private void OnClickAddFlowTargetButton(object sender, RoutedEventArgs e) {
            ITeamRepository repositoryClient = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(
                this.repositoryURI
            );
            // The picker context is built for workspaces (isStream false), and the dialog is owned
            // by this control's Parent.
            WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(repository, /*isStream*/false);

            WorkspaceStreamPickerDialog dlg = new WorkspaceStreamPickerDialog(Parent, dataContext);
            WPFUtil.ShowModalDialogOverridableByChildren(dlg);
            if (dlg.DialogResult == true) {
                BasicWorkspaceDetails selectedWorkspace = dlg.SelectedWorkspace;
                if (selectedWorkspace != null) {
                    // Picking a workspace that is already listed returns silently with no change
                    // and no repository call.
                    if (this.flowTargetItemIds.Contains(selectedWorkspace.ItemId)) { return; }
                    FlowTargetWorkingCopy flowTarget = new FlowTargetWorkingCopy(dataContext.SearchCriteria.Repository.ConnectionInfo.RepositoryURI, selectedWorkspace.ItemId);
                    flowTarget.Name = selectedWorkspace.Name;
                    flowTarget.IsStream = selectedWorkspace.Stream;

                    ListBox_FlowTargetDetailItem ldi = new ListBox_FlowTargetDetailItem(flowTarget);
                    // The entry and its ID are added before the repository call, so they stay in
                    // the list even if that call throws.
                    this._ListBox_FlowTargets.Items.Add(ldi);
                    this.flowTargetItemIds.Add(selectedWorkspace.ItemId);
                    //complete add flow target
                    ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(sender as DependencyObject, SCMUILibraryResources.FETCHING);
                    OperationRunner<object, object> opRunner = new OperationRunner<object, object>(progressDialog)
                    {
                        IsBlocking = true
                    };

                    // The monitor is given 10 units of work but reports only 2, one before the
                    // call and one in finally, then always calls Done. The client call gets its
                    // own NullProgressMonitor, so its inner progress is not shown.
                    OperationRunner<object, object>.RunWithProgress runnable = delegate(object nullObj, IProgressMonitor monitor) {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 10);
                        monitor.Worked(1);
                        try {
                            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                            fsClient.AddOrChangeWorkspaceFlowTarget(repository, this.sourceWorkspaceId, repository, selectedWorkspace.ItemId, true, true, false, false, new NullProgressMonitor());
                            return null;
                        } finally {
                            monitor.Worked(1);
                            monitor.Done();
                        }
                    };
                    opRunner.Run(runnable, null, null);

                }
            }
        }

        private void OnSelectFlowTarget(object sender, SelectionChangedEventArgs e) {

        }
    }
}
