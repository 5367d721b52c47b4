/*
 * Page 1 of the snapshot selection wizard, where the user picks a workspace or stream and the
 * choice goes into the SnapshotSelectionWizardData shared through the wizard controller. Selecting
 * in the picker stores the choice and enables Next. Unselecting clears it and disables Next. A
 * double-click stores the choice and advances at once. SnapshotSelectionWizard_Page2 later reads
 * SelectedWorkspace.ItemId from the same object to fetch snapshots.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.filesystem.ui.searchui {
    /// <summary>
    /// Interaction logic for SnapshotSelectionWizard_Page1.xaml
    /// </summary>
    public partial class SnapshotSelectionWizard_Page1 : RTCPage {

        SnapshotSelectionWizardData data;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="windowTitle">The window title</param>
        /// <param name="wizardController">The wizard controller</param>
        public SnapshotSelectionWizard_Page1(string windowTitle, WizardController wizardController)
            : base(windowTitle, wizardController) {

            InitializeComponent();

            // The controller's WizardData must be a SnapshotSelectionWizardData, because the
            // picker setup below dereferences it.
            data = Controller.WizardData as SnapshotSelectionWizardData;

            this.DataContext = data;

            this.ButtonPanel.SetNavigationHandler(this);

            this.WorkspaceStreamPicker.InitPicker(data.WorkspaceStreamPickerData);
            // Double-click skips the Next button by storing the selection and calling GoNext
            // directly.
            this.WorkspaceStreamPicker.WorkspaceStreamDoubleClicked += PerformOpenWorkspaceStream;
            this.WorkspaceStreamPicker.WorkspaceStreamSelected += PerformWorkspaceStreamSelected;
            this.WorkspaceStreamPicker.WorkspaceStreamUnselected += PerformWorkspaceStreamUnselected;
        }

        private void PerformOpenWorkspaceStream(object sender, EventArgs e) {

            data.SelectedWorkspace = this.WorkspaceStreamPicker.GetSelectedWorkspaceStream();

            this.GoNext();
        }

        private void PerformWorkspaceStreamSelected(object sender, EventArgs e) {

            data.SelectedWorkspace = this.WorkspaceStreamPicker.GetSelectedWorkspaceStream();

            this.ButtonPanel.EnableNextButton = true;
        }

        private void PerformWorkspaceStreamUnselected(object sender, EventArgs e) {

            // Clearing the choice keeps a stale workspace from reaching the snapshot fetch.
            data.SelectedWorkspace = null;

            this.ButtonPanel.EnableNextButton = false;
        }
    }
}
