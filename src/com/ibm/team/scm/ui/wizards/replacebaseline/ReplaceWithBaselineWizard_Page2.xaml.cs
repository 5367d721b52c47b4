/*
 * Second page of the replace-with-baseline wizard, used for hierarchical replacement: it shows the
 * hierarchy of the baseline picked on the first page, which it reads from the shared wizard data.
 * Its checkbox mirrors data.ReplaceWithHierarchy, and unchecking it sends the user back. The page
 * remembers which baseline's hierarchy is on screen, so revisiting with the same selection does
 * not fetch again. Finish stores the hierarchy choice as the preference and returns FINISH to the
 * controller.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.scm.ui.wizards.replacebaseline
{
    public partial class ReplaceWithBaselineWizard_Page2 : RTCPage
    {
        private readonly ReplaceWithBaselineWizardData data;
        /// <summary>
        /// Baseline whose hierarchy is currently displayed; null means the result section is empty.
        /// </summary>
        private BaselineListDialogData showingHierarchyForBaseline = null;

        public ReplaceWithBaselineWizard_Page2(ReplaceWithBaselineWizardController controller) : base(controller)
        {
            this.InitializeComponent();
            data = controller.WizardData as ReplaceWithBaselineWizardData;
            checkbox_replaceHierarchy.Content = SCMUILibraryResources.ReplaceBaselineHierarchyMessage;
            this.Loaded += OnPageLoad;
        }

        internal virtual void EnableNextButton(bool isEnable)
        {
            this.Button_Next.IsEnabled = isEnable;
        }

        /// <summary>
        /// Next has no action on this page.
        /// </summary>
        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            // nothing to do.
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            this.GoBack();
        }

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            ScmPreferences.Instance.ReplaceBaselineWithHierarchy = data.ReplaceWithHierarchy;
            this.Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.FINISH, this.Controller.WizardData));
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs a)
        {
            this.Cancel();
        }

        private void OnPageLoad(object sender, RoutedEventArgs e)
        {
            // Copied on every load so the checkbox matches any change made on the first page.
            checkbox_replaceHierarchy.IsChecked = data.ReplaceWithHierarchy;
            // Fetches only when the selection differs from what is shown: going back and returning
            // with the same baseline reuses the shown hierarchy, while picking another baseline
            // triggers a new fetch.
            if (data.SelectedBaseline != null && NotShowingHierarchyForSelectedBaseline())
            {
                baselineHierarchyUserControl.FetchBaselineHierarchy(data.RepositoryUrl, data.SelectedBaseline.Baseline.ItemId);
                showingHierarchyForBaseline = data.SelectedBaseline;
            }
            else if (data.SelectedBaseline == null)
            {
                // With no selection, any earlier hierarchy is cleared so a stale result is never
                // shown.
                baselineHierarchyUserControl.ClearResultSection();
                showingHierarchyForBaseline = null;
            }
        }

        private void OnPreferenceChanged(object sender, RoutedEventArgs e)
        {
            var isHierarchical = checkbox_replaceHierarchy.IsChecked.GetValueOrDefault(false) == true;
            data.ReplaceWithHierarchy = isHierarchical;
            if (!isHierarchical)
            {
                // Unchecking leaves this page, which only serves the hierarchical case.
                this.GoBack();
            }
            return;
        }

        private bool NotShowingHierarchyForSelectedBaseline()
        {
            if (showingHierarchyForBaseline == null)
                return true;
            // Compares item ids rather than references, so a new BaselineListDialogData for the
            // same baseline does not cause a refetch.
            return !data.SelectedBaseline.Baseline.ItemId.Equals(showingHierarchyForBaseline.Baseline.ItemId);
        }
    }
}
