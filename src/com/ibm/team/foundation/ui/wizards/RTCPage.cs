/*
 * Base for wizard pages hosted in a NavigationWindow. It answers the button panel's navigation
 * calls and the top panel's hyperlink call, moving forward through pages the WizardController
 * creates and reporting Finish or Cancel back to that controller.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.wizards
{
    public partial class RTCPage : Page, IWizardNavigation, ITopPanelAction
    {
        protected WizardController Controller { get; set; }

        /// <summary>
        /// SetResourceReference keeps the background tied to the system control color, so it
        /// follows theme changes.
        /// </summary>
        public RTCPage()
        {
            this.WindowHeight = 400;
            this.WindowWidth = 500;
            this.ShowsNavigationUI = false;
            this.SetResourceReference(RTCPage.BackgroundProperty, System.Windows.SystemColors.ControlBrushKey);
            this.SnapsToDevicePixels = true;
        }

        public RTCPage(string windowTitle, WizardController wizardController)
            : this()
        {
            this.WindowTitle = windowTitle;
            Controller = wizardController;
        }

        public RTCPage(WizardController wizardController)
            : this()
        {
            Controller = wizardController;
        }

        /// <summary>
        /// Called by the controller when the wizard closes; pages drop their subscriptions here.
        /// </summary>
        public virtual void Cleanup()
        {
        }

        #region IWizardNavigation members

        /// <summary>
        /// NavigationService is null while the page is not hosted, and Back and Next then do
        /// nothing. Back returns through the journal.
        /// </summary>
        public virtual void GoBack()
        {
            if (this.NavigationService != null)
            {
                this.NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Passes itself so the controller can choose the next page based on the current one.
        /// </summary>
        public virtual void GoNext()
        {
            if (this.NavigationService != null)
            {
                this.NavigationService.Navigate(Controller.CreateNextPage(this));
            }
        }

        public virtual void Finish()
        {
            // Finishing reports the controller's current WizardData along with the Finished
            // result; pages that complete the wizard with other data override this.
            if (Controller != null)
            {
                Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, Controller.WizardData));
            }
        }

        /// <summary>
        /// The dialog box hears WizardReturnHandler and closes with DialogResult false for
        /// Canceled; OnSuccessReturn runs only for Finished.
        /// </summary>
        public virtual void Cancel()
        {
            if (Controller != null)
            {
                Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, Controller.WizardData));
            }
        }

        #endregion

        #region ITopPanelAction members

        public virtual void OnHyperLinkClick()
        {

        }

        #endregion
    }
}
