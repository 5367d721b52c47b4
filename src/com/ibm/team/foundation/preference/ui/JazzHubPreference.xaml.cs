/*
 * WPF content of the JazzHubLocation options page. It fills the text box from the page on open,
 * tracks edits in a field through the text-changed handler, and writes that field back to the page
 * in OnSave.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.preference.pages;

namespace com.ibm.team.foundation.preference.ui
{
    public partial class JazzHubPreference : OptionPageUserControl
    {
        private JazzHubOptionPage jazzHubOptionPage;
        private string jazzHubLocationText;

        public JazzHubPreference()
        {
            InitializeComponent();
            // Seeds the pending value from the text box's initial text; the text-changed handler
            // replaces it on each change.
            this.jazzHubLocationText = JazzHubLocation.Text;
        }

        public override void InitializeUIOnOpen()
        {
            this.JazzHubLocation.Text = jazzHubOptionPage.JazzHubLocation;
        }

        public override void SetOptionPage(TeamConcertOptionPage optionPage)
        {
            this.jazzHubOptionPage = optionPage as JazzHubOptionPage;
        }

        public override bool OnSave()
        {
            this.jazzHubOptionPage.JazzHubLocation = this.jazzHubLocationText;
            return true;
        }

        private void JazzHubLocation_Changed(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.jazzHubLocationText = JazzHubLocation.Text;
        }
    }
}
