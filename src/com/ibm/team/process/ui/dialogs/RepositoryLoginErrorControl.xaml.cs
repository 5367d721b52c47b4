using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System.Windows.Controls;
using System.Diagnostics;

namespace com.ibm.team.process.ui.dialogs
{    
    /// <summary>
    /// Interaction logic for RepositoryLoginErrorControl.xaml
    /// </summary>
    public partial class RepositoryLoginErrorControl : UserControl
    {
        // The login error message:
        private string errorMessage;
        // Set the repository:
        ITeamRepository repository;
        // The download url:
        private string url;

        public RepositoryLoginErrorControl(com.ibm.team.repository.common.ITeamRepository repository, String serverVersion, String clientVersion,String message, String urlString)
        {
            // Initialize the login error control dialog
            InitializeComponent();
            // Set the client version:
            if (!String.IsNullOrEmpty(clientVersion))
            {
                // Set the client version:
                _TextBox_Client_Version.Text = clientVersion;
                // Make the clinet version visible:
                _TextBox_Client_Version.Visibility = System.Windows.Visibility.Visible;
                _TextBox_Client_Version_Label.Visibility = System.Windows.Visibility.Visible;
            }
            // Set the server version:
            if (!String.IsNullOrEmpty(serverVersion))
            {
                // Set the server version:
                _TextBox_Server_Version.Text = serverVersion;
                // Make the server version visible:
                _TextBox_Server_Version.Visibility = System.Windows.Visibility.Visible;
                _TextBox_Server_Version_Label.Visibility = System.Windows.Visibility.Visible;
            }

            // Store the error message:
            this.errorMessage = message;
            // Store the repository:
            this.repository = repository;

            // An empty or missing URL falls back to the default download address.
            if (String.IsNullOrEmpty(urlString))
            {
                url = ProcessUIResources.URL_FOR_DOWNLOAD;
            }
            else
            {
                url = urlString;
            }
            //Create the navigate link
            CreateNavigateLink();
        }

        /// <summary>
        /// Create the Hyper Link for Navigation.
        /// </summary>
        private void CreateNavigateLink()
        {
            string url = this.url;
            // The period and newline are added to the displayed text only; the click handler uses
            // the stored url as is.
            url += ".\n";
            //Create the Run having the url.
            Run urlEnd = new Run();
            urlEnd.Text = url;
            //Create the Hyper link.HyperLink
            Hyperlink urlLink = new Hyperlink(urlEnd);
            urlLink.Name = "UrlForDownloadLink";
            //Create the  event handler for click.
            urlLink.Click += NavigateToDownload;
            //Set the _TextBox_Update_Message to the CLIENT_SERVER_MISMATCH_UPGRADE_MESSAGE
            _TextBox_Update_Message.Text = String.Format(ProcessUIResources.CLIENT_SERVER_MISMATCH_UPGRADE_MESSAGE, this.repository.ConnectionInfo.ShortName);
            _TextBox_Update_Message.Inlines.Add(urlLink);
        }

        /// <summary>
        /// Event Handler for launching Hyper Link.
        /// </summary>
        private void NavigateToDownload(object sender, RoutedEventArgs e)
        {
            Uri target;
            // Only absolute http or https URLs are started; anything else is ignored without a
            // message.
            if (Uri.TryCreate(url, UriKind.Absolute, out target) &&
                (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(url);
            }
        }
    }
}
