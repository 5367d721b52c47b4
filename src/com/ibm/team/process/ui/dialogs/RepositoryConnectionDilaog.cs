/*
 * A modal WPF dialog that shows a repository's connection page, server information and license
 * tab, plus a static helper that applies the edited connection details. The constructor wires the
 * connection page's error, set and unset events to handlers that change the top panel's message
 * and enable or disable the action button. PerformAction captures the page's new connection info
 * and sets DialogResult to true. ChangeConnectionProperties shows the dialog and compares the
 * result with a copy of the original info. If the change affects how the repository is reached and
 * the repository is logged in, it logs out, applies the new properties or builds a new connection,
 * then logs in again. License data is fetched the first time the license tab gets focus, through
 * an OperationRunner whose callback CALFetched fills the page, and TabSizeConverter scales a bound
 * width for tab sizing.
 */
using System;
using System.Windows.Documents;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.resources;
using System.Windows;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.process.ui.usercontrols;
using com.ibm.team.foundation.ui.usercontrols;
using System.Windows.Threading;
using System.ComponentModel;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>
    /// Dialog showing the connection details, the server information and the licenses of a repository.
    /// The connection details can be changed and committed with the action button.
    /// </summary>
    public partial class RepositoryConnectionInformationDilaog : RTCDialog
    {
        /// <summary>
        /// The repository shown by the dialog; the license fetch also reads it from inside its
        /// worker delegate.
        /// </summary>
        private ITeamRepository repository;
        private DependencyObject parent;
        /// <summary>
        /// Set only after GetAssignedUserLicenses returns, so a failed fetch leaves it false and
        /// the next focus of the license tab tries again.
        /// </summary>
        private bool fetchedLicenseInformation = false;
        /// <summary>
        /// Stays null until PerformAction runs; RepoConnectionInfo returns it.
        /// </summary>
        private TeamRepositoryConnectionInfo info;

        public string DatabaseStatus { get; set; }

        /// <summary>
        /// Bound through DataContext = this; filled only when the server reports its database
        /// available, otherwise left null.
        /// </summary>
        public string BuildId { get; set; }

        public string Version { get; set; }

        // Constructor.
        public RepositoryConnectionInformationDilaog(DependencyObject parent, ITeamRepository repository)
        {
            // Must run first, because ConnectionPage, the panels and the tab items used below are
            // created by it.
            InitializeComponent();
            this.repository = repository;
            this.parent = parent;
            ConnectionPage.TeamRepository = repository;
            // The error, set and unset events are what drive the action button's enabled state
            // while the user edits the connection.
            ConnectionPage.RepositoryConnectionPageErrorEvent += RepositoryPageError;
            ConnectionPage.RepositoryConnectionPageSetEvent += RepositoryPageSet;
            ConnectionPage.RepositoryConnectionPageUnsetEvent += RepositoryPageUnset;
            ConnectionPage.Focus();
            TopLicensePanel.ClearError();
            TopServerInfoStackPanel.ClearError();
            WPFUtil.ParentToWin32Window(parent, this);
            ButtonPanel.SetActionHandler(this);
            // Every page and the window itself use the dialog as DataContext, so XAML bindings
            // resolve to BuildId and Version here.
            ConnectionPage.DataContext = this;
            ServerPage.DataContext = this;
            LicenseInformationPage.DataContext = this;
            this.DataContext = this;
            // GotFocus is a bubbling routed event, so focus moving into any control on the tab
            // also raises it; the fetched flag keeps a successful fetch from repeating.
            CalTabItem.GotFocus += LicenseInformationPage_OnFocus;

            // When the database is unavailable, the server page shows an error instead of build
            // and version data.
            if (repository.ServerInfo.IsDatabaseAvailable)
            {
                BuildId = repository.ServerInfo.BuildId;
                Version = repository.ServerInfo.Version;
            }
            else
            {
                OnServerPageError(ProcessUIResources.Repository_Information_Not_Available);
            }
        }

        /// <summary>
        /// URL, connection and server errors are shown as errors and disable committing.
        /// Certificate errors and a cancelled smart card action only warn and leave the action
        /// button enabled. Any other id leaves both the panel and the button unchanged.
        /// </summary>
        private void RepositoryPageError(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.INVALID_URL || e.id == RepositoryConnectionPageErrorID.INVALID_URLFORMAT ||
                e.id == RepositoryConnectionPageErrorID.CONNECTION_REFUSED || e.id == RepositoryConnectionPageErrorID.UNKNOWN_HOST_EXCEPTION ||
                e.id == RepositoryConnectionPageErrorID.REQUEST_FAILED || e.id == RepositoryConnectionPageErrorID.SERVER_ERROR)
            {
                TopStackPanel.OnError(e.message);
                ButtonPanel.EnableActionButton = false;
            }
            else if (e.id == RepositoryConnectionPageErrorID.X509_CERTIFICATE_ERROR || e.id == RepositoryConnectionPageErrorID.SMART_CARD_READER_ACTION_CANCELED)
            {
                TopStackPanel.OnWarning(e.message);
                ButtonPanel.EnableActionButton = true;
            }
        }

        private void OnServerPageError(string message)
        {
            TopServerInfoStackPanel.OnError(message);
        }

        /// <summary>
        /// Enables the action button whatever the id; a non-NONE id still shows its message as an
        /// error.
        /// </summary>
        private void RepositoryPageSet(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.NONE)
            {
                TopStackPanel.ClearError();
            }
            else
            {
                TopStackPanel.OnError(e.message);
            }
            ButtonPanel.EnableActionButton = true;
        }

        /// <summary>
        /// Mirrors RepositoryPageSet but disables the action button whatever the id.
        /// </summary>
        private void RepositoryPageUnset(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.NONE)
            {
                TopStackPanel.ClearError();
            }
            else
            {
                TopStackPanel.OnError(e.message);
            }
            ButtonPanel.EnableActionButton = false;
        }

        /// <summary>
        /// ChangeConnectionProperties checks DialogResult after the modal call returns, and only
        /// then reads RepoConnectionInfo.
        /// </summary>
        public override void PerformAction()
        {
            info = ConnectionPage.NewConnectionInfo;
            this.DialogResult = true;
        }

        /// <summary>
        /// Null unless PerformAction ran, for example when the dialog was cancelled.
        /// </summary>
        public TeamRepositoryConnectionInfo RepoConnectionInfo
        {
            get
            {
                return this.info;
            }
        }

        /// <summary>
        /// Launches the Modify Repository Dialog to change the connection details of a Repository
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="repo"></param>
        public static void ChangeConnectionProperties(DependencyObject parent, ITeamRepository repo)
        {
            // A copy of the info taken before the dialog opens is the baseline for every
            // comparison below.
            TeamRepositoryConnectionInfo originalInfo = new TeamRepositoryConnectionInfo(repo.ConnectionInfo);
            RepositoryConnectionInformationDilaog connectionCheckDialog = new RepositoryConnectionInformationDilaog(parent, repo);
            bool isNewRepoConnection = false;
            WPFUtil.ShowModalDialog(connectionCheckDialog);
            // DialogResult is a nullable bool, so == true excludes both false and null, the cancel
            // and close cases.
            if (connectionCheckDialog.DialogResult == true)
            {
                ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
                TeamRepositoryConnectionInfo updatedInfo = connectionCheckDialog.RepoConnectionInfo;

                bool isLogoutRequired = false;
                // A changed repository URI is treated as a different repository: the old
                // connection is removed and a new one created, rather than modified in place.
                if (!originalInfo.RepositoryURI.Equals(updatedInfo.RepositoryURI))
                {
                    isNewRepoConnection = true;
                }
                bool authLoginDisplayNameChange = false;
                bool authCertificateLocationChange = false;
                bool authSmartCardChange = false;
                bool authTypeChange = false;
                
                //Check if Authentication Type Changed
                if (!originalInfo.AuthType.Equals(updatedInfo.AuthType))
                {
                    authTypeChange = true;
                }
                else
                {
                    //Auth Type is the Same. We only care about Changes in the Auth where the Authentication information 
                    //actually impacts the connection to the repository
                    //Configuration Data Changes for form auth, config data changes and the resolved credentials types are examined
                    switch (updatedInfo.AuthType)
                    {
                        // For form auth only a changed login display name counts. Auth types not
                        // listed in this switch raise no change flag when the type itself is
                        // unchanged.
                        case ConnectionInformation.AuthenticationType.FORM:
                            authLoginDisplayNameChange = !originalInfo.LoginDisplayName
                                    .Equals(updatedInfo.LoginDisplayName);
                            break;
                        case ConnectionInformation.AuthenticationType.X509_CERTIFICATE:
                            authCertificateLocationChange = !originalInfo.CertificateLocation
                                    .Equals(updatedInfo.CertificateLocation);
                            break;
                        case ConnectionInformation.AuthenticationType.PKI_ASSERTION:
                            // If the original had smart card info, any difference counts as a
                            // change. If it had none, newly provided smart card info counts: none
                            // to some is a change, none to none is not.
                            if (originalInfo.IsSmartCardInfoProvided())
                            {
                                if (!originalInfo.ConnectionSmartCardInfo
                                        .Equals(updatedInfo.ConnectionSmartCardInfo))
                                {
                                    authSmartCardChange = true;
                                }
                            }
                            else if (updatedInfo.IsSmartCardInfoProvided())
                            {
                                authSmartCardChange = true;
                            }
                            break;
                    }
                }

                // Logout happens only when a flag is set and the repository is logged in.
                // isLogoutRequired records that, so the login at the end is attempted only for a
                // session ended here.
                if (authTypeChange || authLoginDisplayNameChange || authCertificateLocationChange || authSmartCardChange
                        || isNewRepoConnection)
                {
                    if (repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        isLogoutRequired = true;
                        repo.Logout();
                    }
                    if (isNewRepoConnection)
                    {
                        // The old repository is removed before the new connection is created
                        // further down.
                        client.RemoveTeamRepository(repo);
                    }
                }

                //Change the properties at the very end in case the login fails.
                if (!originalInfo.Equals(updatedInfo))
                {
                    // Existing repositories are updated in place; a changed URI creates a new
                    // connection instead.
                    if (!isNewRepoConnection)
                    {
                        client.ChangeTeamRepositoryProperties(repo, updatedInfo);
                    }
                    else
                    {
                        // repo is reassigned so the login below targets the new connection, not
                        // the removed one.
                        repo = client.CreateNewRepositoryConnection(updatedInfo);               
                    }
                }

                // When the URI changed while logged out, a new connection is created but no login
                // is attempted.
                if (isLogoutRequired)
                {
                    CommonLoginUtils.Login(parent, repo);
                }
            }
        }

        /// <summary>
        /// Handler for giving focus on CAL tab
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LicenseInformationPage_OnFocus(object sender, RoutedEventArgs e)
        {
            if (!fetchedLicenseInformation)
            {
                this.SetLicenseInformation(this.repository);
            }
        }

        /// <summary>
        /// Method to Fetch the License Information
        /// </summary>
        /// <param name="repo"></param>
        private void SetLicenseInformation(ITeamRepository repo)
        {
            // The progress viewer writes into the page's progress text block, which CALFetched
            // hides once the runner finishes.
            EmbeddedProgressViewer progressViewer = new EmbeddedProgressViewer(this.LicenseInformationPage._Text_Block_Block_Progress, true, null);
            OperationRunner<object, ContributorLicenseTypeDTO[]> runner = new OperationRunner<object, ContributorLicenseTypeDTO[]>(progressViewer);
            runner.IsBlocking = true;
            runner.Run(
                delegate(object input, IProgressMonitor monitor)
                {
                    // The monitor is begun with 100 units. The finally block reports 10 and calls
                    // Done whether the license call succeeds or throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.Getting_Cal_Message, 100);
                    try
                    {
                        ContributorLicenseTypeDTO[] contributorLicenses = TeamPlatform.GetTeamRepositoryClient().GetAssignedUserLicenses(repository, monitor);
                        // Set only on success, so an exception leaves the tab eligible for another
                        // fetch.
                        fetchedLicenseInformation = true;
                        return contributorLicenses;

                    }
                    finally
                    {
                        monitor.Worked(10);
                        monitor.Done();
                    }
                },
                new object(),
                CALFetched
            );
        }

        /// <summary>
        /// The runner's completion callback hides progress and, on error, traces the exception and
        /// shows the license panel error. FillInLicenseDetails is called in every case, including
        /// after an error.
        /// </summary>
        void CALFetched(object input, ContributorLicenseTypeDTO[] licenses, bool isCanceled, Exception error)
        {
            this.LicenseInformationPage._Text_Block_Block_Progress.Visibility = Visibility.Hidden;
            if (error != null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error fetchng license information " + error);
                OnCALError(ProcessUIResources.ERROR_FETCHING_LICENSES_MESSAGE);
            }
            LicenseInformationPage.FillInLicenseDetails(licenses);
        }

        private void OnCALError(string message)
        {
            TopLicensePanel.OnError(message);
        }
    }

    /// <summary>
    /// Class representing Custom Value Converter for Tab Widths
    /// </summary>
    public class TabSizeConverter : System.Windows.Data.IValueConverter
    {

        /// <summary>
        /// Overriden Convert Method in C# 
        /// </summary>
        /// <param name="value">Width of each Tab</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>TabSize Value</returns>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is parsed through its string form, so a value that is not numeric throws.
            // Example: width 300 gives 0.33 * 300 - 0.1 = 98.9.
            double width = double.Parse(value.ToString());
            return 0.33 * width - 0.1;
        }

        /// <summary>
        /// ConvertBack Method
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Error. No Conversion possible</returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter; binding back to the source throws.
            throw new NotSupportedException();
        }
    }
}
