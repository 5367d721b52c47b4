/*
 * Shows an options page with one checkbox for the prompt-user-for-solution-open preference, and
 * keeps the pending choice in a field between opening and saving. InitializeUIOnOpen copies the
 * stored preference into both the checkbox and the field. The click handler updates only the
 * field, and OnSave writes the field back to ScmPreferences.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.preference.pages;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.scm.ui.preferences.ui
{
    /// <summary>
    /// Interaction logic for SandboxOptionUI.xaml
    /// </summary>
    public partial class SandboxOptionUI : com.ibm.team.foundation.preference.ui.OptionPageUserControl
    {
        private bool _promptUserForSolutionOpenKey;

        public SandboxOptionUI()
            : base()
        {
            InitializeComponent();     
            this.sandboxHeader.Header = com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.SANDBOX_GROUP_BOX;
            this.promptUserForOpenSolutionText.Text = com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.PromptSolutionOpenPrefence;
        }

        
        public override void InitializeUIOnOpen()
        {
            // The field is seeded here as well as the checkbox, so a save without any click finds
            // the values equal and writes nothing.
            this.promptUserForOpenSolution.IsChecked = this._promptUserForSolutionOpenKey = ScmPreferences.Instance.PromptUserForSolutionOpen;
        }


        #region IOptionPage

        public override void SetOptionPage(TeamConcertOptionPage optionPage)
        {
        }

        public override bool OnSave()
        {
            // The preference is assigned only when the pending value differs from the stored one.
            if (ScmPreferences.Instance.PromptUserForSolutionOpen != _promptUserForSolutionOpenKey)
            {
                ScmPreferences.Instance.PromptUserForSolutionOpen = _promptUserForSolutionOpenKey;
            }
            // Returns true whether or not anything was written.
            return true;
        }
        #endregion

        private void CheckBox_PromptUserForOpenSolution_Click(object sender, RoutedEventArgs e)
        {
            // A null (indeterminate) check state counts as false.
            this._promptUserForSolutionOpenKey = this.promptUserForOpenSolution.IsChecked.GetValueOrDefault() && this.promptUserForOpenSolution.IsChecked.HasValue;
        }

    }
}
