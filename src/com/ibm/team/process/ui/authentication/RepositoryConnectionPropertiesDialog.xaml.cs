/*
 * Lets the user edit a repository's connection properties on an embedded connection page and then
 * applies the result. The page's error, set and unset events switch the dialog between its normal
 * text and an error line, and turn the OK button on or off. OnFinish captures the page's new
 * connection info and sets a true dialog result. ChangeConnectionProperties shows the dialog and
 * compares the old and new settings. It then logs out, removes, updates or recreates the
 * repository as needed, and logs back in when the repository had been logged in.
 */
using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.client;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// The dialog will allow for the editing of the repository
    /// connection properties
    /// </summary>
    public partial class RepositoryConnectionPropertiesDialog : Window
    {
        /// <summary>
        /// Stays null unless OnFinish ran, so ConnectionInfo is null after a cancel.
        /// </summary>
        private TeamRepositoryConnectionInfo info;

        /// <summary>
        /// adds error handling when needed then sets the repository in the connection page
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="repository"></param>
        public RepositoryConnectionPropertiesDialog(DependencyObject parent, ITeamRepository repository)
        {
            InitializeComponent();
            ConnectionPage.TeamRepository = repository;
            ConnectionPage.RepositoryConnectionPageErrorEvent += new System.EventHandler<RepositoryConnectionPageEventArgs>(this.RepositoryPageError);
            ConnectionPage.RepositoryConnectionPageSetEvent += new System.EventHandler<RepositoryConnectionPageEventArgs>(this.RepositoryPageSet);
            ConnectionPage.RepositoryConnectionPageUnsetEvent += new System.EventHandler<RepositoryConnectionPageEventArgs>(this.RepositoryPageUnset);
            ConnectionPage.Focus();
            WPFUtil.ParentToWin32Window(parent, this);
        }

        /// <summary>
        /// Only invalid-user and invalid-timeout errors are shown; they hide the normal text and
        /// disable OK. Other error IDs leave the dialog unchanged.
        /// </summary>
        private void RepositoryPageError(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.INVALID_USER || e.id == RepositoryConnectionPageErrorID.INVALID_TIMEOUT)
            {
                this.TextBlock_1.Visibility = Visibility.Collapsed;
                this._Text_Block_Error.Text = e.message;
                this._Text_Block_Error.Visibility = Visibility.Visible;
                this.Button_OK.IsEnabled = false;
            }
        }

        /// <summary>
        /// OK is enabled whatever the ID; a non-none ID only swaps the normal text for its message.
        /// </summary>
        private void RepositoryPageSet(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.ERROR_NONE)
            {
                this._Text_Block_Error.Visibility = Visibility.Collapsed;
                this._Text_Block_Error.Text = string.Empty;
                this.TextBlock_1.Visibility = Visibility.Visible;
            }
            else
            {
                this.TextBlock_1.Visibility = Visibility.Collapsed;
                this._Text_Block_Error.Text = e.message;
                this._Text_Block_Error.Visibility = Visibility.Visible;
            }
            this.Button_OK.IsEnabled = true;
        }
        /// <summary>
        /// Uses the same display logic as RepositoryPageSet, but always disables OK.
        /// </summary>
        private void RepositoryPageUnset(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.ERROR_NONE)
            {
                this._Text_Block_Error.Visibility = Visibility.Collapsed;
                this._Text_Block_Error.Text = string.Empty;
                this.TextBlock_1.Visibility = Visibility.Visible;
            }
            else
            {
                this.TextBlock_1.Visibility = Visibility.Collapsed;
                this._Text_Block_Error.Text = e.message;
                this._Text_Block_Error.Visibility = Visibility.Visible;
            }
            this.Button_OK.IsEnabled = false;
        }
        /// <summary>
        /// NewConnectionInfo is read before DialogResult is set, so ConnectionInfo already holds
        /// the edited settings when the caller checks the result.
        /// </summary>
        private void OnFinish(object obj, RoutedEventArgs args)
        {
            info = ConnectionPage.NewConnectionInfo;
            DialogResult = true;
        }

        public TeamRepositoryConnectionInfo ConnectionInfo
        {
            get
            {
                return info;
            }
        }

        public static void ChangeConnectionProperties(DependencyObject parent, ITeamRepository repo)
        {
            // Built from the current info before the dialog opens, and used as the baseline for
            // every comparison below.
            TeamRepositoryConnectionInfo curInfo = new TeamRepositoryConnectionInfo(repo.ConnectionInfo);
            RepositoryConnectionPropertiesDialog dialog = new RepositoryConnectionPropertiesDialog(parent, repo);

            bool removed = false;

            dialog.ShowModalDialog();
            if (dialog.DialogResult.GetValueOrDefault(false) && dialog.DialogResult.HasValue)
            {
                ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();

                TeamRepositoryConnectionInfo updatedInfo = dialog.ConnectionInfo;

                bool needsLogin = false;

                // A different URI is treated as a different repository: the old one is removed and
                // a new connection is created from the edited info.
                if (!curInfo.RepositoryURI.Equals(updatedInfo.RepositoryURI))
                {
                    removed = true;
                }
                // Changing the authentication type forces a fresh login. Otherwise only the
                // credential the current type uses is compared, for example the user name for
                // BASIC or the certificate location for TRUSTED.
                bool shouldReLogin = !curInfo.AuthType.Equals(updatedInfo.AuthType);
                bool userNameDiff = false;
                bool certDiff = false;
                bool smartCardDiff = false;
                if (!shouldReLogin)
                {
                    switch (curInfo.AuthType)
                    {
                        case TeamRepositoryConnectionInfo.AuthenticationType.BASIC:
                            userNameDiff = !curInfo.UserName.Equals(updatedInfo.UserName);
                            break;
                        case TeamRepositoryConnectionInfo.AuthenticationType.TRUSTED:
                            certDiff = !curInfo.CertificateLocation.Equals(updatedInfo.CertificateLocation);
                            break;
                        case TeamRepositoryConnectionInfo.AuthenticationType.SMARTCARD:
                            // A null old alias counts as changed only when the new alias is
                            // non-null, so null to null is no change.
                            if (curInfo.SmartCardAlias != null)
                            {
                                if (!curInfo.SmartCardAlias.Equals(updatedInfo.SmartCardAlias))
                                {
                                    smartCardDiff = true;
                                }
                            }
                            else if (updatedInfo.SmartCardAlias != null)
                            {
                                //was null previously.
                                smartCardDiff = true;
                            }
                            break;
                        default:
                            break;
                    }
                }

                // A login-relevant change logs the repository out first. needsLogin is set only if
                // the repository was logged in, so one that was logged out stays logged out.
                if ((shouldReLogin || userNameDiff || certDiff || smartCardDiff || removed))
                {
                    if (repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        needsLogin = true;
                        repo.Logout();
                    }
                    if (removed)
                    {
                        client.RemoveTeamRepository(repo);
                    }
                }
                // Properties are written only when the info differs. For a removed repository a
                // new connection is created instead, and repo is replaced so the later login
                // targets it.
                if (!curInfo.Equals(updatedInfo))
                {
                    if (!removed)
                    {
                        client.ChangeTeamRepositoryProperties(repo, updatedInfo);
                    }
                    else
                    {
                        repo = client.CreateNewRepositoryConnection(updatedInfo);
                    }
                }
                if (needsLogin)
                {
                    // Example: a logged-in BASIC repository whose user changes from user1 to user2
                    // is logged out, updated, and then logged in here as user2.
                    RepositoryConnectionUtils.Login(parent, repo);
                }
            }
        }
    }
}
