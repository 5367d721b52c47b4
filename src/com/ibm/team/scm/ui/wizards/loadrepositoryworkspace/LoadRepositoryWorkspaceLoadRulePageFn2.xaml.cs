/*
 * Lets the user choose the load rule file for the load wizard and writes each choice into the
 * shared LoadWizardData. The file is either a local file, typed in or picked with a file dialog,
 * or a repository file picked with a repository selection dialog. Radio buttons switch between the
 * two modes. Edits clear dataValidated, and UpdateButtons then checks the path and asks
 * data.ValidateLoad once per change whether Finish or Next should be enabled. The Next and Back
 * buttons navigate, while Cancel and Finish report the outcome through data.OnReturn.
 */
namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using com.ibm.team.repository.common.util;
    using com.ibm.team.scm.ui.dialogs;
    using com.ibm.team.foundation.ui.wpf;
    using System.IO;

    /// <summary>
    /// Interaction logic for LoadRepositoryWorkspaceLoadRulePageFn2.xaml
    /// </summary>
    public partial class LoadRepositoryWorkspaceLoadRulePageFn2 : Page
    {
        /// <summary>
        /// Set once data.ValidateLoad has run for the current choice, so UpdateButtons does not
        /// call it again until an edit clears the flag.
        /// </summary>
        bool dataValidated;

        /// <summary>
        /// Wizard state shared with the other pages; this page takes its initial values from it and
        /// writes the user's choices back into it.
        /// </summary>
        public readonly LoadWizardData data;

        public LoadRepositoryWorkspaceLoadRulePageFn2(LoadWizardData data)
        {
            this.data = data;
            InitializeComponent();
            this.localPathTextbox.Text = data.LocalLoadRuleFile;
            this.remotePathTextbox.Text = data.RemoteLoadRuleFile;
            // The handlers are attached before IsChecked is set, so checking the matching radio
            // runs UpdateRadioGroup and brings the enabled states and data.UseRemoteLoadRule in
            // line with the stored mode.
            this.chooseLocalRadio.Checked += OnModification;
            this.chooseRemoteRadio.Checked += OnModification;
            this.chooseLocalRadio.IsChecked = !data.UseRemoteLoadRule;
            this.chooseRemoteRadio.IsChecked = data.UseRemoteLoadRule;
            // Runs the button check even when setting IsChecked raised no Checked event, for
            // example when that radio was already checked.
            UpdateButtons();
        }

        void BrowseLocal(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.dataValidated = false;
                // The path is stored and shown without its trailing whitespace and separators (see
                // TrimPath).
                this.data.LocalLoadRuleFile = TrimPath(dialog.FileName);
                this.localPathTextbox.Text = this.data.LocalLoadRuleFile;
            }
        }

        void BrowseRemote(object sender, RoutedEventArgs e)
        {
            RepositoryFileSelectionDialog rfdb = new RepositoryFileSelectionDialog(Parent, data.Repository, data.WorkspaceItemId, null, null);
            WPFUtil.ShowModalDialog(rfdb);
            // Nothing changes unless the dialog was confirmed and a resource was actually
            // selected.
            if (rfdb.DialogResult == true && rfdb.SelectedResource != null)
            {
                this.dataValidated = false;
                this.data.RemoteLoadRuleFile = TrimPath(rfdb.SelectedPath);
                this.remotePathTextbox.Text = this.data.RemoteLoadRuleFile;
                // The owning component id and the file's item id are kept in the shared data
                // alongside the path.
                this.data.LoadRuleComponentId = rfdb.ParentComponentId;
                this.data.LoadRuleFileItemId = rfdb.SelectedResource.ItemId;
                UpdateButtons();
            }
        }

        void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            // The next page is chosen by data.GetThirdPage, based on
            // data.CanContinueLoadAfterPrompt.
            NavigationService.Navigate(data.GetThirdPage(data.CanContinueLoadAfterPrompt));
        }

        void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        void OnClickCancelButton(object sender, RoutedEventArgs le)
        {
            // Cancel and Finish do not navigate; they hand the shared data back through
            // data.OnReturn with the matching WizardResult.
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
        }

        /// <summary>
        /// Trims surrounding whitespace first and then any trailing separators, so " C:\rules\ "
        /// becomes "C:\rules\" and then "C:\rules". Because both separator characters are listed,
        /// "a/b/" gives "a/b".
        /// </summary>
        private String TrimPath(String path)
        {
            return path.Trim().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private void OnModification(object sender, RoutedEventArgs e)
        {
            // Only radio buttons trigger a mode update; other senders are ignored.
            if (sender is RadioButton)
            {
                UpdateRadioGroup();
            }
        }

        private void UpdateRadioGroup()
        {
            // Cleared before the branch so that a mode switch is validated afresh. If neither
            // radio is checked, nothing else changes.
            dataValidated = false;
            if (chooseLocalRadio.IsChecked == true)
            {
                data.UseRemoteLoadRule = false;
                localPathTextbox.IsEnabled = true;
                browseLocalButton.IsEnabled = true;
                // Only the local text box and the two browse buttons are toggled; the remote path
                // text box is left as it is.
                BrowseRemoteButton.IsEnabled = false;
                UpdateButtons();
            }
            else if (chooseRemoteRadio.IsChecked == true)
            {
                data.UseRemoteLoadRule = true;
                localPathTextbox.IsEnabled = false;
                browseLocalButton.IsEnabled = false;
                BrowseRemoteButton.IsEnabled = true;
                UpdateButtons();
            }
        }

        private void LocalFilePathModification(object sender, TextChangedEventArgs e)
        {
            // Typing a local path switches to local mode. If that radio was not already checked,
            // its Checked event first runs UpdateRadioGroup and UpdateButtons against the old
            // path.
            chooseLocalRadio.IsChecked = true;
            data.LocalLoadRuleFile = localPathTextbox.Text;
            // Cleared again after the new text is stored, because that earlier pass may have
            // marked the old path as validated.
            dataValidated = false;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Remote mode needs only a non-empty remote path; local mode asks
            // LoadWizardData.IsValidFile about the local path.
            bool isCorrect = (data.UseRemoteLoadRule) ? (!String.IsNullOrEmpty(data.RemoteLoadRuleFile)) : (LoadWizardData.IsValidFile(data.LocalLoadRuleFile));

            if (!isCorrect)
            {
                _Button_Next.IsEnabled = false;
                _Button_Finish.IsEnabled = false;
                return;
            }

            // Once validation has run, the buttons keep the state it set until an edit clears the
            // flag.
            if (!dataValidated)
            {
                // A null result disables both buttons, true enables only Finish, and false enables
                // only Next; for example, false leaves Finish off and Next on.
                bool? result = data.ValidateLoad(this);
                if (!result.HasValue)
                {
                    dataValidated = true;
                    _Button_Finish.IsEnabled = false;
                    _Button_Next.IsEnabled = false;
                    return;
                }

                dataValidated = true;
                _Button_Finish.IsEnabled = result == true;
                _Button_Next.IsEnabled = result == false;
            }
        }
        private void _Preserve_Timestamps_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate state counts as not preserving
            // timestamps.
            data.PreserveFileTimestamps = _Preserve_Timestamps.IsChecked == true;
        }
    }
}
