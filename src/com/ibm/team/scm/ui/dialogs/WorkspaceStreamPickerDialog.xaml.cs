/*
 * Wraps a workspace/stream picker control in a dialog window and records what the user selected,
 * so the caller can read it after the window closes. The constructor wires the picker's selection
 * events to one of two handler pairs. Single selection fills SelectedWorkspace, multiple selection
 * fills SelectedWorkspaces, and both record the repository name shown in the picker's combo box.
 * Selecting enables OK, while unselecting disables it and clears the stored selection. A
 * double-click closes with a true result, and cancel stops any running search before closing with
 * false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for WorkspaceStreamPickerDialog.xaml
    /// </summary>
    public partial class WorkspaceStreamPickerDialog : Window
    {
        /// <summary>
        /// Set only when the context allows multiple selection; it stays null in single-selection
        /// mode.
        /// </summary>
        public List<BasicWorkspaceDetails> SelectedWorkspaces { get; private set;}
        /// <summary>
        /// Set only in single-selection mode; null after an unselect.
        /// </summary>
        public BasicWorkspaceDetails SelectedWorkspace { get; private set; }
        public string SelectedRepository { get; private set; }

        private bool Multiselction { get; set; }

		public bool IsHierarchicalReplace
		{
			get { return Picker.IsHierarchicalReplace; }
		}
		
        public WorkspaceStreamPickerDialog(DependencyObject parent, WorkspaceStreamPickerDataContext context)
        {
            InitializeComponent();
            
			WPFUtil.ParentToWin32Window(parent, this);

            Picker.InitPicker(context);
            Picker.WorkspaceStreamDoubleClicked += OnFinish;
            if (!context.AllowMultipleSelection){
                Picker.WorkspaceStreamSelected += PerformWorkspaceStreamSelected;
                Picker.WorkspaceStreamUnselected += PerformWorkspaceStreamUnselected;
                // The title follows the search filter (streams only, workspaces only, or both),
                // using singular titles here and plural ones in the multi-select branch.
                Title = context.SearchInput.StreamsOnly ? ScmUILibraryCommonMessages.SELECT_STREAM_TITLE :
                    (context.SearchInput.WorkspacesOnly ? ScmUILibraryCommonMessages.SELECT_WORKSPACE_TITLE :
                    ScmUILibraryCommonMessages.SELECT_STREAM_WORKSPACE_TITLE);
            } else {
                Multiselction = true;
                Picker.WorkspaceStreamSelected += PerformWorkspacesAndStreamsSelected;
                Picker.WorkspaceStreamUnselected += PerformWorkspacesAndStreamsUnselected;
                Title = context.SearchInput.StreamsOnly ? ScmUILibraryCommonMessages.SELECT_STREAMS_TITLE :
                    (context.SearchInput.WorkspacesOnly ? ScmUILibraryCommonMessages.SELECT_WORKSPACES_TITLE :
                    ScmUILibraryCommonMessages.SELECT_STREAMS_AND_WORKSPACES_TITLE);
            }
        }
        
        private void PerformWorkspaceStreamSelected(object sender, EventArgs e)
        {
            SelectedWorkspace = Picker.GetSelectedWorkspaceStream();
            // The repository name is the string content of the combo box's selected ComboBoxItem.
            SelectedRepository = (Picker.SearchRepository.SelectedItem as ComboBoxItem).Content as System.String;
            Button_OK.IsEnabled = true;
        }
        
        private void PerformWorkspaceStreamUnselected(object sender, EventArgs e)
        {
            SelectedWorkspace = null;
            Button_OK.IsEnabled = false;
        }

        private void PerformWorkspacesAndStreamsSelected(object sender, EventArgs e)
        {
           SelectedWorkspaces = Picker.GetSelectedWorkspacesAndStreams();
            SelectedRepository = (Picker.SearchRepository.SelectedItem as ComboBoxItem).Content as System.String;
           // OK is enabled only when at least one item is selected; a null or empty result leaves
           // the button as it was.
           if (SelectedWorkspaces != null && SelectedWorkspaces.Count > 0)
           {
               Button_OK.IsEnabled = true;
           }            
        }

        private void PerformWorkspacesAndStreamsUnselected(object sender, EventArgs e)
        {
            SelectedWorkspaces = null;
            Button_OK.IsEnabled = false;
        }

        private void OnFinish(object obj, EventArgs args)
        {
            // Setting DialogResult on a window shown modally closes it. Because OnFinish is also
            // bound to double-click, double-clicking an item accepts the dialog without pressing
            // OK.
            DialogResult = true;
        }

        private void OnCancel(object obj, EventArgs args)
        {
            // Any search still running in the picker is stopped before the window closes.
            Picker.CancelSearch();
            DialogResult = false;
        }
    }
}
