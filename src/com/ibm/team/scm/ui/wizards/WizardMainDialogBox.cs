using System.Windows;
using System.Windows.Navigation;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.wizards
{
    /// <summary>
    /// Interaction logic for WizardMainDialogBox.xaml
    /// This Window is to be used in main function of the wizards, which are not the part of
    /// RTC application.
    /// </summary>
    public partial class WizardMainDialogBox : System.Windows.Navigation.NavigationWindow
    {

        /// <summary>
        /// Constructor for WizardMainDialogBox
        /// </summary>
        /// <param name="parent">The owner of the window</param>
        /// <param name="wizData">The wizard data that supplies the first page</param>
        public WizardMainDialogBox(DependencyObject parent, WizardData wizData)
        {
            // Set the dialog to be owned by the parent window.
            WPFUtil.ParentToWin32Window(parent, this);

            // Parenting to the owner happens before InitializeComponent; the first page is created
            // before the return handler is hooked.
            InitializeComponent();

            Page firstPage = wizData.CreateFirstPage();

            wizData.WizardReturnHandler += new WizardReturnEventHandler(wizardLauncher_WizardReturn);

            Navigate(firstPage);
        }

        /// <summary>
        /// Event handler for WizardLauncher.WizardReturn event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>        
        private void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
        {
            // Only set the return value if it has not been set.
            // The SummaryPage may have already set it.
            if (!DialogResult.HasValue)
                DialogResult = e.Result == WizardResult.Finished;
        }
    }
}
