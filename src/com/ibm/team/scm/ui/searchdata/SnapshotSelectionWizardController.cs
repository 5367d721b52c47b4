/*
 * Runs a two-page wizard for choosing snapshots and keeps its state in a
 * SnapshotSelectionWizardData instance shared with the pages through WizardData. One constructor
 * seeds that data from a workspace sync DTO and hides the repository picker. The others start from
 * a repository URL, with optional repository picker and multi-select. CreateFirstPage builds the
 * workspace/stream picker for the current repository, and CreateNextPage resets the snapshot list
 * before building the second page. OnReturn turns the wizard result into IsFinished and a
 * selection before handing on to the base class.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.scm.ui.searchdata {

    public class SnapshotSelectionWizardController : WizardController {

        private SnapshotSelectionWizardData data;
        private readonly string windowTitle;
        private readonly string panelSummary;
        private readonly bool showRepoPicker;
        private readonly bool allowMultiSelect;
        #region constructor
        /// <summary>
        /// allowMultiSelect is not assigned here, so it stays false.
        /// </summary>
        public SnapshotSelectionWizardController(DependencyObject parentControl, string title, string windowTitle, string panelTitle, WorkspaceSyncDTO workspaceSyncDTO)
            : base(parentControl, title) {
            this.data = new SnapshotSelectionWizardData(workspaceSyncDTO);
            // Assigning WizardData lets the base class and pages reach the same data instance this
            // controller updates.
            base.WizardData = data;
            this.windowTitle = windowTitle;
            this.panelSummary = panelTitle;
            this.showRepoPicker = false;
        }

        public SnapshotSelectionWizardController(DependencyObject parentControl, string title, string windowTitle, string panelTitle, string repositoryURL)
            : this(parentControl, title, windowTitle, panelTitle, repositoryURL, false, false) {
        }
        public SnapshotSelectionWizardController(DependencyObject parentControl, string title, string windowTitle, string panelTitle, string repositoryURL, bool showRepoPicker, bool allowMultipleSelect)
            : base(parentControl, title) {
            this.data = new SnapshotSelectionWizardData(repositoryURL);
            this.windowTitle = windowTitle;
            this.panelSummary = panelTitle;
            base.WizardData = this.data;
            this.showRepoPicker = showRepoPicker;
            this.allowMultiSelect = allowMultipleSelect;
        }
        #endregion

        #region wizards
        public override Page CreateFirstPage() {
            // RepositoryURL is read when the page is created; the data's SelectedWorkspace setter
            // can change it to the chosen workspace's repository.
            ITeamRepository teamRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.RepositoryURL); // get the team repo
            data.WorkspaceStreamPickerData = new WorkspaceStreamPickerDataContext(teamRepo, this.showRepoPicker, false, false); // make a new WorkspaceStreamPickerData
            return new SnapshotSelectionWizard_Page1(this.windowTitle, this); // new the first page
        }

        public override Page CreateNextPage(Page currentPage) {
            // A fresh collection is made each time the second page is built, so moving back and
            // forward again starts from an empty list.
            data.SnapshotListForSelectedWorkspace = new ObservableCollection<SnapshotListDialogData>();
            return new SnapshotSelectionWizard_Page2(this.windowTitle, this, this.panelSummary, this.allowMultiSelect);
        }
        #endregion

        public override void OnReturn(object sender, com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs e) {

            // Finished only for FINISH with at least one snapshot; FINISH with an empty or null
            // selection counts as not finished.
            if (e.Result == com.ibm.team.foundation.ui.wizards.WizardResult.FINISH && data.SelectedSnapshots != null && data.SelectedSnapshots.Count > 0) {
                data.IsFinished = true;
            } else {
                data.IsFinished = false;

                if (data.SelectedSnapshots != null) {
                    // Clearing the old list also empties it for anyone still holding that
                    // instance.
                    data.SelectedSnapshots.Clear();
                }
                
                // After a non-finish, SelectedSnapshots is always an empty list, never null.
                data.SelectedSnapshots = new List<SnapshotListDialogData>();     // just being defensive on this one, since we expect the dialog have this value
            }


            base.OnReturn(sender, e);
        }
    }
}
