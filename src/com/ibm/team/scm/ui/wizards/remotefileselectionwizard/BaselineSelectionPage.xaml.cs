/*
 * Lists the baselines of one component so the user can pick one in the remote file selection
 * wizard. The constructor empties data.AllBaselinesForComponent and starts a blocking background
 * fetch behind a progress dialog. WorkerCompleted turns each returned BaselineDTO into a list item
 * in that shared collection, which the page shows through its DataContext. A selection is stored
 * as data.SelectedBaseline and drives the Finish button, and Finish passes control to the
 * controller's RunCompleted.
 */
using System;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.resources;


namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    /// <summary>
    /// Interaction logic for BaselineSelectionPage.xaml
    /// </summary>
    public partial class BaselineSelectionPage : RTCPage
    {

        /// <summary>
        /// Shared wizard state taken from the controller; it is null if WizardData is not a
        /// RemoteFileSelectionData.
        /// </summary>
        private RemoteFileSelectionData data;

        public BaselineSelectionPage(SelectRemoteFileWizardController controller)
        {
            // The controller must be assigned first, because the next line reads WizardData
            // through it.
            this.Controller = controller;
            data = this.Controller.WizardData as RemoteFileSelectionData;
            this.InitializeComponent();
            this.ButtonPanel.SetNavigationHandler(this);
            this.DataContext = data;
            // The collection lives in the shared data, so clearing it keeps a re-created page from
            // appending duplicate baselines.
            this.data.AllBaselinesForComponent.Clear();
            this.GetBaselines();

        }

        private void GetBaselines()
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(this.Controller.Parent, SCMUILibraryResources.FETCHING_COMPONENTS_TITLE);
            OperationRunner<Object, BaselineDTO[]> getBaselinesOperation = new OperationRunner<Object, BaselineDTO[]>(dialog);
            // Blocking keeps the user from interacting with the parent until the fetch completes.
            getBaselinesOperation.IsBlocking = true;
            getBaselinesOperation.Run(delegate(Object nullObj, IProgressMonitor monitor)
            {
                // Progress totals 10 units: 1 before the call, 8 given to the service call through
                // the sub-monitor, and 1 in the finally block.
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                SCMUILibraryResources.FETCHING_BASELINES_MESSAGE, 10);
                monitor.Worked(1);
                try
                {
                    com.ibm.team.filesystem.rest.client.sync.GetBaselinesDTO baselines =
                           FilesystemClient.DefaultInstance.GetBaselines(data.Repository, null,
                                              data.ComponentId, new SubProgressMonitor(monitor, 8));
                    // When no DTO comes back, null is returned, and WorkerCompleted then adds
                    // nothing.
                    if (baselines != null)
                        return baselines.BaselinesInRepository;
                    else
                        return null;
                }
                finally
                {
                    // Placing these calls in finally completes the monitor even when GetBaselines
                    // throws.
                    monitor.Worked(1);
                    monitor.Done();
                }
            }, new Object(), this.WorkerCompleted);
        }

        

        private void WorkerCompleted(Object input, BaselineDTO[] baselines,
                                bool isCancelled, System.Exception error)
        {
            // On cancel, the list stays empty from the constructor's clear, and Finish is turned
            // off.
            if (isCancelled)
            {
                this.ButtonPanel.EnableFinishButton = false;
                return;
            }

            if (error != null)
            {
                // The error is reported under the add-component title.
                ExceptionHandler.Handle(Controller.Parent,
                                        SCMUILibraryResources.ADD_COMPONENT_TITLE,
                                        SCMUILibraryResources.FETCHING_BASELINES_ERROR,
                                        error);
                this.ButtonPanel.EnableFinishButton = false;
                return;
            }

            try
            {
                // A null or empty result leaves the list empty and the Finish button unchanged.
                if (baselines != null && baselines.Length > 0)
                {
                    foreach (BaselineDTO b in baselines)
                    {
                        com.ibm.team.scm.ui.itemssources.ListBox_BaselineItem ListBoxItem = new com.ibm.team.scm.ui.itemssources.ListBox_BaselineItem(b);
                        this.data.AllBaselinesForComponent.Add(ListBoxItem);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any failure while building items is only traced, so items added before the
                // failure stay in the list.
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "SelectRemoteFile::WorkerCompleted error " + e);
            }
        }

        private void OnSelectBaseline(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The as-cast yields null when nothing is selected, for example after Deselect, and
            // that turns Finish off.
            data.SelectedBaseline = this.ListBox_Baselines.SelectedItem as com.ibm.team.scm.ui.itemssources.ListBox_BaselineItem;
            if (data.SelectedBaseline != null)
            {
                this.ButtonPanel.EnableFinishButton = true;
                
            }
            else
            {
                this.ButtonPanel.EnableFinishButton = false;
            }
        }

        /// <summary>
        /// The selected baseline is already stored in the shared data, so the controller can read
        /// it from there.
        /// </summary>
        public override void Finish()
        {
            ((SelectRemoteFileWizardController)this.Controller).RunCompleted();
        }


    }
}
