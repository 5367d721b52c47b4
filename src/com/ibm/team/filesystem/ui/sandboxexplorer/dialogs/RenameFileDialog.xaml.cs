/*
 * Edits the Filename of one LoadRuleFile, which is also the binding context. OK writes the trimmed
 * text back and closes with DialogResult true. Cancel closes with false and leaves the file
 * untouched. While the text is empty or whitespace, an error message shows and OK is disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.dialogs
{
    /// <summary>
    /// Interaction logic for RenameFileDialog.xaml
    /// </summary>
    public partial class RenameFileDialog : Window
    {
        private LoadRuleFile selection;
        /// <summary>
        /// Records that the error is showing, so the first non-blank text afterwards clears it
        /// once.
        /// </summary>
        private bool error = false;
        public RenameFileDialog(Window parent, LoadRuleFile selection)
        {
            this.selection = selection;
            this.DataContext = this.selection;
            InitializeComponent();
        }

        void OnOK(object sender, RoutedEventArgs e)
        {
            // Trimming means " a.txt " is stored as "a.txt".
            selection.Filename = fileName.Text.Trim();

            DialogResult = true;
            Close();
        }

        void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OnFilenameChange(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(fileName.Text))
            {
                error = true;
                ShowErrorMessage();
                EnableActionButton(false);
                return;
            }
            // Only a change back from the error state clears the message and re-enables OK; other
            // keystrokes do nothing here.
            if (error)
            {
                error = false;
                ClearErrorMessage();
                EnableActionButton(true);
            }
        }

        private void ShowErrorMessage()
        {
            this.errorMessage.Text = SCMUIConstants.LOAD_RULE_FILE_NAME_EMPTY;
        }

        private void ClearErrorMessage()
        {
            this.errorMessage.Text = String.Empty;
        }

        private void EnableActionButton(bool enabled)
        {
            OkButton.IsEnabled = enabled;
        }
    }
}
