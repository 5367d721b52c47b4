/*
 * Lets the user pick a workspace or stream with the shared picker, then either confirms that the
 * wizard's component lives in it or moves on to snapshot selection. Picker events keep
 * data.SelectedWorkspace and the Next and Finish buttons in step with the selection. The
 * SelectBaselineSetAsSource flag, set on the source page, decides which of the two buttons
 * applies. Finish loads the workspace in the background and scans its components for ComponentId.
 * When the component is found it calls the controller's RunCompleted; otherwise it shows a stream-
 * or workspace-specific error.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm;
using com.ibm.team.repository;
using com.ibm.team.scm.ui.wizards.remotefileselectionwizard;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;

namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    /// <summary> 
    /// Compare With Wizard(2.0) Select Stream or Workspace Page.
    /// </summary>
    public partial class StreamWorkspaceSelectionPage : RTCPage
    {
        RemoteFileSelectionData data;

        /// <summary>
        /// Compare with Wizard Stream or Workspace Selection Page constructor.
        /// </summary>
        /// <param name="controller">Wizard controller.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "baselineListPicker is saved as a page member for usage in other methods")]
        public StreamWorkspaceSelectionPage(SelectRemoteFileWizardController controller)
        {
            this.Controller = controller;
            this.data = Controller.WizardData as RemoteFileSelectionData;

            InitializeComponent();

            this.DataContext = data;

            this.ButtonPanel.SetNavigationHandler(this);

            // The picker is bound to the picker data held in the shared wizard data, so its
            // selection is also visible to the snapshot page.
            Picker.InitPicker(this.data.WorkspaceStreamPickerData);
            // A double-click acts like pressing the applicable button, a selection enables that
            // button, and clearing the selection disables both.
            Picker.WorkspaceStreamDoubleClicked += PerformOpenWorkspaceStream;
            Picker.WorkspaceStreamSelected += PerformWorkspaceStreamSelected;
            Picker.WorkspaceStreamUnselected += PerformWorkspaceStreamUnselected;
        }

        /// <summary>
        /// Performs the open selected stream in the stream picker.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void PerformOpenWorkspaceStream(object sender, EventArgs e)
        {
            this.TopStackPanel.ClearError();
            data.SelectedWorkspace = Picker.GetSelectedWorkspaceStream();
            if (data.SelectedWorkspace != null)
            {
                // When snapshots are the source, the page advances instead of finishing, using the
                // next page built by the controller.
                if (!data.SelectBaselineSetAsSource)
                {
                    Finish();
                }
                else
                {
                    NavigationService.Navigate(Controller.CreateNextPage(this));
                }
            }
        }

        /// <summary>
        /// Performs the select a stream in the stream picker.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void PerformWorkspaceStreamSelected(object sender, EventArgs e)
        {
            this.TopStackPanel.ClearError();
            data.SelectedWorkspace = Picker.GetSelectedWorkspaceStream();
            if (data.SelectedWorkspace != null)
            {
                // No need to go to the next page if paths are selected directly
                if (!data.SelectBaselineSetAsSource)
                {
                    // Only the applicable button is enabled; the other one is left as it was.
                    ButtonPanel.EnableFinishButton = true;
                }
                else
                {
                    // Snapshot source: Next leads to the snapshot page.
                    ButtonPanel.EnableNextButton = true;
                }
            }
        }

        private void PerformWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            this.TopStackPanel.ClearError();
            // Clearing SelectedWorkspace and both buttons prevents finishing or advancing with a
            // workspace that is no longer selected.
            data.SelectedWorkspace = null;
            ButtonPanel.EnableNextButton = false;
            ButtonPanel.EnableFinishButton = false;
        }


        #region Methods
        /// <summary>
        /// Finish the wizard.
        /// </summary>
        public override void Finish()
        {
            this.TopStackPanel.ClearError();

            ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(this.Controller.Parent, this.Controller.DialogTitle);
            OperationRunner<RemoteFileSelectionData, WorkspaceDTO> operation = new OperationRunner<RemoteFileSelectionData, WorkspaceDTO>(progressMonitorDialog);
            // GetWorkspaceInfo runs with the shared data as its argument, and
            // GetWorkspaceInfoCompleted handles its result.
            operation.Run(GetWorkspaceInfo, data, GetWorkspaceInfoCompleted);
        }
        
        /// <summary>
        /// Static background step that loads the selected workspace or stream from the repository
        /// named by its own URL.
        /// </summary>
        private static WorkspaceDTO GetWorkspaceInfo(RemoteFileSelectionData argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CompareWithRemote, 100);

            try
            {
                ScmClient wsSvc = ScmClient.DefaultInstance;
                ITeamRepository workspacerep = TeamRepositoryClient.DefaultInstance.GetTeamRepository(argument.SelectedWorkspace.repositoryUrl);
                var wsinfo = wsSvc.GetWorkspace(workspacerep, argument.SelectedWorkspace.ItemId, new SubProgressMonitor(monitor, 50));//discovered that getWorkspace() is causing most of the time i.e 90%, so, giving just 50% to the monitor.
                
                
                return wsinfo;
            }
            finally
            {
                // Closes the monitor whether or not the fetch succeeds.
                monitor.Done();
            }
        }

        private void GetWorkspaceInfoCompleted(RemoteFileSelectionData argument, WorkspaceDTO result, bool iscanceled, Exception exception)
        {

            // A load failure shows its message and disables Finish.
            if (exception != null)
            {
                this.TopStackPanel.OnError(exception.Message);
                this.ButtonPanel.EnableFinishButton = false;
                return;
            }
            bool componentfound = false;
            // A null result or a missing component list counts as the component not being found.
            if ((result != null) && (result.Components != null))
            {
                foreach (Component comp in result.Components)
                {
                    // Stops at the first component whose item ID equals the wizard's ComponentId.
                    if (comp.ItemId.Equals(argument.ComponentId))
                    {
                        componentfound = true;
                        break;
                    }
                }
            }
            if (componentfound)
            {
                ((SelectRemoteFileWizardController)Controller).RunCompleted();
            }
            else
            {
                // The error names a stream or a workspace according to the selection's Stream
                // flag; both buttons are then disabled until the user makes a new selection.
                if (argument.SelectedWorkspace.Stream)
                {
                    this.TopStackPanel.OnError(SCMUILibraryResources.IncorrectStreamSelected);
                }
                else
                {
                    this.TopStackPanel.OnError(SCMUILibraryResources.IncorrectWorkspacSelected);
                }
                this.ButtonPanel.EnableFinishButton = false;
                this.ButtonPanel.EnableNextButton = false;
            }
        }
        #endregion
    } 
}
