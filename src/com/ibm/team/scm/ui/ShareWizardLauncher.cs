/*
 * Starts the share wizard as a page function. On Start it picks the first page from the input,
 * gives it the input and a single output object, and navigates to it. When that page returns, it
 * re-raises the result through WizardReturn and ends itself.
 */
using System.Windows.Navigation;

namespace com.ibm.team.scm.ui
{
	public class ShareWizardLauncher : OverridePageFunction
	{
		private ShareWizardInput wizardInput;

		public event WizardReturnEventHandler WizardReturn;

		private ShareWizardOutput wizardOutput = new ShareWizardOutput();

		public ShareWizardLauncher(ShareWizardInput wizardInput)
		{
			this.wizardInput = wizardInput;
		}

		protected override void Start()
		{
			base.Start();
			// Keeps this instance when navigation moves on, so the handler and output wired here
			// are still in place when the page returns.
			this.KeepAlive = true;
			OverridePageFunction wizardPage = new SelectComponentPage(wizardInput, wizardOutput);
			if (wizardInput.ReviewIgnores)
			{
				wizardPage = new ReviewIgnoresPage(wizardInput, wizardOutput);
			}
			wizardPage.OverrideReturn += wizardPage_Return;
			NavigationService.Navigate(wizardPage);
		}

		public void wizardPage_Return(object sender, ReturnEventArgs<WizardReturnEventArgs> e)
		{
			WizardReturnEventHandler handler = WizardReturn;
			if (handler != null)
			{
				handler(this, e.Result);
			}
			// Ends the launcher only after listeners have seen the result.
			OnReturn(null);
		}
	}
}
