/*
 * Lets the user pick which share roots, built from the wizard input, to share, keeping each choice
 * in the IsSelected flag of a ShareRoot. The share type sets the page texts and picks the action
 * button: file shares finish on this page, other shares go on to ReviewIgnoresPage. Before either
 * way out, FinalizePageOutput copies the selected paths into the output object shared with later
 * pages. Results from later pages are passed upward through OverrideOnReturn.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui {
    public partial class SelectProjectsPage : OverridePageFunction {
        /// <summary>
        /// Its ShareType is read in the constructor and in ActionButton, so it must stay set for
        /// the page's lifetime.
        /// </summary>
        private ShareWizardInput wizardInput;
        private ShareWizardOutput wizardOutput = new ShareWizardOutput();
        private IList<ShareRoot> shareRoots;

        public SelectProjectsPage(ShareWizardInput wizardInput, ShareWizardOutput wizardOutput)
            : base() {
            this.InitializeComponent();

            this.wizardInput = wizardInput;

            // The DataContext below wraps this same list, so selection changes seen by the
            // handlers and by the view are on the same ShareRoot objects.
            shareRoots = ShareRoot.CreateShareRoots(wizardInput);
            this.DataContext = new manufactureClass<IList<ShareRoot>>(shareRoots);

            this.wizardOutput = wizardOutput;

            // Only FOLDER and FILE change the texts; any other type leaves them as they are.
            switch (wizardInput.ShareType) {
                case ShareTypes.FOLDER: {
                        TopPanel_Title_Label.Content = resources.SCMUILibraryResources.FOLDERS_TITLE;
                        TopPanel_Summary_TextBlock.Text = resources.SCMUILibraryResources.FOLDER_TO_SHARE_IN_JAZZ_SUMMARY;
                        WindowTitle = resources.SCMUILibraryResources.SHARE_FOLDER_IN_JAZZ_TITLE;
                        break;
                    }
                case ShareTypes.FILE: {
                        TopPanel_Title_Label.Content = resources.SCMUILibraryResources.FILES_TITLE;
                        TopPanel_Summary_TextBlock.Text = resources.SCMUILibraryResources.FILES_TO_SHARE_IN_JAZZ_SUMMARY;
                        WindowTitle = resources.SCMUILibraryResources.SHARE_FILE_IN_JAZZ_TITLE;
                        Available_Label.Content = resources.SCMUILibraryResources.AVAILABLE_UNSHARED_FILES;
                        break;
                    }
            }

            // File shares have no later page, so Finish takes the place of Next as the action.
            if (wizardInput.ShareType == ShareTypes.FILE) {
                nextButton.IsEnabled = false;
                finishButton.IsEnabled = true;
            }

            // Sets the action button from the roots' initial selection before the user does
            // anything.
            UpdateEnablements();
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e) {
            UpdateEnablements();
        }

        /// <summary>
        /// This handler does not recompute the action button's state itself.
        /// </summary>
        private void selectButton_Click(object sender, RoutedEventArgs e) {
            foreach (ShareRoot shareRoot in shareRoots) {
                shareRoot.IsSelected = true;
            }
        }

        private void deselectButton_Click(object sender, RoutedEventArgs e) {
            foreach (ShareRoot shareRoot in shareRoots) {
                shareRoot.IsSelected = false;
            }
        }

        /// <summary>
        /// Stops at the first selected root: with three roots and only the second selected, it
        /// enables the button and returns after two checks. An empty list leaves the button
        /// disabled.
        /// </summary>
        private void UpdateEnablements() {
            foreach (ShareRoot shareRoot in shareRoots) {
                if (shareRoot.IsSelected) {
                    ActionButton.IsEnabled = true;
                    return;
                }
            }
            ActionButton.IsEnabled = false;
        }

        private void FinalizePageOutput() {
            // A new list on each call keeps paths from being added twice when the user goes back
            // and forward again.
            wizardOutput.ShareRoots = new List<string>();
            foreach (ShareRoot shareRoot in shareRoots) {
                if (shareRoot.IsSelected) {
                    wizardOutput.ShareRoots.Add(shareRoot.SharePath);
                }
            }
        } 

        #region NavigationButtons

        private void backButton_Click(object sender, RoutedEventArgs e) {
            NavigationService.GoBack();
        }

        private Button ActionButton {
            get {
                return (wizardInput.ShareType == ShareTypes.FILE) ? finishButton : nextButton;
            }
        }

        private void nextButton_Click(object sender, RoutedEventArgs e) {
            FinalizePageOutput();

            ReviewIgnoresPage reviewIgnoresPage = new ReviewIgnoresPage(wizardInput, wizardOutput);
            // Subscribing lets the final result from ReviewIgnoresPage travel back through this
            // page to its caller.
            reviewIgnoresPage.OverrideReturn += wizardPage_Return;
            NavigationService.Navigate(reviewIgnoresPage);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e) {
            // A canceled result carries no output.
            WizardReturnEventArgs returnArgs = new WizardReturnEventArgs(WizardResult.Canceled, null);
            OverrideOnReturn(new System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs>(returnArgs));
        }

        public void wizardPage_Return(object sender, System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs> e) {
            OverrideOnReturn(e);
        }

        private void finishButton_Click(object sender, RoutedEventArgs e) {
            FinalizePageOutput();
            WizardReturnEventArgs returnArgs = new WizardReturnEventArgs(WizardResult.Finished, wizardOutput);
            OverrideOnReturn(new System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs>(returnArgs));
        }
        #endregion
    }
}
