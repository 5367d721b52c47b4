/*
 * Shows a WPF dialog that collects connection details for a team repository, and provides static
 * helpers that log a repository in through an operation runner and report the outcome. The
 * connection page raises error, set and unset events, and the handlers reflect them in the top
 * panel's message area and in whether the action button is enabled. PerformAction copies the
 * page's new connection info into ConnectionInfo. CreateNewRepositoryConnection shows the dialog
 * when no repository is given, creates a connection from the returned info, and then calls Login.
 * Login runs PerformLogin with a LoginInput and passes WorkerComplete as the completion handler,
 * which deals with cancellation, errors and warning statuses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Ink;
using System.Windows.Threading;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication.resources;
using com.ibm.team.repository;



namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// The trailing members are aliases that share values with earlier ones, so NO_URI and
    /// INVALID_URL equal INVALID_URI, and NONE and NO_ERROR equal ERROR_NONE. Each alias therefore
    /// reaches the same switch case as its target. RepositoryPageError acts only on the four
    /// invalid-input IDs and REPSITORY_EXISTS; any other ID changes nothing there.
    /// </summary>
    public enum RepositoryConnectionPageErrorID { ERROR_NONE = 0, REPSITORY_EXISTS, INVALID_URI, INVALID_USER, INVALID_HOST_PART, INVALID_TIMEOUT,
        PASSWORD_WITHOUT_USERNAME, USERNAME_WITHOUT_PASSWORD, NO_DISPLAY_NAME, DISPLAY_NAME_NOT_UNIQUE, OSLC_URI_INVALID,
        CONNECTION_REFUSED, UNKNOWN_HOST_EXCEPTION, REQUEST_FAILED, SERVER_ERROR, X509_CERTIFICATE_ERROR, SMART_CARD_READER_ACTION_CANCELED,
        NO_REALM_OR_KDC, INVALID_KERBEROS_FILE_PATH, KERBEROS_CONFIG_CHANGE_RESTART_REQUIRED,
        NONE = ERROR_NONE, NO_ERROR = ERROR_NONE, INVALID_URL = INVALID_URI, NO_URI = INVALID_URI, INVALID_URLFORMAT = INVALID_HOST_PART, INVALID_CHAR = INVALID_HOST_PART,
        NO_USERNAME_AND_PASSWORD = INVALID_USER };

    /// <summary>
    /// Interaction logic for RepositoryConnectionDialog.xaml
    /// </summary>
    public partial class RepositoryConnectionDialog : RTCDialog
    {
        private DependencyObject parent;
        /// <summary>
        /// Stays null until PerformAction runs, so ConnectionInfo is only meaningful after the
        /// action button has been used.
        /// </summary>
        private TeamRepositoryConnectionInfo info;

        public RepositoryConnectionDialog(DependencyObject parent, ITeamRepository repository)
            : base()
        {
            InitializeComponent();
            this.ButtonPanel.SetActionHandler(this);
            this.parent = parent;
            // The repository may be null; CreateNewRepositoryConnection passes null when it asks
            // for a brand-new connection.
            ConnectionPage.TeamRepository = repository;
            // All three page events are wired before any initial URI is set, so the handlers are
            // in place before the page reports on its input.
            ConnectionPage.RepositoryConnectionPageErrorEvent += new EventHandler<RepositoryConnectionPageEventArgs>(RepositoryPageError);
            ConnectionPage.RepositoryConnectionPageSetEvent += new EventHandler<RepositoryConnectionPageEventArgs>(RepositoryPageSet);
            ConnectionPage.RepositoryConnectionPageUnsetEvent += new EventHandler<RepositoryConnectionPageEventArgs>(RepositoryPageUnset);

            // Makes the dialog owned by the native window behind parent, so it opens over the
            // calling window.
            WPFUtil.ParentToWin32Window(parent, this);
        }

        public RepositoryConnectionDialog(DependencyObject parent, ITeamRepository repository, string initialURI)
            : this(parent, repository)
        {
            // Runs after the chained constructor has wired the page events, so the page's handling
            // of the initial URI reaches this dialog's handlers.
            ConnectionPage.InitialURI = initialURI;
        }

        private void RepositoryPageError(object sender, RepositoryConnectionPageEventArgs e)
        {
            switch (e.id)
            {
                case RepositoryConnectionPageErrorID.INVALID_USER:
                case RepositoryConnectionPageErrorID.INVALID_URI:
                case RepositoryConnectionPageErrorID.INVALID_HOST_PART:
                case RepositoryConnectionPageErrorID.INVALID_TIMEOUT:
                    // Invalid input is shown as an error and blocks the action until a later set
                    // event enables the button again.
                    this.TopStackPanel.OnError(e.message);
                    this.ButtonPanel.EnableActionButton = false;
                    break;

                case RepositoryConnectionPageErrorID.REPSITORY_EXISTS:
                    // An already existing repository is only a warning, so the action button stays
                    // enabled.
                    this.TopStackPanel.OnWarning(e.message);
                    this.ButtonPanel.EnableActionButton = true;
                    break;
            }
        }

        private void RepositoryPageSet(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.ERROR_NONE)
                this.TopStackPanel.ClearError();
            else
                this.TopStackPanel.OnError(e.message);

            // A set event always enables the action, even when it carries a non-empty error ID and
            // an error message is shown.
            this.ButtonPanel.EnableActionButton = true;
        }

        private void RepositoryPageUnset(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.ERROR_NONE)
                this.TopStackPanel.ClearError();
            else
                this.TopStackPanel.OnError(e.message);

            // An unset event always disables the action, whether or not it carries an error.
            this.ButtonPanel.EnableActionButton = false;
        }

        public TeamRepositoryConnectionInfo ConnectionInfo
        {
            get { return info; }
        }

        /// <summary>
        /// Each instance carries either a parent or a dispatcher; the other stays null.
        /// PerformLogin uses parent == null to decide which constructor to use for its
        /// authentication and proxy dialogs.
        /// </summary>
        public class LoginInput
        {
            public readonly DependencyObject parent;
            public readonly ITeamRepository repository;
            public readonly Dispatcher dispatcher;
            public readonly Boolean foregroundLogin;

            public LoginInput(DependencyObject parent, ITeamRepository repository, Boolean isBlocking)
            {
                this.parent = parent;
                this.repository = repository;
                this.foregroundLogin = isBlocking;
            }

            /// <summary>
            /// The cast picks the DependencyObject constructor for the null argument, which leaves
            /// parent null so the dispatcher is used instead.
            /// </summary>
            public LoginInput(Dispatcher dispatcher, ITeamRepository repository, Boolean isBlocking) : this((DependencyObject)null, repository, isBlocking)
            {
                this.dispatcher = dispatcher;
            }
        }

        /// <summary>
        /// Static method used to create a new repository connection.
        /// </summary>
        /// <param name="parent">The parent DependencyObject here</param>
        /// <param name="repo">The team repository that we wish to connect to.</param>
        /// <param name="initialiURI">The URI of the team repository</param>
        /// <param name="blocking">Whether to show a progress dialog here</param>
        internal static ITeamRepository CreateNewRepositoryConnection(DependencyObject parent, ITeamRepository repo, string initialiURI, Boolean blocking)
        {
            if(repo == null)
            {
                RepositoryConnectionDialog dlg;
                if (initialiURI == null)
                    dlg = new RepositoryConnectionDialog(parent, null);
                else
                    dlg = new RepositoryConnectionDialog(parent, null, initialiURI);

                // Blocks until the dialog closes; after that, DialogResult is a nullable bool, and
                // only an explicit true counts as accepted.
                WPFUtil.ShowModalDialog(dlg);
                if (dlg.DialogResult == true)
                {
                    TeamRepositoryConnectionInfo newInfo = dlg.ConnectionInfo;
                    // A URI that is empty or whitespace only creates no connection, so repo stays
                    // null, no login is attempted and null is returned.
                    if (newInfo.RepositoryURI.Trim().Length != 0)
                    {
                        repo = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(newInfo);
                    }
                }
            }

            if(repo != null)
            {
                // parent as FrameworkElement yields null when parent is some other
                // DependencyObject.
                ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(parent as FrameworkElement, AuthenticationUIResources.Login);
                // Goes through the four-argument Login, which uses true for both blocking and
                // foreground.
                Login(parent, repo, true, progressMonitor);
            }

            return repo;
        }

        #region Login functionality

        /// <summary>
        /// Handler for the completion of the login worker thread
        /// </summary>
        /// <param name="input">Input of the login operation</param>
        /// <param name="resultStatus">Result of the login operation</param>
        /// <param name="isCancelled">Whether the login was cancelled</param>
        /// <param name="error">Error raised by the login operation, if any</param>
        private static void WorkerComplete(LoginInput input, Status resultStatus, Boolean isCancelled, Exception error)
        {
            ITeamRepository repository = input.repository;
            DependencyObject parent = input.parent;

            // The checks run in a fixed order and each branch returns, so at most one outcome is
            // handled: cancel, then a logged-in error state, then an exception, then a non-OK
            // status.
            if (isCancelled)
            {
                try
                {
                    repository.CancelLogin();
                }
                catch (Exception e)
                {
                    // A failed cancel is only traced, so it cannot turn a user cancel into an
                    // error dialog.
                    RTCTrace.Msg(TraceLevel.Warning,
                        "RepositoryConnectionDialog::WorkerComplete: error logging out for canceled login " + e);
                }
                return;
            }

            // A repository that reports LOGGED_IN together with an error state is logged out again
            // without showing anything.
            if (repository.ErrorState != TeamRepositoryErrorState.NONE &&
                repository.State == TeamRepositoryState.LOGGED_IN)
            {
                try
                {
                    repository.Logout();
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning,
                        "RepositoryConnectionDialog::WorkerComplete: error " + ex);
                }
                return;
            }

            if (error != null)
            {
                // an error occurred.
                string errMsg = string.Format(AuthenticationUIResources.CouldNotConnect, repository.ConnectionInfo.RepositoryURI) + "\n"
                        + error.Message + "\n\n" + AuthenticationUIResources.KeepRepository;

                // The default answer is No, and No means the repository is discarded.
                MessageBoxResult result = com.ibm.team.foundation.ui.MessageDialog.YesNo(parent,AuthenticationUIResources.LoginError, errMsg, MessageBoxResult.No);
                if (result == MessageBoxResult.No)
                {
                    ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
                    try
                    {
                        repository.Logout();
                    }
                    catch(Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                           "RepositoryConnectionDialog::WorkerComplete: error " + e);
                    }
                    // Runs even when the logout above threw, because that exception is caught and
                    // only traced.
                    client.RemoveTeamRepository(repository);
                }
                return;
            }

            // This shows, for example, the WARNING that CheckServerExpiry returns for a license
            // that is about to expire.
            if (resultStatus != null && resultStatus.Severity != Severity.OK)
            {
                ErrorDialog dlg = new ErrorDialog(parent, AuthenticationUIResources.
                    RepositoryConnectionDialog_login_dialog_title, resultStatus );
                WPFUtil.ShowModalDialog(dlg);
            }
        }

        public static Status PerformLogin(LoginInput input, IProgressMonitor monitor)
        {
            // The 100 units are used as follows: 10 for contacting the server, 60 for the login
            // sub-monitor, 10 for the expiry check and 10 in finally, before Done closes the
            // monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, AuthenticationUIResources.Login, 100);
            ITeamRepository repository = input.repository;
            DependencyObject parent = input.parent;
            try
            {
                monitor.Subtask = string.Format(AuthenticationUIResources.ContactingServer, repository.ConnectionInfo.RepositoryURI);
                monitor.Worked(10);

                // The proxy handler gets the same parent-or-dispatcher choice as the
                // authentication dialogs.
                if (input.repository.ConnectionInfo.IsProxyEnabled)
                {
                    input.repository.SetProxyAuthenticationHandler(
                         parent == null ? new ProxyAuthenticationHandler(input.dispatcher) : new ProxyAuthenticationHandler(parent));
                }

                // If AuthType is not one of these three values, no Login call is made and the
                // method falls through to the state check below.
                switch (input.repository.ConnectionInfo.AuthType)
                {
                    case TeamRepositoryConnectionInfo.AuthenticationType.PASSWORD:
                        input.repository.Login(
                            parent == null ? new AuthenticationDialog(input.dispatcher) : new AuthenticationDialog(parent),
                            new SubProgressMonitor(monitor, 60));
                        break;

                    case TeamRepositoryConnectionInfo.AuthenticationType.CERTIFICATE:
                        input.repository.Login(
							parent == null ? new CertificateAuthenticationDialog(input.dispatcher) : new CertificateAuthenticationDialog(parent),
                            new SubProgressMonitor(monitor, 60));
                        break;

                    case TeamRepositoryConnectionInfo.AuthenticationType.SMARTCARD:
						input.repository.Login(
   							parent == null ? new SmartCardAuthenticationDialog(input.dispatcher) : new SmartCardAuthenticationDialog(parent),
							   new SubProgressMonitor(monitor, 60));
                        break;
                }
                
                // The expiry check runs only after a clean login, so its warning can replace the
                // OK status only in that case.
                if (repository.State == TeamRepositoryState.LOGGED_IN && repository.ErrorState == TeamRepositoryErrorState.NONE)
                {
                    return CheckServerExpiry(repository, new SubProgressMonitor(monitor, 10));
                }
                return Status.OK;
            }
            finally
            {
                // Runs even when Login throws, so the monitor is always finished.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        private static Status CheckServerExpiry(ITeamRepository repo, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, AuthenticationUIResources.Checking_Server_Expiry_Message, 100);
            try
            {
                // checks whether the server is going to expire within the next 15 days 
                LicensesInfo2DTO liInfo = TeamPlatform.GetTeamRepositoryClient().GetServerLicenseInfo(repo, monitor);
                if (liInfo != null && liInfo.ServerLicense != null)
                {
                    string expString = liInfo.ServerLicense.ExpirationTime;
                    if (expString != null)
                    {
                        // A string that cannot be parsed makes Parse throw. The catch below traces
                        // the exception and returns OK.
                        DateTime expTime = DateTime.Parse(expString);
                        DateTime now = DateTime.Now;
                        // An expiration time that is already past gives no warning.
                        if (expTime > now)
                        {
                            // Days counts whole days and drops the rest. An expiry 3 days and 5
                            // hours away gives 3, and the message shows 4 (days + 1). Anything
                            // under 24 hours gives 0 and the less-than-a-day message. An expiry 14
                            // days away warns, but one 15 days away does not.
                            int days = (expTime - now).Days;
                            if (days < 15)
                            {
                                string msg;
                                if (days == 0)
                                {
                                    msg = string.Format(AuthenticationUIResources.RepositoryConnectionDialog_expiry_less_day_dialog_message_less, repo.ConnectionInfo.DisplayName);
                                }
                                else
                                {
                                    msg = string.Format(AuthenticationUIResources.RepositoryConnectionDialog_expiry_dialog_message, repo.ConnectionInfo.DisplayName, days + 1);
                                }
                                Status error = new Status(Severity.WARNING, msg);
                                return error;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning,
                    "RepositoryConnectionDialog::CheckServeExpiry: Exception while evaluating server license: " + ex);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            return Status.OK;
        }

        internal static void Login(DependencyObject parent, ITeamRepository repo, Boolean blocking, IProgressViewer viewer)
        {
            // Passes blocking again as the foreground flag.
            Login(parent, repo, blocking, blocking, viewer);
        }

        internal static void Login(DependencyObject parent, ITeamRepository repo, Boolean blocking, Boolean isForeground, IProgressViewer viewer)
        {
            // An early return also skips WorkerComplete, so nothing is shown for a repository that
            // is already logged in.
            if (repo.State == TeamRepositoryState.LOGGED_IN)
            {
                // Already logged in, nothing to do
                return;
            }

            // Execute the login operation with the progressMonitor as a 
            // background thread
            OperationRunner<LoginInput, Status> or = new OperationRunner<LoginInput, Status>(viewer);
            or.IsBlocking = blocking;
            // Without a parent, the input captures the dispatcher of the calling thread. The login
            // dialogs created later are then built with that dispatcher.
            or.Run(PerformLogin,
                 parent == null ?
                    new LoginInput(Dispatcher.CurrentDispatcher, repo, isForeground) :
                    new LoginInput(parent, repo, isForeground),
                 WorkerComplete);
        }

        internal static void Login(Dispatcher dispatcher, ITeamRepository repo, Boolean blocking, IProgressViewer viewer)
        {
            if (repo.State == TeamRepositoryState.LOGGED_IN)
            {
                // Already logged in, nothing to do
                return;
            }

            // Execute the login operation with the progressMonitor as a 
            // background thread
            OperationRunner<LoginInput, Status> or = new OperationRunner<LoginInput, Status>(viewer);
            or.IsBlocking = blocking;
            // In this overload the foreground flag is the same as blocking.
            or.Run(PerformLogin, new LoginInput(dispatcher, repo, blocking), WorkerComplete);
        }

        #endregion

        #region RTCDialog actions

        public override void PerformAction()
        {
            // Captures the info before the base action runs, so ConnectionInfo is already set when
            // CreateNewRepositoryConnection reads it after DialogResult is true.
            info = this.ConnectionPage.NewConnectionInfo;
            base.PerformAction();
        }

        #endregion

    }
}
