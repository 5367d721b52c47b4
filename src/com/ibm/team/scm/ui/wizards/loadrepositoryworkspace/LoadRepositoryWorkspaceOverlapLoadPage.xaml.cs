/*
 * Wizard page that lists load problems caused by overlapping content and lets the user decide
 * whether the load overwrites local changes. The checkbox shows the inverse of
 * LoadWizardData.PreserveLocalChanges, and its handlers write the choice back to that shared data.
 * Back returns to the previous page, and Cancel reports a cancelled result through the data's
 * OnReturn.
 */
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public partial class LoadRepositoryOverlapLoadPage : Page
    {
        public readonly LoadWizardData data;

        public bool Result { get; private set; }

        public LoadRepositoryOverlapLoadPage(LoadWizardData data, List<LoadProblem> problems)
        {
            this.data = data;
            this.InitializeComponent();

            // The problem list is bound directly as the items source, so the caller's list is
            // shown as passed.
            OverWriteContent._List.ItemsSource = problems;
            OverWriteContent._Title.Content = SCMUILibraryResources.LoadRepositoryConflictPage_problem_dialog_title;
            OverWriteContent._Description.Content = SCMUILibraryResources.LoadRepositoryOverlapLoadPage_problem_dialog_description;

            _Button_Finish.IsEnabled = false;
            // Checked means overwrite, so the box starts as the negation of the preserve flag.
            _OverwriteLocal.IsChecked = ( !data.PreserveLocalChanges );
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs a)
        {
            // Cancelling goes through the shared data object so the wizard's owner receives the
            // Canceled result.
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        private void OverwriteLocal_Checked(object sender, RoutedEventArgs e)
        {
            data.PreserveLocalChanges = false;
        }

        private void OverwriteLocal_Unchecked(object sender, RoutedEventArgs e)
        {
            data.PreserveLocalChanges = true;
        }

    }
}
