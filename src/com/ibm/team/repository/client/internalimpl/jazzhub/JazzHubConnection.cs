/*
 * Implements ITeamRepository for a connection whose login outcome is reported through
 * JazzHubEventsMediator. Login takes an object lock and runs _Login, which retries internalLogin
 * up to three times (once when re-authenticating). Login then turns the resulting state into
 * LOGGED_IN or LOGGED_OUT and raises the matching mediator event. internalLogin decides whether
 * credentials are available, asks the login handler to challenge or validate the user, and calls
 * RepositoryClientProxy to log in. The userCredentialsProvided flag and the State and ErrorState
 * properties are shared by all three steps, and an authentication failure on the final attempt
 * clears the password unless SavePassword is set.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.locking;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.common.jazzhub;

using System.Security.Authentication;

namespace com.ibm.team.repository.client.internalimpl.jazzhub
{
    class JazzHubConnection : ITeamRepository
    {
        private RepositoryClientProxy repositoryService = RepositoryClientProxy.DefaultInstance;
        volatile TeamRepositoryState state;
        volatile TeamRepositoryErrorState errorState;
        string errorMessage;
        /// <summary>
        /// Guards Login so only one login runs at a time on this connection.
        /// </summary>
        object operationLock = new Object();
        JazzHubEventsMediator mediator = JazzHubEventsMediator.DefaultInstance;
        private IProxyAuthenticationHandler proxyAuthHandler;
        /// <summary>
        /// Number of internalLogin attempts per pass of _Login when not re-authenticating.
        /// </summary>
        private const int LOGIN_RETRIES = 3;
        /// <summary>
        /// True when the connection info already holds a login name and password; when false,
        /// internalLogin asks the login handler to challenge the user first. It is cleared after an
        /// authentication failure, so the next attempt challenges again.
        /// </summary>
        private bool userCredentialsProvided;

        public string RepositoryId { get; set; }
        public TeamRepositoryState State { get; set; }
        public TeamRepositoryErrorState ErrorState { get; set; }
        public string ErrorMessage { get; set; }
        public ConnectionInformation ConnectionInfo { get; set; }
        public bool VirtualEndpoint { get; set; }
        public ServerInformation ServerInfo { get; set; }

        /// <summary>
        /// A connection built from a URI alone starts with userCredentialsProvided false, so the
        /// first attempt goes to the login handler's ChallengeUser unless credentials are set
        /// before login.
        /// </summary>
        internal JazzHubConnection(String repositoryURI)
        {
            ConnectionInfo = new JazzHubConnectionInfo();
            ConnectionInfo.RepositoryURI = repositoryURI;
            userCredentialsProvided = false;
            State = TeamRepositoryState.INITIAL;
            ErrorState = TeamRepositoryErrorState.NO_ERROR;
            ErrorMessage = String.Empty;
            VirtualEndpoint = true;
        }

        internal JazzHubConnection(JazzHubConnectionInfo connectionInfo)
        {
            ConnectionInfo = connectionInfo;
            // Both values only have to be non-null, so empty strings still count as provided
            // credentials.
            if (connectionInfo.LoginDisplayName != null && connectionInfo.Password != null)
            {
                userCredentialsProvided = true;
            }
            State = TeamRepositoryState.INITIAL;
            ErrorState = TeamRepositoryErrorState.NO_ERROR;
            ErrorMessage = String.Empty;
            VirtualEndpoint = true;
        }

        /// <summary>
        /// Clears only the password; the login name and other connection data remain.
        /// </summary>
        private void ResetPasswordInfo()
        {
            this.ConnectionInfo.Password = null;
        }

        public void Login(ILoginHandler loginHandler)
        {
            Login(loginHandler, null);
        }

        /*
         * Default login handler logs you in using the username and password 
         * passed into the jazz hub connection info. User does not get challenged.
         */
        private class DefaultLoginHandler : ILoginHandler
        {
            /// <summary>
            /// Returns true without prompting, so internalLogin goes on with whatever name and
            /// password the connection info holds.
            /// </summary>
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

            /// <summary>
            /// Validation always succeeds here, so any credential failure comes from
            /// RepositoryClientProxy.Login instead.
            /// </summary>
            public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out System.Exception exp)
            {
                exp = null;
                return true;
            }
        }

        public void Login(ILoginHandler loginHandler, IProgressMonitor monitor)
        {
            // Of the 100 units, 10 go to _Login, 10 to the phase-one event and 10 to the finally
            // block.
            monitor = ProgressMonitorUtil.BeginWork
            (
                monitor, RepositoryClientResources.LOGIN, 100
            );

            try
            {
                while (true)
                {
                    // If the lock is not obtained within the TimedLock's 5000 timeout, HasLock is
                    // false, the lock is disposed and the while loop tries again. The method
                    // returns only after one login run has held the lock.
                    using (TimedLock<object> lck = new TimedLock<object>(operationLock, 5000))
                    {
                        if (lck.HasLock)
                        {
                            bool reAuthenticateConnection = false;
                            // A plain login, so _Login clears any earlier error state and allows
                            // up to LOGIN_RETRIES attempts.
                            _Login(loginHandler, reAuthenticateConnection, new SubProgressMonitor(monitor, 10));

                            if (State == TeamRepositoryState.LOGGED_IN_PHASE1 && ErrorState == TeamRepositoryErrorState.NO_ERROR)
                            {
                                // The phase-one event fires only when _Login ended in
                                // LOGGED_IN_PHASE1 without error. State and ErrorState are checked
                                // again afterwards before the state is promoted.
                                this.mediator.OnJazzHubLoginPhase1(this, new SubProgressMonitor(monitor, 10));
                            }

                            if (ErrorState == TeamRepositoryErrorState.NO_ERROR && State == TeamRepositoryState.LOGGED_IN_PHASE1)
                            {
                                this.State = TeamRepositoryState.LOGGED_IN;
                            }
                            else
                            {
                                // Any other combination of State and ErrorState at this point
                                // leaves the connection LOGGED_OUT.
                                this.State = TeamRepositoryState.LOGGED_OUT;
                            }

                            if (State == TeamRepositoryState.LOGGED_IN && ErrorState == TeamRepositoryErrorState.NO_ERROR)
                            {
                                this.mediator.OnJazzHubLogin(this);
                            }
                            else
                            {
                                // From here listeners get one of the login or login-error events.
                                // _Login may already have raised a login-error event for a failed
                                // final attempt.
                                this.mediator.OnJazzHubLoginError(this);
                            }
                            return;
                        }
                    }
                }

            }
            finally
            {
                // Runs on every exit, including exceptions from _Login or from the mediator
                // events.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        public void _Login(ILoginHandler loginHandler, bool reAuthenticateFlag, IProgressMonitor monitor)
        {
            // Five units: one at the start, one for each of up to three internalLogin attempts,
            // and one in the finally block.
            monitor = ProgressMonitorUtil.BeginWork
            (
                monitor, RepositoryClientResources.LOGIN, 5
            );
            try
            {
                monitor.Worked(1);
                // Credentials set since construction are picked up here. This call only ever sets
                // the flag and never clears it.
                SetUserCredentialsProvidedInfo();

                // A connection that is already logged in without errors is left untouched.
                if (State == TeamRepositoryState.LOGGED_IN && ErrorState == TeamRepositoryErrorState.NO_ERROR)
                {
                    return;
                }

                this.State = TeamRepositoryState.LOGGING_IN;

                // For a normal login, a pending proxy-authentication error is first offered to the
                // proxy handler, and then the error state is cleared before the attempts start.
                if (!reAuthenticateFlag)
                {
                    if (ErrorState == TeamRepositoryErrorState.PROXY_AUTHENTICATION_REQUIRED && proxyAuthHandler != null)
                    {
                        proxyAuthHandler.ChallengeNetworkUser(this);
                    }
                    ErrorState = TeamRepositoryErrorState.NO_ERROR;
                }

                bool goodLogin = true;
                // Example: a normal login gets three attempts per pass, a re-authentication gets
                // one.
                int loopCtrl = reAuthenticateFlag ? 1 : LOGIN_RETRIES;

                // goodLogin turns false when the state reaches LOGGED_IN_PHASE1 without error,
                // when internalLogin reports that no credentials are available, or when the last
                // attempt fails.
                while (goodLogin)
                {
                    for (int loginIndex = 1; loginIndex <= loopCtrl; loginIndex++)
                    {
                        // The check sits at the top of each attempt. A success on attempt two is
                        // seen at attempt three, while a success on the final attempt is seen only
                        // on the outer loop's next pass, at attempt one.
                        if (this.State == TeamRepositoryState.LOGGED_IN_PHASE1 && this.ErrorState == TeamRepositoryErrorState.NO_ERROR)
                        {
                            goodLogin = false;
                            break;
                        }
                        try
                        {
                            if (ErrorState == TeamRepositoryErrorState.PROXY_AUTHENTICATION_REQUIRED && proxyAuthHandler != null)
                            {
                                proxyAuthHandler.ChallengeNetworkUser(this);
                            }

                            bool tmp = internalLogin(loginHandler, new SubProgressMonitor(monitor, 1));
                            // False means there are no credentials and the user was not
                            // challenged, so there is nothing to retry with and the loop ends.
                            if (tmp == false)
                            {
                                goodLogin = false;
                                break;
                            }
                        }
                        catch (ProxyAuthenticationRequiredException paEx)
                        {
                            com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Proxy authentication failed " + paEx); 
                            // Setting this error makes the next attempt ask the proxy handler to
                            // challenge the network user first.
                            this.ErrorState = TeamRepositoryErrorState.PROXY_AUTHENTICATION_REQUIRED;
                            // Only the final attempt reports the failure; earlier ones fall
                            // through to the next iteration. During re-authentication the mediator
                            // event is skipped and only the login handler is told.
                            if (loginIndex == loopCtrl)
                            {
                                if (!reAuthenticateFlag)
                                {
                                    this.mediator.OnJazzHubLoginError(this);
                                }
                                goodLogin = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                        catch (AuthenticationFailedException)
                        {
                            // Clearing the flag makes the next attempt ask the login handler to
                            // challenge the user for new credentials.
                            this.userCredentialsProvided = false;
                            if (loginIndex == loopCtrl)
                            {
                                // After the last failed attempt, the password is dropped unless
                                // the user chose to save it.
                                if (!ConnectionInfo.SavePassword)
                                {
                                    this.ResetPasswordInfo();
                                }

                                if (!reAuthenticateFlag)
                                {
                                    this.mediator.OnJazzHubLoginError(this);
                                }
                                goodLogin = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                        catch (RepositoryConnectionException)
                        {
                            // A connection failure leaves the credentials as they are; only the
                            // final attempt reports it.
                            if (loginIndex == loopCtrl)
                            {
                                if (!reAuthenticateFlag)
                                {
                                    this.mediator.OnJazzHubLoginError(this);
                                }
                                goodLogin = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                        catch (InvalidCredentialException)
                        {
                            // Thrown by internalLogin when the handler's validation fails, and
                            // handled the same way as a server authentication failure.
                            this.userCredentialsProvided = false;
                            if (loginIndex == loopCtrl)
                            {
                                if (!ConnectionInfo.SavePassword)
                                {
                                    this.ResetPasswordInfo();
                                }

                                if (!reAuthenticateFlag)
                                {
                                    this.mediator.OnJazzHubLoginError(this);
                                }
                                goodLogin = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }

        }

        /**
         * login flow
         */
        private bool internalLogin(ILoginHandler loginHandler, IProgressMonitor monitor)
        {
            // Twelve units: one at the start, five for the proxy login, and one in the finally
            // block.
            monitor = ProgressMonitorUtil.BeginWork
            (
                monitor, RepositoryClientResources.LOGIN, 12
            );
            try
            {
                monitor.Worked(1);

                bool userChallenged = false;
                bool loginssos = false;

                // ChallengeUser is called only when credentials are missing, and its true result
                // is taken to mean the user supplied them.
                if (userCredentialsProvided == false && loginHandler.ChallengeUser(this))
                {
                    userChallenged = true;
                }

                if (userCredentialsProvided || userChallenged)
                {
                    Exception exp = null;
                    loginssos = loginHandler.ValidateUserAuthenticationInfo(this, out exp);
                    if (loginssos == false)
                    {
                        // ErrorMessage is set only from the handler's exception. Without one, the
                        // thrown message names the repository URI instead.
                        ErrorState = TeamRepositoryErrorState.AUTHENTICATION_ERROR;
                        if (exp != null)
                        {
                            ErrorMessage = exp.Message;

                            throw new InvalidCredentialException(exp.Message);
                        }
                        else
                        {
                            throw new InvalidCredentialException(string.Format(RepositoryClientResources.INVALID_CREDENTIALS, this.ConnectionInfo.RepositoryURI));
                        }
                    }
                }

                if (userCredentialsProvided || userChallenged)
                {
                    // Returns true once the proxy login returns; any failure arrives as an
                    // exception for _Login to catch.
                    repositoryService.Login(this, new SubProgressMonitor(monitor, 5));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        private void SetUserCredentialsProvidedInfo()
        {
            if (ConnectionInfo.LoginDisplayName != null && ConnectionInfo.Password != null)
            {
                this.userCredentialsProvided = true;
            }
        }

        public void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler)
        {
            this.proxyAuthHandler = proxyAuthHandler;
        }

        /// <summary>
        /// Marks the connection logged out and raises the canceled event. No lock is taken, so it
        /// does not wait for a running Login.
        /// </summary>
        public void CancelLogin()
        {
            this.State = TeamRepositoryState.LOGGED_OUT;
            this.mediator.OnJazzHubLoginCanceled(this);
        }

        public bool CanReauthenticate()
        {
            return false;
        }

        public void ReAuthenticate()
        {
            
        }

        public void Logout()
        {
            State = TeamRepositoryState.LOGGED_OUT;
            // The password is kept when either SavePassword or AutoLogin is set, so a later login
            // can reuse it.
            if (ConnectionInfo.SavePassword == false && ConnectionInfo.AutoLogin == false)
            {
                ResetPasswordInfo();
            }
            JazzHubEventsMediator.DefaultInstance.OnJazzHubConnectioLoggedOut(this);
        }

        public void InvalidateRepository()
        {
        }

        public bool IsARenamedRepository()
        {
            return false;
        }

        private string PrettyPrintState()
        {
            // LOGGED_IN_PHASE1 has no case of its own and prints as "Unknown State".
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

                default:
                    return "Unknown State";
            }
        }

        private string PrettyPrintErrorState()
        {
            // Any ErrorState value not listed falls through to the default text.
            switch (ErrorState)
            {
                case TeamRepositoryErrorState.AUTHENTICATION_ERROR:
                    return "Authentication Error";

                case TeamRepositoryErrorState.AUTHENTICATION_REQUIRED:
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

                case TeamRepositoryErrorState.PROXY_AUTHENTICATION_REQUIRED:
                    return "Proxy Authentication Required Error";

                default:
                    return "Unknown State";
            }
        }
    }
}
