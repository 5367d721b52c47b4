/*
 * Modal navigation window that hosts a wizard. It parents itself to the caller's window, shows the
 * controller's first page, and closes when the controller reports Finish or Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Interop; //  IWin32Window
using com.ibm.team.foundation.ui.wpf; // WPFUtil for win32 conversion
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.usercontrols; // TopPanel
using com.ibm.team.foundation.ui.help;

namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// Interaction logic for wizardmaindialogbox.xaml
    /// </summary>
    public partial class WizardMainDialogBox : NavigationWindow
    {
        public WizardMainDialogBox(DependencyObject parent, WizardController wizController)
        {
            WPFUtil.ParentToWin32Window(parent, this);

            InitializeComponent();

            Page firstPage = wizController.CreateFirstPage();

            // Without this subscription OnReturn finds no handler, so Finish and Cancel would
            // neither close the window nor trigger OnSuccessReturn.
            wizController.WizardReturnHandler += new WizardReturnEventHandler(wizardLauncher_WizardReturn);

            Navigate(firstPage);
        }

        public WizardMainDialogBox(IntPtr parentHwnd, WizardController wizController)
        {
            WPFUtil.ParentToWin32Window(parentHwnd, this);

            InitializeComponent();

            Page firstPage = wizController.CreateFirstPage();

            wizController.WizardReturnHandler += new WizardReturnEventHandler(wizardLauncher_WizardReturn);

            Navigate(firstPage);
        }

        #region EVENTS

        /// <summary>
        /// Setting DialogResult closes a window shown as a dialog: Finished gives true and any
        /// other result gives false. The HasValue check keeps the first result, so a later return
        /// can't overwrite it.
        /// </summary>
        private void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
        {
            if (!this.DialogResult.HasValue)
            {
                this.DialogResult = e.Result == WizardResult.Finished;
            }
        }
        #endregion
    }
}
