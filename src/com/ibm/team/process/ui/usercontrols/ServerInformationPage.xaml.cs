using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.process.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.process.ui.usercontrols
{
    /// <summary>
    /// Page to be put into server information dialog.
    /// </summary>
    public partial class ServerInformationPage : UserControl
    {
        //URL to more information page
        private string moreInformationUrl = "https://vendor.example/pub/rtc-buy.htm";

        /// <summary>
        /// Contructor.
        /// </summary>
        public ServerInformationPage()
        {                 
            InitializeComponent();
            // Must come after InitializeComponent, because it uses the named TextBlock created
            // there.
            CreateMoreInformationHubLink();
        }

        /// <summary>
        /// Create More information hub link.
        /// </summary>
        private void CreateMoreInformationHubLink()
        {
            // The trailing newline is kept inside the link's run text.
            string information = ProcessUIResources.MORE_SERVER_INFOMRATION_LINK + "\n";

            // Create run for more information link
            Run run = new Run(information);
            
            // Create the link
            Hyperlink hyperlink = new Hyperlink(run);
            hyperlink.Name = "MoreServerInformation";
            hyperlink.Click += new RoutedEventHandler(MoreServerInformation);
            // Clears any text set in markup, so that only the hyperlink added below is shown.
            _TextBlock_MoreInformation.Text = string.Empty;

            //Place the link in a textblock
            _TextBlock_MoreInformation.Inlines.Add(hyperlink);
        }

        /// <summary>
        /// Event handler for clicking Learn more... link.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoreServerInformation(object sender, RoutedEventArgs e)
        {
            BrowserUtil.OpenInDefaultBrowser(moreInformationUrl);
        }
    }
}
