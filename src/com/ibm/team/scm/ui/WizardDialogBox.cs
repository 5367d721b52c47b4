/*
 * Hosts the share wizard in a navigation window that is parented to a Win32 owner. The constructor
 * starts a ShareWizardLauncher, and the WizardReturn handler stores the output and turns the
 * wizard result into the dialog result.
 */
using System.Windows;
using System.Windows.Interop;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui
{
	public class WizardDialogBox : NavigationWindow
	{
		private ShareWizardOutput wizardOutput;

		public ShareWizardOutput WizardOutput
		{
			get
			{
				return wizardOutput;
			}
		}

		public WizardDialogBox(DependencyObject parent, ShareWizardInput wizardInput)
		{
			InitializeComponent();

			ShareWizardLauncher wizardLauncher = new ShareWizardLauncher(wizardInput);
			wizardLauncher.WizardReturn += new WizardReturnEventHandler(wizardLauncher_WizardReturn);
			Navigate(wizardLauncher);

			WPFUtil.ParentToWin32Window(parent, this);
		}

		private void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
		{
			wizardOutput = e.Data as ShareWizardOutput;
			// Only the first result is kept: Finished gives true and any other WizardResult gives
			// false. If Data is not a ShareWizardOutput, WizardOutput is left null.
			if (!DialogResult.HasValue)
			{
				DialogResult = e.Result == WizardResult.Finished;
			}
		}
	}
}
