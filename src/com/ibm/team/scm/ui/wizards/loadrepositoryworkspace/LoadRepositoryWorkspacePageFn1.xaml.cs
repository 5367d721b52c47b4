using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace {
    /**
     * First page of the load wizard: the sandbox to load into and how to load. Loading all
     * components finishes here; the other ways go on to the page that selects what to load.
     */
    public partial class LoadRepositoryWorkspacePageFn1 : Page {

        private readonly LoadWizardData data;

        public LoadRepositoryWorkspacePageFn1(LoadWizardData data) {
            this.data = data;
            InitializeComponent();

            switch (data.LoadOperation) {
                case LoadWizardData.LoadRepoOption.COMPONENT_ROOTS:
                    _Option_ComponentRoots.IsChecked = true;
                    break;
                case LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD:
                    _Option_BrowseFolders.IsChecked = true;
                    break;
                case LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE:
                    _Option_LoadRule.IsChecked = true;
                    break;
                default:
                    _Option_Components.IsChecked = true;
                    break;
            }
            _Sandbox_Location.Text = data.LoadPath;
            UpdateButtons();
        }

        /**
         * Loading all components needs no further page. The other options, and the ways to load
         * the wizard was opened with (load as, track a stream, do not load), keep their option.
         */
        private void OnOptionChecked(object sender, RoutedEventArgs e) {
            if (_Option_ComponentRoots.IsChecked == true) {
                data.LoadOperation = LoadWizardData.LoadRepoOption.COMPONENT_ROOTS;
            } else if (_Option_BrowseFolders.IsChecked == true) {
                data.LoadOperation = LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD;
            } else if (_Option_LoadRule.IsChecked == true) {
                data.LoadOperation = LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE;
            } else if (data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_ROOTS
                       || data.LoadOperation == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD
                       || data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE) {
                data.LoadOperation = LoadWizardData.LoadRepoOption.COMPONENT_LOAD;
            }
            UpdateButtons();
        }

        private bool NeedsSecondPage() {
            return data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_ROOTS
                || data.LoadOperation == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD
                || data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE;
        }

        private void UpdateButtons() {
            if (_Button_Next == null || _Sandbox_Location == null) {
                return;
            }
            bool hasSandbox = !String.IsNullOrEmpty(_Sandbox_Location.Text) && _Sandbox_Location.Text.Trim().Length > 0;
            _Button_Next.IsEnabled = hasSandbox && NeedsSecondPage();
            _Button_Finish.IsEnabled = hasSandbox && !NeedsSecondPage();
        }

        private void OnSandboxLocationChanged(object sender, TextChangedEventArgs e) {
            data.LoadPath = _Sandbox_Location.Text.Trim();
            UpdateButtons();
        }

        private void OnBrowseButton(object sender, RoutedEventArgs e) {
            NewFolderBrowserDialog fb = new NewFolderBrowserDialog();
            fb.InitialDirectory = data.LoadPath;
            if (fb.Show(Window.GetWindow(this))) {
                _Sandbox_Location.Text = fb.SelectedFolder;
            }
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e) {
            NavigationService.Navigate(data.GetSecondPage());
        }

        /**
         * Same checks as the last page: a null validation result, or a sandbox collision the
         * user did not accept, keeps the wizard open.
         */
        private void OnClickFinishButton(object sender, RoutedEventArgs e) {
            data.MultipleSandboxCheckRequired = true;
            bool? result = data.ValidateLoad(this);
            if (result != null && data.MultipleSandboxCheckRequired) {
                data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
            }
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e) {
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }
    }
}
