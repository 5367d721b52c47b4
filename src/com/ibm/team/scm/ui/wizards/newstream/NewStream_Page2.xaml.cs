/*
 * Collects the new stream's name and description on a wizard page and writes each edit straight
 * into the shared NewStreamWizardData, where the controller and other pages read it. The
 * constructor restores values already held in that data when the page is shown again. The name
 * handler decides which of Next or Finish to offer, based on whether the controller reports a page
 * after this one. Finish hands the wizard data back to the controller as a finished result.
 */
using System;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wizards;

namespace com.ibm.team.scm.ui.wizards.newstream
{
    /// <summary>
    /// Interaction logic for NewStream_Page2.xaml
    /// </summary>
    public partial class NewStream_Page2 : RTCPage
    {
        public NewStream_Page2(NewStreamWizardController controller)
            : base(controller)
        {
            this.InitializeComponent();

            this.ButtonPanel.SetNavigationHandler(this);

            NewStreamWizardData wizardData = this.Controller.WizardData as NewStreamWizardData;
            this.DataContext = wizardData;

            // The null checks leave the text boxes untouched when nothing has been entered yet.
            if (wizardData.StreamName != null)
            {
                this.TextBox_StreamName.Text = wizardData.StreamName;
            }

            if (wizardData.StreamDescription != null)
            {
                this.TextBox_StreamDescription.Text = wizardData.StreamDescription;
            }

        }

        private void StreamDescription_TextChanged(object sender, TextChangedEventArgs e)
        {
            NewStreamWizardData data = this.Controller.WizardData as NewStreamWizardData;

            data.StreamDescription = this.TextBox_StreamDescription.Text;
            // The fallback ensures the stored description is never null, so an untouched field is
            // stored as an empty string.
            if (data.StreamDescription == null)
            {
                data.StreamDescription = String.Empty;
            }
        }

        private void StreamName_TextChanged(object sender, TextChangedEventArgs e)
        {
            NewStreamWizardData data = this.Controller.WizardData as NewStreamWizardData;

            data.StreamName = this.TextBox_StreamName.Text;

            // A name of only spaces, such as "   ", passes IsNullOrEmpty but trims to length 0, so
            // it falls to the else branch and both buttons are disabled.
            if (!String.IsNullOrEmpty(data.StreamName) && data.StreamName.Trim().Length != 0)
            {
                // Only one button is enabled here; the other keeps whatever state it already had.
                if((this.Controller as NewStreamWizardController).HasNextPage(this))
                {
                    ButtonPanel.EnableNextButton = true;
                }
                else
                {
                    ButtonPanel.EnableFinishButton = true;
                }
            }
            else
            {
                ButtonPanel.EnableNextButton = false;
                ButtonPanel.EnableFinishButton = false;
            }
        }

        public override void Finish()
        {
            this.Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.Finished, Controller.WizardData));
        }

    }
}
