/*
 * Page 2 of the snapshot selection wizard, which lists the snapshots of the workspace chosen
 * earlier and returns the picked one to the wizard controller. ShowSnaphots disables the list,
 * shows a wait cursor, and starts WorkerRun through an OperationRunner. WorkerCompleted then
 * reports any error or fills SnapshotListForSelectedWorkspace through AddSnapshotInfo, and always
 * restores the list and cursor. Selecting a snapshot enables Finish. Finish and a double-click
 * both go through PerformAction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;

namespace com.ibm.team.filesystem.ui.searchui {
    /// <summary>
    /// Interaction logic for SnapshotSelectionWizard_Page2.xaml
    /// </summary>
    public partial class SnapshotSelectionWizard_Page2 : RTCPage {

        SnapshotSelectionWizardData data;
        Cursor oldCursor;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="windowTitle">The window title</param>
        /// <param name="wizardController">The Wizard Controller</param>
        /// <param name="panelSummary">panelSummary</param>
        public SnapshotSelectionWizard_Page2(string windowTitle, WizardController wizardController, string panelSummary) 
            : base(windowTitle, wizardController) {

            InitializeComponent();

            this.TopStackPanel.PanelSummary = panelSummary;

            data = Controller.WizardData as SnapshotSelectionWizardData;

            this.DataContext = data;

            this.ButtonPanel.SetNavigationHandler(this);

            this.oldCursor = null;

            // The list control binds to the shared collection, which AddSnapshotInfo refills in
            // place.
            SnapshotListControl.DataContext = data.SnapshotListForSelectedWorkspace;
            this.SnapshotListControl.OnSelectionChanged_SnapshotList += new EventHandler<EventArgs>(SnapshotListControl_OnSelectionChanged_SnapshotList);
            this.SnapshotListControl.OnMouseDoubleClick_SnapshotList += new EventHandler<EventArgs>(SnapshotListControl_OnMouseDoubleClick_SnapshotList);
            ShowSnaphots();
        }

        /// <summary>
        /// Gets called when the List View - Snapshots is to be refetched and re-populated.
        /// </summary>
        public void ShowSnaphots() {
            SnapshotListControl.IsEnabled = false;
            // The current override is saved so that WorkerCompleted can restore it once the fetch
            // ends.
            this.oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            IProgressViewer progressViewer = new HiddenProgressViewer();
            OperationRunner<SnapshotSelectionWizardData, com.ibm.team.filesystem.rest.client.sync.GetBaselineSetsDTO> runner =
                new OperationRunner<SnapshotSelectionWizardData, com.ibm.team.filesystem.rest.client.sync.GetBaselineSetsDTO>(progressViewer);

            // WorkerRun does the fetch, and WorkerCompleted receives its result, cancellation flag
            // and error.
            runner.Run(WorkerRun, data, (OperationRunner<SnapshotSelectionWizardData, com.ibm.team.filesystem.rest.client.sync.GetBaselineSetsDTO>.RunCompleted)WorkerCompleted);
        }

        private com.ibm.team.filesystem.rest.client.sync.GetBaselineSetsDTO WorkerRun(SnapshotSelectionWizardData data, IProgressMonitor monitor) {
            // Work is split 10 ways: 2 units are marked done at once, and the remaining 8 go to
            // GetSnapshots through a sub-monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingSnapshots, 10);
            monitor.Worked(2);
            try {
                com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                parms.repositoryUrl = data.RepositoryURL;
                // SelectedWorkspace must already be set, as page 1 does before Next is enabled.
                parms.workspaceItemId = data.SelectedWorkspace.ItemId;
                return com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetSnapshots(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                // Done runs even when GetSnapshots throws, and the exception then reaches
                // WorkerCompleted as its error.
                monitor.Done();
            }
        }

        private void WorkerCompleted(SnapshotSelectionWizardData input, com.ibm.team.filesystem.rest.client.sync.GetBaselineSetsDTO result, bool isCancelled, Exception error) {
            try {
                if (!isCancelled) {
                    if (error != null) {
                        ExceptionHandler.Handle(FilesystemUILibraryResources.FetchingSnapshotsTitle, FilesystemUILibraryResources.ProblemFetchingSnapshots, error);
                    } else if (result != null && SnapshotListControl.CheckAccess()) {
                        AddSnapshotInfo(input, result);
                    }
                }
            } finally
            {
                // This runs on every outcome, including cancellation and errors, so the page never
                // stays disabled with a wait cursor.
                SnapshotListControl.IsEnabled = true;
                Mouse.OverrideCursor = oldCursor;
            }
        }

        private void AddSnapshotInfo(SnapshotSelectionWizardData input, com.ibm.team.filesystem.rest.client.sync.GetBaselineSetsDTO result) {
            // If BaselineSets is null, the existing list is left as it is rather than cleared.
            if (input != null && result != null && result.BaselineSets != null) {
                data.SnapshotListForSelectedWorkspace.Clear();
                // Each BaselineSetDTO becomes one SnapshotListDialogData, in the order the server
                // returned them.
                foreach (com.ibm.team.filesystem.rest.client.core.BaselineSetDTO baselineSetDTO in result.BaselineSets) {
                    data.SnapshotListForSelectedWorkspace.Add(new SnapshotListDialogData(baselineSetDTO));
                }
            }
        }

        private void SnapshotListControl_OnSelectionChanged_SnapshotList(object sender, EventArgs e) {
            if (this.SnapshotListControl.ListView_Snapshots.SelectedItem != null) {
                data.SelectedSnapshot = this.SnapshotListControl.ListView_Snapshots.SelectedItem as SnapshotListDialogData;
                this.ButtonPanel.EnableFinishButton = true;
            } else {
                this.ButtonPanel.EnableFinishButton = false;
            }
        }

        private void SnapshotListControl_OnMouseDoubleClick_SnapshotList(object sender, EventArgs e) {
            PerformAction();
        }

        private void PerformAction() {
            // With a selection the wizard returns FINISH. With no selection it returns CANCEL with
            // the same data.
            if (this.SnapshotListControl.ListView_Snapshots.SelectedItem != null) {
                data.SelectedSnapshot = this.SnapshotListControl.ListView_Snapshots.SelectedItem as SnapshotListDialogData;
                Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, data));
            } else {
                Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.CANCEL, data));
            }
        }

        /// <summary>
        /// The Finish button takes the same route as a double-click.
        /// </summary>
        public override void Finish() {
            PerformAction();
        }
    }
}
