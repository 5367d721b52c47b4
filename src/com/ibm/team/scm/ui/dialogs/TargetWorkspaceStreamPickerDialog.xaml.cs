/*
 * Asks the user to choose one target workspace or stream, or several, from a picker control. The
 * picker's data context decides the mode: single selection updates SelectedWorkspace and multiple
 * selection updates SelectedWorkspaces. Both modes record the repository named in the picker's
 * combo box. Selection events switch the OK button on and off. A double-click finishes at once and
 * OK closes with DialogResult true, while Cancel first stops any running search.
 */
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui.dialogs
{
    public partial class TargetWorkspaceStreamPickerDialog
    {
        /// <summary>
        /// Read after the dialog closes; it is set from CheckBox_1 in OnFinish.
        /// </summary>
        public bool selectForAll = false;

        public List<BasicWorkspaceDetails> SelectedWorkspaces { get; private set; }
        public BasicWorkspaceDetails SelectedWorkspace { get; private set; }
        public string SelectedRepository { get; private set; }

        private bool Multiselction { get; set; }

        public TargetWorkspaceStreamPickerDialog(DependencyObject parent, string workspaceName, WorkspaceStreamPickerDataContext context)
        {
            InitializeComponent();

            _Message.Text = string.Format(SCMUILibraryResources.SELECT_TARGET_WORKSPACE, workspaceName);

            Picker.InitPicker(context);

            // A double-click finishes the dialog whatever the state of the OK button.
            Picker.WorkspaceStreamDoubleClicked += OnFinish;
            if (!context.AllowMultipleSelection)
            {
                Picker.WorkspaceStreamSelected += PerformWorkspaceStreamSelected;
                Picker.WorkspaceStreamUnselected += PerformWorkspaceStreamUnselected;
            }
            else
            {
                Multiselction = true;
                Picker.WorkspaceStreamSelected += PerformWorkspacesAndStreamsSelected;
                Picker.WorkspaceStreamUnselected += PerformWorkspacesAndStreamsUnselected;
            }
        }
        protected void PerformWorkspaceStreamSelected(object sender, System.EventArgs e)
        {
            SelectedWorkspace = Picker.GetSelectedWorkspaceStream();
            // The repository name is the string content of the combo box item selected in the
            // picker.
            SelectedRepository = ((Picker.SearchRepository.SelectedItem as ComboBoxItem).Content as string);
            Button_OK.IsEnabled = true;
        }
        protected void PerformWorkspaceStreamUnselected(object sender, System.EventArgs e)
        {
            SelectedWorkspace = null;
            Button_OK.IsEnabled = false;
        }

        protected void PerformWorkspacesAndStreamsSelected(object sender, System.EventArgs e)
        {
            SelectedWorkspaces = Picker.GetSelectedWorkspacesAndStreams();
            SelectedRepository = ((Picker.SearchRepository.SelectedItem as ComboBoxItem).Content as string);
            // OK is enabled only for a non-empty list; a null or empty list leaves the button in
            // its current state.
            if (SelectedWorkspaces != null && SelectedWorkspaces.Count > 0)
            {
                Button_OK.IsEnabled = true;
            }
        }
        protected void PerformWorkspacesAndStreamsUnselected(object sender, System.EventArgs e)
        {
            SelectedWorkspaces = null;
            Button_OK.IsEnabled = false;
        }

        protected void OnFinish(object obj, System.EventArgs args)
        {
            selectForAll = CheckBox_1.IsChecked.GetValueOrDefault() == true;
            DialogResult = true;
        }

        protected void OnCancel(object obj, System.EventArgs args)
        {
            // Stops the picker's search, then closes with DialogResult false.
            Picker.CancelSearch();
            DialogResult = false;
        }
    }
}
