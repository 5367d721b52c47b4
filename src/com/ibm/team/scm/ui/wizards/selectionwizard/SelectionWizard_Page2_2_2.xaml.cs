/*
 * Wizard page that lists the snapshots of the workspace selected in WorkspaceStreamPickerData and
 * lets the user pick one before finishing. Construction clears the shared snapshot list in
 * SelectionWizardData and starts a blocking OperationRunner that fetches the workspace and its
 * snapshots, filling AllSnapshotsFromWS on the dispatcher thread. The completion callback acts
 * only on failure or cancellation, clearing the list and reporting errors. Selecting an entry
 * stores it in SelectedBaselineSet and toggles Finish, and Finish validates when a component is
 * being replaced before running the controller's operation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.client;
using System.Windows.Threading;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.filesystem.client;
using com.ibm.team.RTC.NET.diagnostic;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    /// <summary>
    /// Interaction logic for SelectionWizard_Page2_2_2.xaml
    /// </summary>
    public partial class SelectionWizard_Page2_2_2 : RTCPage
    {
        private SelectionWizardData data;
        /// <summary>
        /// Checks this page on Finish when data.ReplaceComponent is set; the constructor hands it
        /// this page.
        /// </summary>
        private SelectionWizardGoNextValidator Validator;

        public SelectionWizard_Page2_2_2(SelectionWizardController controller)
            : this(controller, new SelectionWizardGoNextValidator())
        {

        }

        /// <summary>
        /// Lets a caller supply the validator; the single-argument constructor passes a new
        /// SelectionWizardGoNextValidator.
        /// </summary>
        public SelectionWizard_Page2_2_2(SelectionWizardController controller, SelectionWizardGoNextValidator validator)
        {
            this.Controller = controller;
            this.data = controller.WizardData as SelectionWizardData;
            InitializeComponent();
            this.Validator = validator;
            validator.SetWizadPageToValidate(this);
            if (data != null && !String.IsNullOrEmpty(data.title))
            {
                WindowTitle = data.title;
            }
            if (data.ReplaceComponent)
            {
                this.TopStackPanel.PanelSummary = SCMUILibraryResources.SELECT_A_SNAPSHOT_SUMMARY;
            }
            this.ButtonPanel.SetNavigationHandler(this);

            this.DataContext = data;
            //On entry the Next button is disabled.
            this.ButtonPanel.EnableNextButton = false;

            // Clearing first drops entries already held in the shared wizard data before the new
            // fetch refills the list.
            data.AllSnapshotsFromWS.Clear();
            GetSnapshotsForSelection();
        }

        #region Validation

        private void GetSnapshotsForSelection()
        {
            // 1. Show the progress indicator
            ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(this.Controller.Parent, SCMUILibraryResources.FETCHING_SNAPSHOTS);

            // 2. Start the OperationRunner that loads the snapshots
            OperationRunner<ITeamRepository, Object> loadSnapshotsOperationRunner = new OperationRunner<ITeamRepository, object>(progressMonitorDialog);
            // Blocking run under a progress dialog. Work units: 10 at start, 20 for the workspace
            // fetch, 60 for the snapshots and 10 at the end, 100 in total.
            loadSnapshotsOperationRunner.IsBlocking = true;
            loadSnapshotsOperationRunner.Run(delegate(ITeamRepository repository, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE, 100);
                // 2.1 Update the label of progress indicator
                monitor.Worked(10);

                try
                {
                    var selectionWizard = data;
                    // The repository argument from the runner is not used here: the workspace is
                    // read from the repository found by the selected workspace's URL, and
                    // snapshots from the search criteria's repository.
                    var wsLocation = selectionWizard.WorkspaceStreamPickerData.SelectedWorkspace.Workspace;
                    var teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wsLocation.repositoryUrl);
                    var ws = ScmClient.DefaultInstance.GetWorkspace(teamRepository, wsLocation.ItemId, new SubProgressMonitor(monitor, 20)).Workspace;

                    var baselineSets = FilesystemClient.DefaultInstance.GetSnapshots(selectionWizard.WorkspaceStreamPickerData.SearchCriteria.Repository, ws, new SubProgressMonitor(monitor, 60));

                    // The list is rebuilt inside a delegate passed to Dispatcher.Invoke, so the
                    // collection changes on the page's dispatcher thread and the operation waits
                    // until that update finishes.
                    var action = new UpdateSnapshotSource(delegate()
                    {
                        data.AllSnapshotsFromWS.Clear();
                        if (baselineSets.Count > 0)
                        {
                            foreach (var bl in (List<BaselineSetWorkingCopy>)baselineSets)
                            {
                                ListBox_BaselineSetItem bsi = new ListBox_BaselineSetItem(bl);
                                data.AllSnapshotsFromWS.Add(bsi);
                            }
                        } //end of if we got baseline sets
                    });

                    //update data
                    Dispatcher.Invoke(DispatcherPriority.Normal, action);

                }
                finally
                {
                    // continue the work
                    monitor.Worked(10);
                    // The finally block marks the monitor done even when a fetch throws.
                    monitor.Done();
                }
                // Returns null because the snapshots are delivered through the dispatcher update,
                // not through the runner's result.
                return null;
            }, data.Repository, GetSnapshotsComplete);
        }

        /// <summary>
        /// A named parameterless delegate type, so anonymous methods can be passed to
        /// Dispatcher.Invoke, which takes a Delegate.
        /// </summary>
        private delegate void UpdateSnapshotSource();

        /// <summary>
        /// On success nothing is done, since the list was filled during the operation. On cancel or
        /// error the list is cleared and Finish disabled, and an error is also reported through
        /// ExceptionHandler. Any exception raised here is traced as a warning and swallowed.
        /// </summary>
        void GetSnapshotsComplete(ITeamRepository repository, Object result, bool isCancelled, Exception error)
        {
            try
            {
                // 1. Fetching was cancelled or failed. Clear the list and display an error message
                if (isCancelled || error != null)
                {
                    UpdateSnapshotSource action = new UpdateSnapshotSource(delegate()
                    {
                       data.AllSnapshotsFromWS.Clear();
                          ButtonPanel.EnableFinishButton = false; 
                    });


                    //update data
                    Dispatcher.Invoke(DispatcherPriority.Normal, action);

                    if (error != null)
                    {
                        ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.FETCHING_SNAPSHOTS, SCMUILibraryResources.FETCHING_SNAPSHOTS_ERROR, error);
                        ButtonPanel.EnableFinishButton = false;
                    }                    
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "AddComponent_Page2_2_1::GetComponentsComplete: error " + ex);
                return;
            }

        }
        #endregion


        private void ListBox_Snapshots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as cast stores null when nothing is selected, and Finish is enabled only for a
            // non-null selection.
            data.SelectedBaselineSet = ListBox_Snapshots.SelectedItem as ListBox_BaselineSetItem;
            this.TopStackPanel.ClearError();
            if (data.SelectedBaselineSet != null)
            {
                ButtonPanel.EnableFinishButton = true;
            }
            else
            {
                ButtonPanel.EnableFinishButton = false;
            }
        }

        public override void Finish() 
        {
            string error;
            bool isValid = true;
            // Validation runs only when replacing a component; otherwise isValid stays true and
            // the operation starts directly.
            if (data.ReplaceComponent)
            {
                isValid = Validator.Validate(out error);
                if (!isValid)
                {
                    this.TopStackPanel.OnError(error);
                    isValid = false;
                    ButtonPanel.EnableFinishButton = false;
                }
                else
                {
                    this.TopStackPanel.ClearError();
                    ButtonPanel.EnableFinishButton = true;     
                }
            }
            if (isValid)
            {
                // 3. Run the operation that actually does the work
                OperationRunner<SelectionWizardData, bool> displayProgressRunner = new OperationRunner<SelectionWizardData, bool>(new HiddenProgressViewer());
                // Runs the controller's RunBeforeOperation with the wizard data behind a hidden
                // progress viewer and calls RunBeforeOperationCompleted when it ends.
                displayProgressRunner.Run((Controller as SelectionWizardController).RunBeforeOperation,
                            data, (Controller as SelectionWizardController).RunBeforeOperationCompleted);
            }
        }
    }
}
