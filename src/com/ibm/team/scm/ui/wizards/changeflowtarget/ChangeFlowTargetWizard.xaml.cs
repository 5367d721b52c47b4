/*
 * Page that picks a flow target, a workspace or a stream, for the active workspace and saves it.
 * Construction starts a background load (Init → GetFlowTarget → GetFlowTargetRunCompleted) that
 * fetches the workspace's current flow targets and flow entries, then initialises the picker on
 * the UI thread. Saving runs from the Ok handler or a picker double-click through
 * PerformSaveFlowTarget. That method fixes the target repository and runs WorkerRunSave through
 * the view model in the background. WorkerCompletedSave then raises sync and flow-target events
 * and returns Finished through data.OnReturn. The radio buttons set isSameAsRepositoryWorkspace,
 * which decides whether the picker selection or the source repository is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using Workspace = com.ibm.team.scm.Workspace;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using WorkspaceDTO = com.ibm.team.scm.rest.dto.WorkspaceDTO;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
	public partial class ChangeFlowTargetWizard : Page
	{
        /// <summary>
        /// Carries the background fetch results to the UI-thread completion. Both lists are null
        /// when the fetch failed.
        /// </summary>
        private struct FlowTargetDetails
        {
            public List<BasicWorkspaceDetails> wsDetails;
            public List<WorkspaceFlowEntryDTO> flowEntries;
        }

        private readonly ChangeFlowWizardData data;

        /// <summary>
        /// Targets are split by kind, streams in cachedStreamTargets and workspaces here. Both are
        /// filled only by GetFlowTargetRunCompleted and then passed to the picker.
        /// </summary>
        private List<BasicWorkspaceDetails> cachedWorkspaceTargets = new List<BasicWorkspaceDetails>();
        private List<BasicWorkspaceDetails> cachedStreamTargets = new List<BasicWorkspaceDetails>();
        public BasicWorkspaceDetails SelectedWorkspace { get; private set; }
	    /// <summary>
	    /// Only ever set to true, at save time, from the default checkbox.
	    /// </summary>
	    private bool isSetAsDefault = false;
        /// <summary>
        /// Stays null if the load was cancelled or failed.
        /// </summary>
        private List<WorkspaceFlowEntryDTO> sourceWorkspaceFlowTargets;
        /// <summary>
        /// Toggled by the two radio handlers. It is read at save time to skip the picker selection.
        /// </summary>
        private bool isSameAsRepositoryWorkspace = false;

		public ChangeFlowTargetWizard(ChangeFlowWizardData data)
		{
            this.data = data;

			// Required to initialize variables
			InitializeComponent();
            // Init starts the load immediately, but the picker only receives its data context when
            // the load completes.
            Init();

            // A double-click saves at once, without going through the Ok button's enabled state.
            this.picker.WorkspaceStreamDoubleClicked += new EventHandler(OnFinish);
            this.picker.WorkspaceStreamSelected += new EventHandler(PerformWorkspaceStreamSelected);
            this.picker.WorkspaceStreamUnselected += new EventHandler(PerformWorkspaceStreamUnselected);

            // When the repository workspace is not the one being changed, the default checkbox is
            // hidden and "select flow target" is preselected. Otherwise both radios are hidden, so
            // the picker is always used.
            if (!data.Input.WorkspaceToBeChanged)
            {
                cbox_isdefault.Visibility = Visibility.Collapsed;
                Radio_SelectFlowTarget.IsChecked = true;
            }
            else
            {
                // SCM: 1600633, Disable same as repo workspace option if we are setting/chanigng flow target of repo workspace
                Radio_SameAsWorkspace.Visibility = Visibility.Collapsed;
                Radio_SelectFlowTarget.Visibility = Visibility.Collapsed;
            }

            // Ok stays disabled until the picker has a selection or "same as workspace" is
            // clicked.
            Button_Ok.IsEnabled = false;
        }

        private void Init()
        {
            IProgressViewer viewer = new EmbeddedProgressViewer(this.picker.Block_Progress, true, null);
            OperationRunner<string, FlowTargetDetails> runner = new OperationRunner<string, FlowTargetDetails>(viewer);
            // The active workspace item ID is the argument GetFlowTarget receives, and it is
            // echoed back to the completion.
            runner.Run(GetFlowTarget, data.Input.ActiveWorkspaceItemId, GetFlowTargetRunCompleted);
        }

        private void OnCancel(object sender, EventArgs e)
        {
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        private void OnFinish(object sender, EventArgs e)
        {
            PerformSaveFlowTarget(sender, e);
        }
        // SCM: 1562623: Enable Finish/Save button only if selection is not null
        private void PerformWorkspaceStreamSelected(object sender, EventArgs e)
        {
            Button_Ok.IsEnabled = true;
        }

        private void PerformWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            Button_Ok.IsEnabled = false;
        }
        
        private void PerformSaveFlowTarget(object sender, EventArgs e)
        {
            if (data.Input.WorkspaceToBeChanged)
            {
                if (cbox_isdefault.IsChecked == true)
                {
                    isSetAsDefault = true;
                }
            }

            // The picker's repository is used when changing the repository workspace or when
            // "select flow target" is active. Otherwise the target stays in the source repository.
            if (data.Input.WorkspaceToBeChanged || !isSameAsRepositoryWorkspace)
            {
                // SCM: 1573803: If no flow target is selected, flow target hasn't been changed at all.
                if (this.picker.SearchRepository.SelectedItem == null)
                {
                    // Returning here saves nothing and does not return from the wizard, so the
                    // dialog stays open.
                    return;
                }

                // Determine the selected repository for Incoming/Outgoing Flows of the repository workspace:
                System.Windows.Controls.ComboBoxItem item = this.picker.SearchRepository.SelectedItem as System.Windows.Controls.ComboBoxItem;
                // The combo item's content is the repository URI, which is resolved to a team
                // repository.
                String uri = item.Content as String;
                this.data.Input.TargetRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(uri);
            }
            else
            {
                data.Input.TargetRepository = data.Input.SourceRepository;
            }

            FlowTargetInputObject ftObject = data.Input;
            IProgressViewer viewer = new EmbeddedProgressViewer(this.picker.Block_Progress, true, null);
            OperationRunner<FlowTargetInputObject, Object> runner = new OperationRunner<FlowTargetInputObject, Object>(viewer);
            runner.IsBlocking = false;
            runner.Run(WorkerRunSave, ftObject, WorkerCompletedSave);
        }

        private FlowTargetDetails GetFlowTarget(String workspaceId, IProgressMonitor monitor)
        {
            try
            {
                // Ten units of work are split 5 and 5 between the workspace fetch and the details
                // fetch.
                monitor.BeginWork(SCMUILibraryResources.SearchingAddedFlowTargets, 10);
                ScmClient scm = ScmClient.DefaultInstance;

                WorkspaceDTO sourceDTO = scm.GetWorkspace(data.Input.SourceRepository, workspaceId, new SubProgressMonitor(monitor, 5));
                List<BasicWorkspaceDetails> flowTargets = new List<BasicWorkspaceDetails>();
                // Every existing flow target is tagged with the source repository's URI, whatever
                // repository it came from.
                flowTargets.AddRange(from Workspace ws in sourceDTO.FlowTargets select new BasicWorkspaceDetails(
                                     ws.ItemId, data.Input.SourceRepository.ConnectionInfo.RepositoryURI, ws.Name, ws.Stream, ws.Owner));

                // Cancellation is checked between the two server calls and again after the second.
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
                WorkspaceDetailsDTO wsDetailsDTO = filesystemClient.GetWorkspaceDetails(data.Input.SourceRepository, workspaceId, false, true,
                                                    new SubProgressMonitor(monitor, 5));
                List<WorkspaceFlowEntryDTO> flowEntriesList = new List<WorkspaceFlowEntryDTO>();
                // FlowEntries may be null, in which case an empty list is passed on.
                if (wsDetailsDTO.FlowEntries != null)
                {
                    foreach (WorkspaceFlowEntryDTO flowEntry in wsDetailsDTO.FlowEntries)
                    {
                        flowEntriesList.Add(flowEntry);
                    }
                }

                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                FlowTargetDetails details;
                details.wsDetails = flowTargets;
                details.flowEntries = flowEntriesList;
                return details;
            }
            finally
            {
                // Runs in finally, so the monitor is closed on cancellation and on exceptions too.
                monitor.Done();
            }
        }

        private void GetFlowTargetRunCompleted(String workspaceId, FlowTargetDetails flowTargetDetails, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled)
                {
                    // Returning here skips the picker initialisation below, so a cancelled load
                    // leaves the picker without a data context.
                    return;
                }

                if (error != null)
                {
                    // The error is only traced. The method carries on with the default struct, so
                    // the picker gets empty caches and null flow entries.
                    RTCTrace.Msg(TraceLevel.Error, "Change Flow Target dialog - Failed to fetch workspace DTO from active workspace ID: " + error);
                }

                if (flowTargetDetails.wsDetails != null)
                {
                    foreach (BasicWorkspaceDetails wsDetails in flowTargetDetails.wsDetails)
                    {
                        if (wsDetails.Stream)
                            cachedStreamTargets.Add(wsDetails);
                        else
                            cachedWorkspaceTargets.Add(wsDetails);
                    }
                }

                // Null flow entries reach the picker context when the fetch returned no details.
                sourceWorkspaceFlowTargets = flowTargetDetails.flowEntries;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ChangeFlowTargetWizard::GetFlowTargetRunCompleted: error " + e);
            }

            // The data context can be initialized only on the GUI thread.
            WorkspaceStreamPickerDataContext pickerDataContext =
                    new WorkspaceStreamPickerDataContext(data.Input.WasTargetSet ? data.Input.OldTargetRepository : data.Input.SourceRepository,
                        cachedWorkspaceTargets, cachedStreamTargets, true, sourceWorkspaceFlowTargets, data.Input.WorkspaceToBeChanged);
            // Runs after the try/catch, so any exception caught above still leads to a picker
            // initialised with whatever was cached.
            this.picker.InitPicker(pickerDataContext);
        }

        private Object WorkerRunSave(FlowTargetInputObject ftObject, IProgressMonitor monitor)
        {
            try
            {
                monitor.BeginWork(CommonMessages.SavingProgressMsg, 100);
                ChangeFlowTargetViewModel viewModel = new ChangeFlowTargetViewModel(data);
                // The selection is taken only when the picker is in use. In "same as workspace"
                // mode the view model receives a null target.
                BasicWorkspaceDetails selectedFlowTarget =
                    (data.Input.WorkspaceToBeChanged || !isSameAsRepositoryWorkspace) ? this.picker.GetSelectedWorkspaceStream() : null;
                
                // The save gets 50 of the 100 units, and the flow directions come from the picker.
                viewModel.Save.Execute(new ParmsSaveFlowTarget(selectedFlowTarget, this.picker.isIncomingFlow(), this.picker.isOutgoingFlow(),
                                                                isSetAsDefault, new SubProgressMonitor(monitor, 50)));
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void WorkerCompletedSave(FlowTargetInputObject ftobject, Object result, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled)
                {
                    return;
                }

                if (error != null)
                {
                    // A failed save is reported and the wizard returns Canceled, so WizardData
                    // does not start its operation.
                    ExceptionHandler.Handle(SCMUILibraryResources.ChangeFlowTarget, SCMUILibraryResources.GenericErrorSearchingStreams, error);
                    data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
                    return;
                }

                //120581: Close flow target - set as default window. Fire a sync notification to update the buttons and name in case there is uncommitted data.
                SyncCache.Instance.RaiseSyncViewEvent();

                // Listeners are told about the change to the active workspace before the wizard
                // returns Finished.
                ScmEventMediator.DefaultInstance.OnFlowTargetsAdded(ftobject.ActiveWorkspaceItemId);
                data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
            }
            catch (Exception e)
            {
                // Exceptions from the completion handling are only traced, and the dialog is not
                // closed.
                RTCTrace.Msg(TraceLevel.Warning, "ChangeFlowTargetWizard::WorkerCompletedSave: error " + e);
            }
        }
        
        private void OnClickSameAsRepositoryWorkspace(object sender, System.Windows.RoutedEventArgs e)
        {
            // The picker is disabled and Ok enabled without needing a selection, because the
            // source repository is used.
            this.picker.IsEnabled = false;
            this.Button_Ok.IsEnabled = true;
            isSameAsRepositoryWorkspace = true;
        }

        private void OnClickSelectFlowTarget(object sender, System.Windows.RoutedEventArgs e)
        {
            this.picker.IsEnabled = true;
            // Ok follows the current picker selection when the user switches back.
            this.Button_Ok.IsEnabled = (this.picker.GetSelectedWorkspaceStream() != null) ? true : false;
            isSameAsRepositoryWorkspace = false;
        }

	}
}
