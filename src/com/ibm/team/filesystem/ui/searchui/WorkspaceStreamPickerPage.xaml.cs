/*
 * Hosts a picker page for choosing a workspace or stream for a search. The picker's EnableSave and
 * DisableSave events switch the OK button on and off. Pressing OK returns the shared wizard data
 * through OnReturn with a Finished result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.scm.ui.wizards.changeflowtarget;

namespace com.ibm.team.filesystem.ui.searchui
{
	/// <summary>
	/// Interaction logic for WorkspaceStreamPickerPage.xaml
	/// </summary>
	public partial class WorkspaceStreamPickerPage : Page
	{
        private readonly SearchWorkspaceStreamWizardData data;

		public WorkspaceStreamPickerPage(SearchWorkspaceStreamWizardData data)
		{
            this.data = data;
			this.InitializeComponent();

            picker.InitPicker(data);
            // The picker's own OK action goes to an empty handler, so only the page's OK button
            // completes the wizard.
            picker.PerformOkAction += new EventHandler(DummyAction);
            picker.EnableSave += new EventHandler(EnableOk);
            picker.DisableSave += new EventHandler(DisableOk);
		}

        void EnableOk(object sender, EventArgs e)
        {
            this.okButton.IsEnabled = true;
        }

        void DisableOk(object sender, EventArgs e)
        {
            this.okButton.IsEnabled = false;
        }

        void DummyAction(object sender, EventArgs e)
        {
        }

        private void OnClickOkButton(object sender, RoutedEventArgs e)
        {
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
        }
    }
}
