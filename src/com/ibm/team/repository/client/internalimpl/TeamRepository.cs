/*
 * Keeps one client's connection to a team repository and runs its login, reauthentication and
 * logout as a state machine over State and ErrorState. Login and ReAuthenticate take operationLock
 * and then call _Login, which retries internalLogin and turns each kind of failure into an error
 * state, a handler callback and a mediator event. internalLogin decides whether to ask the login
 * handler for credentials before passing the repository to repositoryService.Login. An attempt
 * counts as successful when State has become LOGIN_PHASE1 with no error, a value this class never
 * assigns, and the caller then promotes it to LOGGED_IN. Logout takes the same lock, ends leases,
 * calls the service and may clear stored secrets.
 */
namespace com.ibm.team.repository.client.internalimpl
{
    using System;
    using System.Diagnostics;
    using com.ibm.team.foundation.core.locking;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.client.resources;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.common.exception;
    using System.Security.Authentication;
    using System.Net.Sockets;

    internal class TeamRepository : ITeamRepository
    {
        /// <summary>
        /// Sentinel ids that the RepositoryId setter refuses to store. InvalidateRepository writes
        /// RENAMED_UUID straight to the field, and IsARenamedRepository checks for it.
        /// </summary>
        public static string UNKNOWN_UUID = "unknown";

        public static string RENAMED_UUID = "renamed";

        private string repositoryId;

        private ConnectionInformation connectionInfo;

        private ServerInformation serverInfo = new ServerInformation();

        /// <summary>
        /// Records whether ConnectionInfo already holds enough secrets for the current auth type.
        /// It is recomputed at the start of each _Login and cleared by credential failures, so the
        /// next internalLogin asks the handler again.
        /// </summary>
        private bool userCredentialsProvided;

        private string uuID;

        /// <summary>
        /// Volatile because State and ErrorState are read without operationLock, as in the early
        /// return of Logout, while other threads may change them under the lock.
        /// </summary>
        private volatile TeamRepositoryState state;

        private volatile TeamRepositoryErrorState errorState;

        private string errorMessage;

        private IProxyAuthenticationHandler proxyAuthHandler;

        private RepositoryClientProxy repositoryService = RepositoryClientProxy.DefaultInstance;

        /// <summary>
        /// Serialises Login, ReAuthenticate and Logout; each one waits on it through TimedLock with
        /// a timeout value of 5000.
        /// </summary>
        private object operationLock = new object();

        /// <summary>
        /// Receives the login and logout events raised here. ReAuthenticate and the RepositoryId
        /// setter use TeamRepositoryEventMediator.DefaultInstance instead.
        /// </summary>
        private TeamRepositoryEventMediator mediator = (TeamRepositoryEventMediator)TeamPlatform.GetTeamRepositoryEventMediator();

        private const int LOGIN_RETRIES = 3;

        public bool VirtualEndpoint { get; set; }

        /// <summary>
        /// Builds a repository from a bare URI. The fresh connection info holds no secrets, so
        /// userCredentialsProvided starts false and the first login challenges the handler.
        /// </summary>
        internal TeamRepository(string repositoryURI)
        {
            connectionInfo = new TeamRepositoryConnectionInfo();
            connectionInfo.RepositoryURI = repositoryURI;
            userCredentialsProvided = false;
            State = TeamRepositoryState.INITIAL;
            ErrorState = TeamRepositoryErrorState.NO_ERROR;
            ErrorMessage = string.Empty;
            VirtualEndpoint = false;
            ServerInfo = new ServerInformation();
        }

        /// <summary>
        /// Stores the id in the field directly, skipping the RepositoryId setter, so no id-changed
        /// event fires during construction.
        /// </summary>
        internal TeamRepository(string uuid, TeamRepositoryConnectionInfo connectionInfo)
            : this(connectionInfo)
        {
            this.repositoryId = uuid;
        }

        /// <summary>
        /// Derives userCredentialsProvided from the supplied info straight away, so a login can
        /// skip the user challenge when secrets are already present.
        /// </summary>
        internal TeamRepository(TeamRepositoryConnectionInfo connectionInfo)
        {
            this.ConnectionInfo = connectionInfo;
            this.SetUserCredentialsProvidedInfo();

            State = TeamRepositoryState.INITIAL;
            ErrorState = TeamRepositoryErrorState.NO_ERROR;
            ErrorMessage = string.Empty;
            ServerInfo = new ServerInformation();
            VirtualEndpoint = false;
        }

        private void SetUserCredentialsProvidedInfo()
        {
            this.userCredentialsProvided = IsUserCredentialsProvided(ConnectionInfo);
        }

        /// <summary>
        /// Decides per auth type whether the info is enough to log in without asking the user.
        /// BASIC needs a non-null name and password. PKI needs a non-empty certificate location and
        /// a non-null password. SMARTCARD relies on IsSmartCardInfoProvided. INTEGRATED and FORM
        /// always count as provided, and any other type never does.
        /// </summary>
        private static bool IsUserCredentialsProvided(ConnectionInformation connectionInfo)
        {
            bool userCredentialsProvided = false;
            switch (connectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.BASIC:
                    if (connectionInfo.LoginDisplayName != null
                            && connectionInfo.Password != null)
                        userCredentialsProvided = true;
                    break;
                case ConnectionInformation.AuthenticationType.PKI:
                    if (!String.IsNullOrEmpty(connectionInfo.CertificateLocation)
                            && connectionInfo.CertificatePassword != null)
                        userCredentialsProvided = true;
                    break;
                case ConnectionInformation.AuthenticationType.SMARTCARD:
                    if (connectionInfo.IsSmartCardInfoProvided())
                        userCredentialsProvided = true;
                    break;
                case ConnectionInformation.AuthenticationType.INTEGRATED:
                case ConnectionInformation.AuthenticationType.FORM:
                    userCredentialsProvided = true;
                    break;
                default:
                    break;
            }
            return userCredentialsProvided;
        }

        /// <summary>
        /// Clears only the secret that belongs to the current auth type and leaves names and
        /// certificate locations in place. INTEGRATED and FORM hold no secret here, so nothing
        /// changes for them.
        /// </summary>
        private void ResetPasswordInfo()
        {
            switch (ConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.BASIC:
                    ConnectionInfo.Password = null;
                    break;
                case ConnectionInformation.AuthenticationType.PKI:
                    ConnectionInfo.CertificatePassword = null;
                    break;
                case ConnectionInformation.AuthenticationType.SMARTCARD:
                    ConnectionInfo.ResetSmartCardInfo();
                    break;
                case ConnectionInformation.AuthenticationType.INTEGRATED:
                case ConnectionInformation.AuthenticationType.FORM:
                    break;


                default:
                    break;

            }
        }

        /// <summary>
        /// Used only in the reauthentication trace message. A state with no case here, such as
        /// LOGIN_PHASE1, prints as Unknown State.
        /// </summary>
        private string PrettyPrintState()
        {
            switch (State)
            {
                case TeamRepositoryState.INITIAL:
                    return "Initial State";
                case TeamRepositoryState.LOGGED_IN:
                    return "Logged In";
                case TeamRepositoryState.LOGGED_OUT:
                    return "Logged Out";
                case TeamRepositoryState.LOGGING_IN:
                    return "Logging In";
                case TeamRepositoryState.LOGGING_OUT:
                    return "Logging Out";
            }

            return "Unknown State";
        }

        /// <summary>
        /// Turns ErrorState into trace text for ReAuthenticate; REPOSITORY_RENAMED prints as
        /// Invalid Renamed.
        /// </summary>
        private string PrettyPrintErrorState()
        {
            switch (ErrorState)
            {
                case TeamRepositoryErrorState.AUTHENTICATION_ERROR:
                    return "Authentication Error";
                case TeamRepositoryErrorState.AUTHENTICATION_REQUIRED_ERROR:
                    return "Authentication Required Error";
                case TeamRepositoryErrorState.CLIENT_SERVER_VERSION_MISMATCH:
                    return "Client Server Version Mismatch";
                case TeamRepositoryErrorState.DAEMON_IO_ERROR:
                    return "Daemon IO Error";
                case TeamRepositoryErrorState.IO_ERROR:
                    return "IO Error";
                case TeamRepositoryErrorState.NO_ERROR:
                    return "No Error";
                case TeamRepositoryErrorState.PROXY_AUTHENTICATION_ERROR:
                    return "Proxy Authentication Error";
                case TeamRepositoryErrorState.PROXY_AUTHENTICATION_REQUIRED_ERROR:
                    return "Proxy Authentication Required Error";
                case TeamRepositoryErrorState.REPOSITORY_RENAMED:
                    return "Invalid Renamed";
                case TeamRepositoryErrorState.REQUIRE_MAPPING_CHANGE_FOR_LOGIN:
                    return "Mapping Changed Error";
            }

            return "Unknown State";
        }

        public void Login(ILoginHandler loginHandler)
        {
            Login(loginHandler, null);
        }

        /// <summary>
        /// Splits 100 progress units: 20 for the attempts in _Login, 40 for the phase-1 handlers
        /// and 10 on exit. The outer loop spins until operationLock is obtained, so a login waits
        /// behind a running logout or reauthentication instead of failing.
        /// </summary>
        public void Login(ILoginHandler loginHandler, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.LOGIN, 100);

            try
            {
                // Synchronize against logout
                while (true)
                {
                    using (TimedLock<object> tl = new TimedLock<object>(operationLock, 5000))
                    {
                        if (tl.HasLock)
                        {
                            bool reAuthenticateFlag = false;
                            // A false flag lets _Login raise the logging-in event, answer a
                            // pending proxy challenge, reset ErrorState and make up to three
                            // attempts.
                            _Login(loginHandler, reAuthenticateFlag, new SubProgressMonitor(monitor, 20));

                            /* Run the small section in phase 1 to ensure that the login did get successful till phase 1 */
                            if (State == TeamRepositoryState.LOGIN_PHASE1 && ErrorState == TeamRepositoryErrorState.NO_ERROR)
                            {
                                mediator.OnRepositoryLoginPhase1(this, new SubProgressMonitor(monitor, 40));
                            }

                            // Any outcome other than LOGIN_PHASE1 with no error ends as
                            // LOGGED_OUT, including an error set by a phase-1 handler.
                            if (ErrorState == TeamRepositoryErrorState.NO_ERROR && State == TeamRepositoryState.LOGIN_PHASE1)
                            {
                                State = TeamRepositoryState.LOGGED_IN;
                            }
                            else
                            {
                                State = TeamRepositoryState.LOGGED_OUT;
                            }

                            // Once the state is settled, either the login event or the login-error
                            // event is raised.
                            if (State == TeamRepositoryState.LOGGED_IN && ErrorState == TeamRepositoryErrorState.NO_ERROR)
                            {
                                mediator.OnRepositoryLogin(this);
                            }
                            else
                            {
                                mediator.OnRepositoryLoginError(this);
                            }
                            // Returning leaves both the loop and the lock; the finally block then
                            // completes the monitor.
                            return;
                        }
                    }
                }
            }
            finally
            {
                // Runs even when _Login throws, so the monitor is closed on every exit.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Reports whether a silent relogin with stored secrets is possible: only when already
        /// LOGGED_IN and the current auth type has its secrets. For PKI this check also rejects an
        /// empty certificate password, which IsUserCredentialsProvided accepts.
        /// </summary>
        public bool CanReauthenticate()
        {
            if (State == TeamRepositoryState.LOGGED_IN)
            {
                if (ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.SMARTCARD)
                {
                    // A smart card whose info is not provided reports false here, in the same way
                    // as the PKI and BASIC branches treat missing credentials.
                    if (!ConnectionInfo.IsSmartCardInfoProvided())
                        return false;
                }
                else if (ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.PKI)
                {
                    if (string.IsNullOrEmpty(ConnectionInfo.CertificateLocation)
                            || string.IsNullOrEmpty(ConnectionInfo.CertificatePassword))
                        return false;

                }
                else if (ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.INTEGRATED
                        || ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.FORM)
                {
                    return true;
                }
                else
                {
                    if (ConnectionInfo.LoginDisplayName == null
                            || ConnectionInfo.Password == null)
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Logs in again without user interaction. Holding operationLock, it uses
        /// DefaultLoginHandler, which never prompts, and makes a single attempt. It logs out when
        /// credentials are absent or the attempt fails.
        /// </summary>
        public void ReAuthenticate()
        {
            while (true)
            {
                using (TimedLock<object> tl = new TimedLock<object>(operationLock, 5000))
                {
                    if (tl.HasLock)
                    {
                        // Set while the lock is held and the attempt runs. Both failure paths
                        // below overwrite it with AUTHENTICATION_ERROR.
                        ErrorState = TeamRepositoryErrorState.AUTHENTICATION_REQUIRED_ERROR;

                        ILoginHandler loginHandler;
                        // Checks the secrets afresh rather than trusting userCredentialsProvided,
                        // which an earlier failure may have cleared.
                        if (IsUserCredentialsProvided(ConnectionInfo))
                        {
                            loginHandler = new DefaultLoginHandler();
                        }
                        else
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "User credentials not provided in reauthentication, logging out");
                            ErrorState = TeamRepositoryErrorState.AUTHENTICATION_ERROR;

                            ErrorMessage = string.Format(RepositoryClientResources.INVALID_CREDENTIALS,
                                    connectionInfo.RepositoryURI);

                            Logout();
                            // Leaves the while loop, not just the using block; the lock is
                            // released on the way out.
                            break;
                        }

                        // With the flag set, _Login makes one attempt and skips the logging-in and
                        // login-error events. It does not reset the ErrorState set above before
                        // the attempt.
                        _Login(loginHandler, true, new NullProgressMonitor());

                        if (State != TeamRepositoryState.LOGIN_PHASE1 || ErrorState != TeamRepositoryErrorState.NO_ERROR)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "Reauthenticate: Login did not succeed, repository state is " + PrettyPrintState()
                                + " repository error state is " + PrettyPrintErrorState());
                            ErrorState = TeamRepositoryErrorState.AUTHENTICATION_ERROR;
                            Logout();
                        }
                        else
                        {
                            // Runs the phase-1 handlers with no progress reporting before
                            // promoting the state. Unlike Login, no login-complete event is
                            // raised.
                            TeamRepositoryEventMediator.DefaultInstance.OnRepositoryLoginPhase1(this, new NullProgressMonitor());
                            State = TeamRepositoryState.LOGGED_IN;
                            RTCTrace.Msg(TraceLevel.Info, "Reauthenticate succeeded for repository " + ConnectionInfo.RepositoryURI);
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the retry loop around internalLogin: up to three attempts, or one when
        /// reauthenticating. Example with numTimes 3 and a wrong password: attempts 1 and 2 only
        /// clear userCredentialsProvided, so the handler is challenged again. Attempt 3 also clears
        /// an unsaved password, raises the login-error event and calls OnLoginError, then sets
        /// retry to false so the while exits.
        /// </summary>
        public void _Login(ILoginHandler loginHandler, bool reAuthenticateFlag, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.LOGIN, 5);
            try
            {
                /* 1 for firing event */
                monitor.Worked(1);

                SetUserCredentialsProvidedInfo();

                // State could be INITIAL and previous Login succeeded if .net cookies are persisted
                if (State == TeamRepositoryState.LOGGED_IN && ErrorState == TeamRepositoryErrorState.NO_ERROR)
                    return;

                // Set only after the early return, so an already logged-in repository keeps
                // LOGGED_IN.
                State = TeamRepositoryState.LOGGING_IN;

                if (!reAuthenticateFlag)
                {
                    /* Post event for aboutToLogin */
                    mediator.OnRepositoryLoggingIn(this);

                    if (ErrorState == TeamRepositoryErrorState.PROXY_AUTHENTICATION_REQUIRED_ERROR)
                    {
                        if (proxyAuthHandler != null)
                            proxyAuthHandler.ChallengeNetworkUser(this);
                    }

                    // Clears any earlier error, including a proxy error just challenged, so the
                    // attempts start clean. Reauthentication skips this.
                    ErrorState = TeamRepositoryErrorState.NO_ERROR;
                }

                bool retry = true;
                // Every failure branch that reaches the attempt limit clears retry. A success on
                // the last attempt is only noticed when the while re-enters the for loop and the
                // check at its top sees LOGIN_PHASE1.
                int numTimes = 3;
                if (reAuthenticateFlag)
                    numTimes = 1;
                while (retry)
                {
                    for (int i = 1; i <= numTimes; i++)
                    {
                        // A successful internalLogin does not stop the loop by itself; success is
                        // detected here, on the next pass, from State having reached LOGIN_PHASE1.
                        if (State == TeamRepositoryState.LOGIN_PHASE1 && ErrorState == TeamRepositoryErrorState.NO_ERROR)
                        {
                            retry = false;
                            break;
                        }
                        try
                        {
                            // A proxy challenge recorded by the previous failed attempt is
                            // answered before trying again.
                            if (ErrorState == TeamRepositoryErrorState.PROXY_AUTHENTICATION_REQUIRED_ERROR)
                            {
                                if (proxyAuthHandler != null)
                                    proxyAuthHandler.ChallengeNetworkUser(this);
                            }
                            bool status = internalLogin(loginHandler, new SubProgressMonitor(monitor, 1));

                            // False means no credentials were available and the handler declined
                            // the challenge, so the loop ends without an error event.
                            if (!status)
                            {
                                retry = false;
                                break;
                            }
                        }
                        #region Catch Exceptions during Login
                        catch (ServerRenamedException)
                        {
                            // A renamed server stops retrying at once, on any attempt. The
                            // server's own message is preferred, with a generic one used when it
                            // is empty.
                            retry = false;
                            ErrorMessage = ServerInfo.ServerRenamedMessage;
                            if (string.IsNullOrEmpty(ErrorMessage))
                                ErrorMessage = RepositoryCommonMessages.ServerRenameDetailedMessage;
                            mediator.RaiseServerRenamedError(this);
                            break;
                        }
                        catch (ProxyAuthenticationRequiredException proxAuthex)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "Proxy authentication failed " + proxAuthex);
                            // The next attempt answers this through proxyAuthHandler at the top of
                            // the loop; only the last allowed attempt reports the error.
                            ErrorState = TeamRepositoryErrorState.PROXY_AUTHENTICATION_REQUIRED_ERROR;

                            if (i == numTimes)
                            {
                                if (!reAuthenticateFlag)
                                {
                                    mediator.OnRepositoryLoginError(this);
                                }
                                retry = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                        catch (AuthenticationFailedException)
                        {
                            // Clearing the flag makes the next internalLogin ask the handler for
                            // credentials again.
                            userCredentialsProvided = false;
                            if (i == numTimes)
                            {
                                // Secrets are dropped only after the last attempt, and only if the
                                // user did not choose to save them.
                                if (!ConnectionInfo.SavePassword)
                                    ResetPasswordInfo();

                                if (!reAuthenticateFlag)
                                {
                                    mediator.OnRepositoryLoginError(this);
                                }
                                retry = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                        catch (RepositoryConnectionException)
                        {
                            // Without a saved password, the next attempt challenges the user
                            // again. With one, the handler decides whether to retry, and a refusal
                            // ends the loop with a login-error event but no OnLoginError call.
                            if (!ConnectionInfo.SavePassword)
                            {
                                userCredentialsProvided = false;
                            }
                            else
                            {
                                bool retryConnection = loginHandler.CheckForLoginRetries(this);
                                if (!retryConnection)
                                {
                                    if (!reAuthenticateFlag)
                                    {
                                        mediator.OnRepositoryLoginError(this);
                                    }
                                    retry = false;
                                    break;
                                }
                            }
                            if (i == numTimes)
                            {
                                if (!reAuthenticateFlag)
                                {
                                    mediator.OnRepositoryLoginError(this);
                                }
                                retry = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                        catch (InvalidCredentialException)
                        {
                            // Thrown by internalLogin when validation fails, and handled like a
                            // rejected login.
                            userCredentialsProvided = false;
                            if (i == numTimes)
                            {
                                if (!ConnectionInfo.SavePassword)
                                    ResetPasswordInfo();

                                if (!reAuthenticateFlag)
                                {
                                    mediator.OnRepositoryLoginError(this);
                                }
                                retry = false;
                                loginHandler.OnLoginError(this);
                            }

                        }
                        #endregion
                    }
                }
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Performs one attempt. If secrets are missing it asks the handler through ChallengeUser,
        /// then validates what is present and passes the repository to repositoryService.Login.
        /// Returns true once the service call returns, and false when no credentials exist and the
        /// challenge is declined. Progress is 12 units: 1 at the start, 5 for the service call and
        /// 1 at the end.
        /// </summary>
        private bool internalLogin(ILoginHandler loginHandler, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.LOGIN, 12);
            try
            {
                monitor.Worked(1);

                bool checkSessionForAuthentication = false;
                bool allInformationProvided = false;

                if (!userCredentialsProvided)
                    if (loginHandler.ChallengeUser(this))
                        checkSessionForAuthentication = true;

                if ((userCredentialsProvided) || checkSessionForAuthentication)
                {

                    Exception loginExp;
                    // A validation failure sets AUTHENTICATION_ERROR and throws; ErrorMessage is
                    // updated only when the handler supplied an exception.
                    allInformationProvided = loginHandler.ValidateUserAuthenticationInfo(this, out loginExp);

                    if (!allInformationProvided)
                    {
                        ErrorState = TeamRepositoryErrorState.AUTHENTICATION_ERROR;

                        if (loginExp != null)
                        {
                            ErrorMessage = loginExp.Message;
                            throw new InvalidCredentialException(loginExp.Message);
                        }

                        throw new InvalidCredentialException(string.Format(RepositoryClientResources.INVALID_CREDENTIALS,
                                ConnectionInfo.RepositoryURI));
                    }
                }

                //Try logging in only if userCredentails are provided or authentication is challenged.
                if ((userCredentialsProvided) || checkSessionForAuthentication)
                {
                    repositoryService.Login(this, new SubProgressMonitor(monitor, 5));
                    return true;
                }

                return false;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// _Login uses this handler to answer a PROXY_AUTHENTICATION_REQUIRED_ERROR before the next
        /// attempt; a null handler skips the challenge.
        /// </summary>
        public void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler)
        {
            this.proxyAuthHandler = proxyAuthHandler;
        }

        /// <summary>
        /// Returns at once when already LOGGED_OUT. Under operationLock it ends leases if the
        /// session was healthy, moves through LOGGING_OUT to LOGGED_OUT around the service call,
        /// and raises the about-to-logout and logout events. Unlike Login it does not loop, so
        /// nothing happens if the lock is not obtained within the timeout.
        /// </summary>
        public void Logout()
        {
            if (this.State == TeamRepositoryState.LOGGED_OUT)
                return;

            using (TimedLock<object> tl = new TimedLock<object>(operationLock, 5000))
            {
                if (tl.HasLock)
                {
                    if (State == TeamRepositoryState.LOGGED_IN && ErrorState == TeamRepositoryErrorState.NO_ERROR)
                    {
                        try
                        {
                            TeamRepositoryClient.DefaultInstance.TerminateLeases(this);
                        }
                        catch (Exception e)
                        {
                            // A lease failure is logged and swallowed so the logout still goes
                            // ahead.
                            RTCTrace.Msg(TraceLevel.Warning, "Error Terminating Leases " + e);
                        }
                    }


                    State = TeamRepositoryState.LOGGING_OUT;

                    mediator.OnRepositoryAboutToLogout(this);

                    repositoryService.Logout(this);

                    State = TeamRepositoryState.LOGGED_OUT;

                    // Secrets are kept when the user saved the password or enabled auto login, so
                    // a later login can reuse them.
                    if (!ConnectionInfo.SavePassword && !ConnectionInfo.AutoLogin)
                        ResetPasswordInfo();

                    mediator.OnRepositoryLogout(this);
                }
            }
        }

        /// <summary>
        /// Marks the repository as renamed without changing State. The id is written to the field
        /// because the RepositoryId setter rejects RENAMED_UUID.
        /// </summary>
        public void InvalidateRepository()
        {
            ErrorState = TeamRepositoryErrorState.REPOSITORY_RENAMED;
            ErrorMessage = RepositoryClientResources.REPOSITORY_RENAMED;
            repositoryId = RENAMED_UUID;
        }

        public bool IsARenamedRepository()
        {
            if (string.Equals(RepositoryId, RENAMED_UUID))
                return true;
            return false;
        }

        /// <summary>
        /// Sets LOGGED_OUT without taking operationLock or calling the service.
        /// </summary>
        public void CancelLogin()
        {
            State = TeamRepositoryState.LOGGED_OUT;
            mediator.OnRepositoryLoginCanceled(this);
        }

        public TeamRepositoryState State
        {
            get { return state; }
            set { state = value; }
        }

        public TeamRepositoryErrorState ErrorState
        {
            get { return errorState; }
            set { errorState = value; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        /// <summary>
        /// The setter ignores null or empty values, the two sentinel ids and an unchanged value, so
        /// OnRepositoryIdChanged fires only on a real change. For example, setting unknown keeps
        /// the previous id.
        /// </summary>
        public string RepositoryId
        {
            get { return repositoryId; }
            set
            {
                if (!string.Equals(repositoryId, value)
                        && !string.IsNullOrEmpty(value)
                        && !string.Equals(TeamRepository.UNKNOWN_UUID, value)
                        && !string.Equals(TeamRepository.RENAMED_UUID, value))
                {
                    this.repositoryId = value;
                    TeamRepositoryEventMediator.DefaultInstance.OnRepositoryIdChanged(this);
                }
            }
        }

        public ConnectionInformation ConnectionInfo
        {
            get { return connectionInfo; }
            set { this.connectionInfo = value; }
        }

        public ServerInformation ServerInfo
        {
            get { return serverInfo; }
            set { this.serverInfo = value; }
        }

        /// <summary>
        /// Handler for reauthentication with stored secrets. It accepts every challenge and
        /// validation without asking, refuses connection retries and ignores errors, so
        /// ReAuthenticate judges the outcome from State and ErrorState.
        /// </summary>
        private class DefaultLoginHandler : ILoginHandler
        {
            #region ILoginHandler Members
            public bool ChallengeUser(ITeamRepository repository)
            {
                return true;
            }

            public bool CheckForLoginRetries(ITeamRepository repository)
            {
                return false;
            }

            public void OnLoginError(ITeamRepository repository)
            {
            }

            public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp)
            {
                exp = null;
                return true;
            }
            #endregion
        }

    }
}
