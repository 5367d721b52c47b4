/*
 * First page of the replace-with-baseline wizard. The user picks a baseline from a picker and sets
 * a checkbox that chooses whether the replacement includes the hierarchy. Finish is enabled
 * whenever the picker has a valid selection. Next also needs the checkbox to be checked. Finish,
 * Next and double-click each copy the picked baseline into the wizard data shared through the
 * controller. Finish and double-click then return FINISH to the controller. The checkbox is read
 * from and written to the ScmPreferences singleton.
 */
using System.Windows;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.scm.ui.wizards.replacebaseline
{
    /// <summary>
    /// Interaction logic for ReplaceWithBaselineWizard_Page1.xaml
    /// </summary>
    public partial class ReplaceWithBaselineWizard_Page1 : RTCPage
    {
        /// <summary>
        /// Null when the controller's WizardData is not a ReplaceWithBaselineWizardData, because it
        /// comes from an `as` cast.
        /// </summary>
        private readonly ReplaceWithBaselineWizardData data;

        /// <summary>
        /// constructor
        /// </summary>
        public ReplaceWithBaselineWizard_Page1(ReplaceWithBaselineWizardController controller) : base (controller)
        {
            this.InitializeComponent();
            checkbox_replaceHierarchy.Content = SCMUILibraryResources.ReplaceBaselineHierarchyMessage;
            // The picker starts empty here; baselines are only fetched when Initialize is called.
            baselinePicker.Initialize(controller.Parent, SCMUILibraryResources.BaselinePicker_BaselineToReplaceLabel);
            this.RegisterActionDelegates();
            this.data = controller.WizardData as ReplaceWithBaselineWizardData;
            this.Loaded += OnPageLoaded;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize()
        {
            // Uses the repository, component and workspace from the wizard data to scope the
            // fetch, and skips it when the data cast failed.
            if (data != null)
                baselinePicker.FetchBaselines(data.RepositoryUrl, data.ComponentId, data.WorkspaceId, data.WorkspaceName);
        }

        #region Registering with actionable controller
        private void RegisterActionDelegates()
        {
            baselinePicker.SelectionChangedActionHandler += OnBaselineSelectionChange;
            baselinePicker.DoubleClickActionHandler += OnMouseDoubleClick;
        }

        private void DeRegisterActionDelegates()
        {
            // Assigning null replaces the whole handler value rather than removing only this
            // page's delegates, so no further selection or double-click calls reach this page.
            baselinePicker.SelectionChangedActionHandler = null;
            baselinePicker.DoubleClickActionHandler = null;
        }
        #endregion

        #region Event Handlers
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            // Runs on every load, so coming back to this page resets the checkbox to the stored
            // preference.
            checkbox_replaceHierarchy.IsChecked = ScmPreferences.Instance.ReplaceBaselineWithHierarchy;
        }

        internal virtual void EnableNextButton(bool isEnable)
        {
            Button_Next.IsEnabled = isEnable;
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            // Stored before GoNext because the next page reads data.SelectedBaseline when it loads
            // to decide which hierarchy to fetch.
            data.SelectedBaseline = baselinePicker.SelectedBaseline;
            this.GoNext();
            return;
        }

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            data.SelectedBaseline = baselinePicker.SelectedBaseline;
            // Finish copies the checkbox state into data.ReplaceWithHierarchy and stores it; the
            // checkbox already saved its own value as it changed.
            data.ReplaceWithHierarchy = checkbox_replaceHierarchy.IsChecked.Value;
            ScmPreferences.Instance.ReplaceBaselineWithHierarchy = data.ReplaceWithHierarchy;
            // Handlers are detached before returning so the picker no longer calls into a page
            // that has finished.
            this.DeRegisterActionDelegates();
            this.Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.FINISH, this.Controller.WizardData));
            return;
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs a)
        {
            this.DeRegisterActionDelegates();
            this.Cancel();
            return;
        }

        private void OnPreferenceChanged(object sender, RoutedEventArgs e)
        {
            // Buttons are recomputed first because Next depends on the checkbox as well as the
            // selection.
            ChangeButtonEnablement();
            // The preference is written immediately on each toggle, not only on Finish.
            ScmPreferences.Instance.ReplaceBaselineWithHierarchy = checkbox_replaceHierarchy.IsChecked.Value;
            if (data != null)
                data.ReplaceWithHierarchy = checkbox_replaceHierarchy.IsChecked.Value;
        }

        private void OnBaselineSelectionChange()
        {
            ChangeButtonEnablement();
        }

        private void OnMouseDoubleClick()
        {
            // Finishes straight away, like Finish, but does not copy the checkbox state;
            // data.ReplaceWithHierarchy keeps whatever OnPreferenceChanged last stored.
            data.SelectedBaseline = baselinePicker.SelectedBaseline;
            DeRegisterActionDelegates();
            Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.FINISH, Controller.WizardData));
        }
        #endregion

        #region utility methods
        private void ChangeButtonEnablement()
        {
            bool hasValidSelection = baselinePicker.HasValidSelection;
            Button_Finish.IsEnabled = hasValidSelection;
            // Example: a valid selection with the checkbox unchecked enables Finish and disables
            // Next; an unset IsChecked counts as unchecked.
            Button_Next.IsEnabled = hasValidSelection && checkbox_replaceHierarchy.IsChecked.GetValueOrDefault(false) == true;
        }
        #endregion
    }
}
