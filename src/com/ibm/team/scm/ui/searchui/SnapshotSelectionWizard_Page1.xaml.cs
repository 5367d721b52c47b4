/*
 * Hosts a workspace/stream picker as the first wizard page and keeps the shared wizard data in
 * step with it. The constructor binds the page to the controller's wizard data, seeds the picker
 * from it and subscribes to three picker events. Selecting an item copies it into the data's
 * SelectedWorkspace and enables Next; unselecting clears it and disables Next; a double-click
 * copies it and advances at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.scm.ui.searchui
{
    /// <summary>
    /// SnapshotSelectionWizard_Page1 - This page contains the topmost stackpanel on the wizard.
    /// It allows a user to select a snapshot associated with either a workspace or a stream.
    /// </summary>
    public partial class SnapshotSelectionWizard_Page1 : RTCPage
    {
        SnapshotSelectionWizardData data;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="windowTitle">title of window</param>
        /// <param name="wizardController">the wizard controller</param>
        public SnapshotSelectionWizard_Page1(string windowTitle, WizardController wizardController) :
            base(windowTitle, wizardController)
        {
            InitializeComponent();
            // The controller's WizardData must be a SnapshotSelectionWizardData: the cast yields
            // null otherwise, and the picker setup below reads from it.
            this.data = this.Controller.WizardData as SnapshotSelectionWizardData;
            this.DataContext = data;

            ButtonPanel.SetNavigationHandler(this);

            WorkspaceStreamPicker.InitPicker(this.data.WorkspaceStreamPickerData);
            WorkspaceStreamPicker.WorkspaceStreamDoubleClicked += PerformOpenWorkspaceStream;
            WorkspaceStreamPicker.WorkspaceStreamSelected += PerformWorkspaceStreamSelected;
            WorkspaceStreamPicker.WorkspaceStreamUnselected += PerformWorkspaceStreamUnselected;
        }

        #region Event Handlers
        private void PerformOpenWorkspaceStream(object sender, EventArgs e)
        {
            data.SelectedWorkspace = WorkspaceStreamPicker.GetSelectedWorkspaceStream();
            // SelectedWorkspace is set first, so the wizard data already holds the choice when the
            // wizard moves on.
            GoNext();
        }

        private void PerformWorkspaceStreamSelected(object sender, EventArgs e)
        {
            data.SelectedWorkspace = WorkspaceStreamPicker.GetSelectedWorkspaceStream();
            ButtonPanel.EnableNextButton = true;
        }

        private void PerformWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            this.data.SelectedWorkspace = null;
            // Clearing the selection and disabling Next together keeps Next enabled only while a
            // workspace or stream is recorded.
            ButtonPanel.EnableNextButton = false;
        }
        #endregion
    }
}
