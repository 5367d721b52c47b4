/*
 * Lists the snapshots of the workspace or stream picked earlier and turns the user's snapshot
 * choice into a baseline of the wizard's component. On construction the page clears the shared
 * snapshot list and runs a blocking background fetch. That fetch resolves the selected workspace,
 * gets its snapshots and refills AllSnapshotsFromWS on the UI thread through the dispatcher.
 * Selecting a snapshot enables Finish, which runs a second background operation asking the
 * filesystem REST service for the snapshot's baselines. Its completion picks the baseline whose
 * component matches ComponentId, stores it as a baseline source and tells the controller the run
 * is complete; otherwise it shows an error and disables Finish.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows.Threading;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.repository;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.ui.wizards.remotefileselectionwizard;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    /// <summary> 
    /// Compare With Wizard(2.0) Select Snapshot Page.
    /// </summary>
    public partial class SnapshotSlectionPage : RTCPage
    {
        /// <summary>
        /// Parameterless delegate used to pass list updates to the dispatcher thread.
        /// </summary>
        private delegate void UpdateSnapshotSource();
        RemoteFileSelectionData data;

        public SnapshotSlectionPage(SelectRemoteFileWizardController controller)
        {
            this.Controller = controller;
            // The controller's shared data object; both background operations below read the
            // user's selections from it.
            this.data = ((SelectRemoteFileWizardController)controller).WizardData as RemoteFileSelectionData;

            InitializeComponent();

            this.ButtonPanel.SetNavigationHandler(this);
            this.DataContext = data;
            // Next stays disabled because this page ends the wizard through Finish, which only a
            // snapshot selection enables.
            this.ButtonPanel.EnableNextButton = false;
            // Clears entries left from an earlier visit before the new fetch fills the list.
            data.AllSnapshotsFromWS.Clear();

            GetSnapshotsForSelection();
        }

        /// <summary>
        /// Gets all baseline sets in the selected stream/workspace.
        /// </summary>
        private void GetSnapshotsForSelection()
        {
            ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(Controller.Parent, SCMUILibraryResources.FETCHING_SNAPSHOTS);
            var operation = new OperationRunner<ITeamRepository, object>(progressMonitorDialog);
            operation.IsBlocking = true;
            operation.Run((repository, monitor) =>
            {
                // Progress is split over 100 units: 10 at the start, 20 for loading the workspace,
                // 60 for the snapshot query and 10 in the finally block.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE, 100);
                monitor.Worked(10);
                try
                {
                    // The workspace is read from the picker's current selection and loaded from
                    // the repository named by its own URL.
                    BasicWorkspaceDetails selectedWorkspaceDetails = data.WorkspaceStreamPickerData.SelectedWorkspace.Workspace;
                    ITeamRepository workspaceRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(selectedWorkspaceDetails.repositoryUrl);
                    Workspace workspace = ScmClient.DefaultInstance.GetWorkspace(workspaceRepository, selectedWorkspaceDetails.ItemId, new SubProgressMonitor(monitor, 20)).Workspace;
                    // Snapshots are queried against the repository held in the picker's search
                    // criteria, passing the workspace just loaded.
                    List<BaselineSetWorkingCopy> baselineSets = FilesystemClient.DefaultInstance.GetSnapshots(data.WorkspaceStreamPickerData.SearchCriteria.Repository, workspace, new SubProgressMonitor(monitor, 60));

                    UpdateSnapshotSource updateDelegate = delegate()
                    {
                        // This runs on the UI thread. The list is cleared again so that a repeated
                        // fetch replaces the entries rather than appending to them, and an empty
                        // result leaves the list empty.
                        this.data.AllSnapshotsFromWS.Clear();
                        if (baselineSets.Count != 0)
                        {
                            foreach (BaselineSetWorkingCopy baselineSet in baselineSets)
                            {
                                ListBox_BaselineSetItem baselineListBoxItem = new ListBox_BaselineSetItem(baselineSet);
                                data.AllSnapshotsFromWS.Add(baselineListBoxItem);
                            }
                        }
                    };
                    // Dispatcher.Invoke waits until the UI thread has applied the update, so the
                    // list is filled before the operation returns.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, updateDelegate);
                }
                finally
                {
                    // Runs even when a fetch throws, so the monitor is closed in every case.
                    monitor.Worked(10);
                    monitor.Done();
                }
                return null;
            }, data.Repository, GetSnapshotsComplete);
        }

        /// <summary>
        /// Get components method operation done.
        /// </summary>
        /// <param name="repository">Team repository.</param>
        /// <param name="result">Search results.</param>
        /// <param name="isCancelled">Flag if user cancelled.</param>
        /// <param name="error">Error message string.</param>
        void GetSnapshotsComplete(ITeamRepository repository, object result, Boolean isCancelled, Exception error)
        {
            try
            {
                // On success there is nothing left to do, because the list was already filled
                // inside the operation; only cancellation and failure need handling here.
                if (isCancelled || error != null)
                {
                    //if there was a problem clear the UI
                    UpdateSnapshotSource updateDelegate = delegate()
                    {
                        // Drops any partial list and keeps Finish off, so no stale snapshot can be
                        // confirmed.
                        this.data.AllSnapshotsFromWS.Clear();
                        this.ButtonPanel.EnableFinishButton = false;
                    };
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, updateDelegate);
                    if (error != null)
                    {
                        // Only real errors are reported to the user; a cancellation just clears
                        // the UI.
                        ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.FETCHING_SNAPSHOTS, SCMUILibraryResources.FETCHING_SNAPSHOTS_ERROR, error);
                        this.ButtonPanel.EnableFinishButton = false;
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                // Exceptions raised while handling completion are only traced at warning level,
                // not rethrown.
                RTCTrace.Msg(TraceLevel.Warning, "AddComponent_Page2_2_1::GetComponentsComplete: error " + e); //$NON-NLS-1$
            }
        }

        #region UI events

        private void ListBox_Snapshots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.TopStackPanel.ClearError();
            // SelectedBaselineSet follows the list selection; a cleared selection gives null and
            // disables Finish.
            this.data.SelectedBaselineSet = this.ListBox_Snapshots.SelectedItem as ListBox_BaselineSetItem;
            if (data.SelectedBaselineSet != null)
            {
                this.ButtonPanel.EnableFinishButton = true;
            }
            else
            {
                this.ButtonPanel.EnableFinishButton = false;
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Finish the wizard.
        /// </summary>
        public override void Finish()
        {
            this.TopStackPanel.ClearError();
            ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(Controller.Parent, Controller.DialogTitle);
            OperationRunner<RemoteFileSelectionData, BaselineDTO[]> operation = new OperationRunner<RemoteFileSelectionData, BaselineDTO[]>(progressMonitorDialog);
            // The shared data object is the operation's argument, and
            // GetBaselineFromSnapshotCompleted receives the returned baseline array.
            operation.Run(GetBaselineFromSnapshot, data, GetBaselineFromSnapshotCompleted);
        }

        /// <summary>
        /// Background step of Finish: collects the item IDs of the baselines in the selected
        /// snapshot and fetches their details from the filesystem REST service.
        /// </summary>
        private BaselineDTO[] GetBaselineFromSnapshot(RemoteFileSelectionData argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CompareWithRemote, 100);
            try
            {
                IFilesystemRestClient svc = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));
                monitor.Worked(20);//setting the progress to 20 as we got the connection to the service;

                List<string> baselineIds = new List<string>(argument.SelectedBaselineSet.Handle.Baselines.Count);
                string repositoryUrl = null;
                foreach (BaselineWorkingCopy baseline in argument.SelectedBaselineSet.Handle.Baselines)
                {
                    // The URL is overwritten on each pass, so the request carries the last
                    // baseline's repository URL. With no baselines, the ID array is empty and the
                    // URL stays null.
                    repositoryUrl = baseline.Repository.ConnectionInfo.RepositoryURI;
                    baselineIds.Add(baseline.ItemId);
                }
                ParmsGetBaselines parm = new ParmsGetBaselines
                {
                    baselineItemIds = baselineIds.ToArray(),
                    repositoryUrl = repositoryUrl
                    
                };

                // Most of the progress is given to this call; the DTO's BaselinesInRepository
                // array becomes the operation result.
                var dto = svc.getBaselines(parm, new SubProgressMonitor(monitor, 70));
                return dto.BaselinesInRepository;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void GetBaselineFromSnapshotCompleted(RemoteFileSelectionData argument, BaselineDTO[] baselines, bool iscanceled, Exception exception)
        {
            // A service failure shows its message on the page and disables Finish, so the user has
            // to select a snapshot again.
            if (exception != null)
            {
                this.TopStackPanel.OnError(exception.Message);
                this.ButtonPanel.EnableFinishButton = false;
                return;
            }

            BaselineDTO baseline = null;
            // A cancelled run leaves baseline null and so ends in the incorrect-snapshot message.
            if(baselines != null && !iscanceled)
            {
                foreach(BaselineDTO bDto in baselines)
                {
                    // Takes the first baseline whose component matches the wizard's component; for
                    // example, a snapshot holding baselines of components A and B, with
                    // ComponentId equal to B, yields B's baseline.
                    if(bDto.ComponentItemId.Equals(argument.ComponentId))
                    {
                        baseline = bDto;
                        break;
                    }
                }
            }
            if(baseline != null)
            {
                // The snapshot choice is recorded as a baseline source, so later reads of the data
                // see a selected baseline, just as for a direct baseline choice.
                argument.SelectBaselineAsSource = true;
                argument.SelectedBaseline = new ListBox_BaselineItem(baseline);
                ((SelectRemoteFileWizardController)Controller).RunCompleted();
            }
            else
            {
                // The snapshot holds no baseline of this component, so it is rejected and Finish
                // stays off until another snapshot is selected.
                this.TopStackPanel.OnError(SCMUILibraryResources.IncorrectSnapshotSelected);
                this.ButtonPanel.EnableFinishButton = false;
            }
        }
        #endregion
    } 
}
