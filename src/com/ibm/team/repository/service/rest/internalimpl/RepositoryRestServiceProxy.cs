/*
 * Manages the HTTP sessions used to reach team repositories and drives login against them, through
 * one process-wide instance. Login reuses the stored session when the repository has no error
 * state, and otherwise builds a new one with InitializeJazzSession. It then posts form credentials
 * if needed, and for regular endpoints it reads the repository id and server information to detect
 * a renamed server. Virtual and regular endpoints keep their sessions in separate dictionaries,
 * and every method picks one by repository.VirtualEndpoint. Service interface managers get
 * ProvideCookieContainer as a callback, so their REST calls use the cookies of whichever session
 * Login last stored.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.repository.service.transport.http;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.common.service;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.resources;
using System.Net;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Implements both the remote-service and REST-transport interfaces on one object. Callers
    /// share its session state through DefaultInstance.
    /// </summary>
    public class RepositoryRestServiceProxy : IRepositoryRemoteService, SRepositoryRemoteService, IRestTransportService, SRestTransportService
    {
        /// <summary>
        /// Sessions for non-virtual endpoints, keyed by repository. Login adds entries, Logout
        /// removes them, and each public access locks the dictionary itself.
        /// </summary>
        private Dictionary<ITeamRepository, RepositoryHttpSession> repositorySessions;
        /// <summary>
        /// Same as repositorySessions but for repositories whose VirtualEndpoint is true. Those
        /// sessions skip the repository-id and server-info checks in Login.
        /// </summary>
        private Dictionary<ITeamRepository, RepositoryHttpSession> virtualSessions;
        /// <summary>
        /// One lazily created manager per repository. Logout does not remove it, so it outlives the
        /// session it draws cookies from.
        /// </summary>
        private Dictionary<ITeamRepository, ServiceInterfaceManager> serviceInterfaceManagers;

        private static RepositoryRestServiceProxy instance;

        /// <summary>
        /// Relative request paths and form field names sent through RepositoryHttpSession during
        /// login.
        /// </summary>
        private static class RequestData
        {
            internal static string INITIALIZE = "secure/service/com.ibm.team.repository.service.internal.webuiInitializer.IWebUIInitializerRestService/initializationData?";
            /// <summary>
            /// Form-login target; Login posts USER_NAME_PARAM and PASSWORD_PARAM to it.
            /// </summary>
            internal static string AUTHENTICATE = "j_security_check?";
            internal static string USER_NAME_PARAM = "j_username";
            internal static string PASSWORD_PARAM = "j_password";
            /// <summary>
            /// Plain-text GET whose payload Login compares with repository.RepositoryId.
            /// </summary>
            internal static string GETUUID = "repo/repositoryId";
        }

        /// <summary>
        /// Private, so DefaultInstance is the only way to reach the dictionaries.
        /// </summary>
        private RepositoryRestServiceProxy()
        {
            repositorySessions = new Dictionary<ITeamRepository, RepositoryHttpSession>();
            virtualSessions = new Dictionary<ITeamRepository, RepositoryHttpSession>();
            serviceInterfaceManagers = new Dictionary<ITeamRepository, ServiceInterfaceManager>();
        }

        /// <summary>
        /// Creates the single instance once, when the type is first used.
        /// </summary>
        static RepositoryRestServiceProxy()
        {
            instance = new RepositoryRestServiceProxy();
        }

        public static RepositoryRestServiceProxy DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Returns the stored session for the repository. On a miss it clears ErrorState and
        /// ErrorMessage, sets State to AUTHENTICATION_REQUIRED and throws, so a missing session
        /// reads as "log in again" rather than as a failure.
        /// </summary>
        public RepositoryHttpSession GetCurrentSessionForRepository(ITeamRepository repository)
        {
            RepositoryHttpSession session;
            bool lookupSucceeded = false;

            if (repository.VirtualEndpoint)
            {
                lock (virtualSessions)
                {
                   lookupSucceeded = virtualSessions.TryGetValue(repository, out session);
                }
            }
            else
            {
                lock (repositorySessions)
                {
                    lookupSucceeded = repositorySessions.TryGetValue(repository, out session);
                }
            }

            if (lookupSucceeded) return session;

            repository.ErrorState = TeamRepositoryErrorState.NONE;
            repository.ErrorMessage = string.Empty;
            repository.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
            throw new AuthenticationRequiredException(repository);
        }

        /// <summary>
        /// The lock makes concurrent first calls for one repository end up with a single manager. A
        /// manager can be created before login because cookies are only fetched when a call is
        /// made.
        /// </summary>
        public ServiceInterfaceManager GetServiceInterfaceManagerForRepository(ITeamRepository repository)
        {
            lock (serviceInterfaceManagers)
            {
                if (serviceInterfaceManagers.ContainsKey(repository)) return serviceInterfaceManagers[repository];

                // The delegate defers the session lookup to call time. Requests made through this
                // manager succeed only while Login's stored session exists and the repository is
                // connecting or connected.
                ServiceInterfaceManager manager = new ServiceInterfaceManager(repository, new RepositoryRestInvocationProxy.AcquireCookieContainer(ProvideCookieContainer));
                serviceInterfaceManagers[repository] = manager;

                return manager;
            }
        }

        /// <summary>
        /// Callback for ServiceInterfaceManager that returns the current session's cookie
        /// container. It throws AuthenticationRequiredException when the repository is not
        /// connecting or connected, or when no session is stored.
        /// </summary>
        private CookieContainer ProvideCookieContainer(ITeamRepository repository)
        {
            // CONNECTED must already be set when Login calls GetServerInformation, because that
            // call comes back through here.
            if (repository.State != TeamRepositoryState.CONNECTING && repository.State != TeamRepositoryState.CONNECTED)
            {
                throw new AuthenticationRequiredException(repository);
            }

            RepositoryHttpSession session;
            if (repository.VirtualEndpoint)
            {
                virtualSessions.TryGetValue(repository, out session);
            }
            else
            {
                repositorySessions.TryGetValue(repository, out session);
            }

            // TryGetValue leaves session null on a miss, for example after Logout.
            if (session == null)
            {
                throw new AuthenticationRequiredException(repository);
            }

            return session.CC;
        }

        /// <summary>
        /// Establishes or refreshes the session, updating repository State, ErrorState and
        /// ErrorMessage on each outcome. On success, State is CONNECTED and the session is stored.
        /// A changed server state ends in ServerRenamedException after the server info has been
        /// copied.
        /// </summary>
        public void Login(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryServiceResources.LoggingIn, 15);

            try
            {
                RepositoryHttpSession session = null;
                bool existingSessionIsValid = false;
                try
                {
                    // A stored session is tried only when the last attempt left no error. After
                    // any failure, a fresh session is always built.
                    if (repository.ErrorState == TeamRepositoryErrorState.NONE)
                    {
                        session = GetCurrentSessionForRepository(repository);
                        existingSessionIsValid = true;
                    }
                }
                catch (RepositoryConnectionException)
                {
                    // Ignore and try again
                }

                ServerResponse response = null;
                try
                {
                    // Starts true, so a reused session re-posts form credentials. Only a fresh
                    // session lets the initialize response decide.
                    bool securityCheckNeeded = true;
                    if (!existingSessionIsValid)
                    {
                        session = InitializeJazzSession(repository, out securityCheckNeeded, new SubProgressMonitor(monitor, 2));
                    }

                    if (securityCheckNeeded)
                    {
                        // Only these three auth types post to j_security_check. For any other
                        // type, response stays null and the post-login check is skipped.
                        if (repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.FORM)
                         || repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.SECURITY_FORM)
                         || repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.SECURITY_AD))
                        {
                            string request = RequestData.AUTHENTICATE;
                            RequestParameter[] parameters = new RequestParameter[]
                            {
                                    new RequestParameter(RequestData.USER_NAME_PARAM, repository.ConnectionInfo.LoginDisplayName),
                                    new RequestParameter(RequestData.PASSWORD_PARAM, repository.ConnectionInfo.Password)
                            };
                            // ConnectionTimeout is scaled by 1000, so a setting of 30 gives 30000.
                            int timeout = repository.ConnectionInfo.ConnectionTimeout * 1000;
                            // The flag is the inverse of IsOidcAuthentication, which
                            // InitializeJazzSession sets from the challenge result. A reused
                            // session keeps the value from the earlier login.
                            response = session.SendPostRequest(repository, request, parameters, timeout, ResponseFormat.XML, !repository.ConnectionInfo.IsOidcAuthentication, new SubProgressMonitor(monitor, 8));
                        }
                    }
                }
                catch (ProxyAuthenticationRequiredException paue)
                {
                    // Each failure path leaves State at AUTHENTICATION_REQUIRED with a non-NONE
                    // ErrorState. The next Login therefore builds a new session instead of reusing
                    // this one.
                    repository.ErrorState = TeamRepositoryErrorState.PROXY_AUTHENTICATION_FAILED;
                    repository.ErrorMessage = paue.Message;
                    repository.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                    throw paue;
                }
                catch (AuthenticationFailedException afe)
                {
                    repository.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_FAILED;
                    repository.ErrorMessage = afe.Message;
                    repository.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                    throw afe;
                }
                catch (RepositoryConnectionException rce)
                {
                    repository.ErrorState = TeamRepositoryErrorState.CONNECTION_FAILED;
                    repository.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                    repository.ErrorMessage = rce.Message;
                    throw rce;
                }

                // AuthRequired still set after posting credentials means they were rejected.
                // Nothing is stored in that case.
                if (response != null && response.AuthRequired)
                {
                    repository.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_FAILED;
                    repository.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                    throw new AuthenticationRequiredException(repository);
                }

                // We have effectively logged in.
                if (repository.VirtualEndpoint)
                {
                    // Virtual endpoints count as connected as soon as authentication passes. They
                    // skip the id and server-state checks.
                    repository.State = TeamRepositoryState.CONNECTED;
                    repository.ErrorState = TeamRepositoryErrorState.NONE;   // No need to retry connecting
                    repository.ErrorMessage = string.Empty;
                    lock (virtualSessions)
                    {
                        if (virtualSessions.ContainsKey(repository))
                        {
                            virtualSessions[repository] = session;
                        }
                        else
                        {
                            virtualSessions.Add(repository, session);
                        }
                    }
                }
                else
                {
                    // Records a repository-id change whose exception is deferred until the server
                    // info has been refreshed.
                    bool foundRenameConflict = false;

                    repository.State = TeamRepositoryState.CONNECTED;
                    repository.ErrorState = TeamRepositoryErrorState.NONE;   // No need to retry connecting
                    repository.ErrorMessage = string.Empty;

                    try
                    {
                        // Runs after State is CONNECTED and before the session is stored in the
                        // dictionary.
                        response = session.SendGetRequest(RequestData.GETUUID, 0, ResponseFormat.TEXT, !repository.ConnectionInfo.IsOidcAuthentication, monitor);
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "UUID is " + response.Payload);
                        // ErrorState was just set to NONE, so it can read SERVER_STATE_CHANGED
                        // after the assignment only if setting RepositoryId changed it.
                        if (!string.Equals(repository.RepositoryId, response.Payload))
                        {
                            TeamRepositoryErrorState errorState = repository.ErrorState;
                            repository.RepositoryId = response.Payload;
                            if (repository.ErrorState == TeamRepositoryErrorState.SERVER_STATE_CHANGED)
                            {
                                // Wait to throw the server renamed exception after we've updated
                                // the server information.  Otherwise the server information will
                                // still be stale/incorrect when it is accessed.
                                foundRenameConflict = true;
                                // Puts the saved ErrorState back. ThrowServerRenamedException sets
                                // SERVER_STATE_CHANGED again when it actually throws.
                                repository.ErrorState = errorState;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure reading the id leaves the session unstored and the
                        // repository at AUTHENTICATION_REQUIRED with CONNECTION_FAILED.
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error reading UUID " + e);
                        repository.ErrorState = TeamRepositoryErrorState.CONNECTION_FAILED;
                        repository.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                        throw e;
                    }

                    // The session must be stored before GetServerInformation. That call goes
                    // through the service interface manager, whose ProvideCookieContainer would
                    // otherwise find no session.
                    lock (repositorySessions)
                    {
                        if (repositorySessions.ContainsKey(repository))
                        {
                            repositorySessions[repository] = session;
                        }
                        else
                        {
                            repositorySessions.Add(repository, session);
                        }
                    }

                    // Failures here are logged and do not fail the login. GetServerInformation
                    // itself returns an object with unset fields when the status call fails or the
                    // database is unavailable, and those fields are copied below as well.
                    ServerInformation info = null;
                    try
                    {
                        info = GetServerInformation(repository, new SubProgressMonitor(monitor, 2));
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error getting server information " + e);
                    }

                    if (info != null)
                    {
                        repository.ServerInfo.BuildId = info.BuildId;
                        repository.ServerInfo.IsDatabaseAvailable = info.IsDatabaseAvailable;
                        repository.ServerInfo.PublicUri = info.PublicUri;
                        repository.ServerInfo.Version = info.Version;

                        // Detect if server renamed
                        if (string.IsNullOrEmpty(repository.ServerInfo.StateId))
                        {
                            // First login with no recorded state. If the server reports none
                            // either, a local timestamp becomes the StateId, and a later non-empty
                            // server StateId will differ from it.
                            if (string.IsNullOrEmpty(info.StateId))
                            {
                                string dateStr = DateTime.Now.ToString("yyyyMMdd-HHmmss:fff");
                                repository.ServerInfo.StateId = dateStr;
                            }
                            else
                            {
                                // Adopts the server's StateId and rename message. When the server
                                // sends no message, the common detailed message is used.
                                repository.ServerInfo.StateId = info.StateId;
                                if (!string.IsNullOrEmpty(info.ServerRenamedMessage))
                                {
                                    repository.ServerInfo.ServerRenamedMessage = info.ServerRenamedMessage;
                                }
                                else
                                {
                                    repository.ServerInfo.ServerRenamedMessage = RepositoryCommonMessages.ServerRenameDetailedMessage;
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(info.StateId))
                        {
                            // Both sides have a StateId. If the stored one is "A" and the server
                            // now reports "B", the server counts as renamed. An empty server
                            // StateId skips the comparison.
                            string currentStateId = repository.ServerInfo.StateId;
                            if (!string.Equals(currentStateId, info.StateId))
                            {
                                ThrowServerRenamedException(repository, info);
                            }
                        }

                        // A changed repository id is reported even when the StateIds matched, but
                        // only after the fields above are updated.
                        if (foundRenameConflict)
                        {
                            ThrowServerRenamedException(repository, info);
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including each rethrow.
                monitor.Done();
            }
        }

        /// <summary>
        /// Stores the new StateId before throwing. The next login then compares against the new
        /// value, but because ErrorState is no longer NONE, it also starts a new session.
        /// </summary>
        private void ThrowServerRenamedException(ITeamRepository repository, ServerInformation info)
        {
            repository.ErrorState = TeamRepositoryErrorState.SERVER_STATE_CHANGED;
            repository.ErrorMessage = info.ServerRenamedMessage;
            repository.ServerInfo.StateId = info.StateId;
            if (!string.IsNullOrEmpty(info.ServerRenamedMessage))
            {
                repository.ServerInfo.ServerRenamedMessage = info.ServerRenamedMessage;
            }
            else
            {
                repository.ServerInfo.ServerRenamedMessage = RepositoryCommonMessages.ServerRenameDetailedMessage;
            }
            throw new ServerRenamedException(repository.ServerInfo.ServerRenamedMessage, repository);
        }

        /// <summary>
        /// Drops only the stored session. State is left alone, and the service interface manager is
        /// kept, so its later calls fail in ProvideCookieContainer with
        /// AuthenticationRequiredException.
        /// </summary>
        public void Logout(ITeamRepository repository)
        {
            if (repository.VirtualEndpoint)
            {
                lock (virtualSessions)
                {
                    virtualSessions.Remove(repository);
                }
            }
            else
            {
                lock (repositorySessions)
                {
                    repositorySessions.Remove(repository);
                }
            }
        }


        /// <summary>
        /// Builds a new session, sends the initialize request and reports through
        /// securityCheckNeeded whether form credentials must still be posted. The out value is
        /// assigned on every normal return, and both catch paths rethrow.
        /// </summary>
        private RepositoryHttpSession InitializeJazzSession(ITeamRepository repository, out bool securityCheckNeeded, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 20);

            try
            {
                RepositoryHttpSession session = new RepositoryHttpSession(repository);

                ServerResponse response = null;
                try
                {
                    // Check if OIDC challenge redirect is required.
                    bool use_IJazzAuthForm = true;
                    // SECURITY_FORM and SECURITY_AD skip the OIDC challenge and always use the
                    // form flag. Other types set IsOidcAuthentication from the challenge and clear
                    // the form flag when it succeeds.
                    if (repository.ConnectionInfo.AuthType != ConnectionInformation.AuthenticationType.SECURITY_FORM
                    && repository.ConnectionInfo.AuthType != ConnectionInformation.AuthenticationType.SECURITY_AD)
                    {
                        bool oidcChallenge = session.Challenge(repository, new SubProgressMonitor(monitor, 10));
                        use_IJazzAuthForm = !oidcChallenge;
                        repository.ConnectionInfo.IsOidcAuthentication = oidcChallenge;
                    }

                    // Send initial GET request to validate that we can contact the Repository Web App
                    // and that credentials are correct.
                    response = session.SendGetRequest(RequestData.INITIALIZE, 0, ResponseFormat.XML, use_IJazzAuthForm, new SubProgressMonitor(monitor, 10));
                    // Login reads this to decide whether to post j_security_check. Since false
                    // skips the post, Login leaves response null.
                    securityCheckNeeded = response.AuthRequired;
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                catch (AuthenticationFailedException e)
                {
                    // Sets the same repository fields as Login's catch blocks and logs the failure
                    // before rethrowing.
                    repository.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_FAILED;
                    repository.ErrorMessage = e.Message;
                    repository.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                    session = null;
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "RepositoryHttpSession: Repository connection failed " + e.ToString());
                    throw e;
                }
                catch (RepositoryConnectionException e)
                {
                    repository.ErrorState = TeamRepositoryErrorState.CONNECTION_FAILED;
                    repository.ErrorMessage = e.Message;
                    repository.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                    session = null;
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "RepositoryHttpSession: Repository connection failed " + e.ToString());
                    throw e;
                }

                return session;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches server status through the modeled IServerStatusRestService. All exceptions are
        /// swallowed and logged as warnings, so callers always get an object back. It stays empty
        /// when the service is missing, the call fails or the database is unavailable.
        /// </summary>
        public ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor)
        {
            ServerInformation info = new ServerInformation();

            try
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryServiceResources.Fetching_Server_Information, 10);

                    ServiceInterfaceManager manager = GetServiceInterfaceManagerForRepository(repository);
                    // The service is resolved through the repository's manager, so the call uses
                    // the cookie container of the session stored by Login.
                    IServerStatusRestService statusService = manager.GetModeledRestServiceInterface<IServerStatusRestService>();
                    if (statusService != null)
                    {
                        ServerInfoDTO infoDTO = statusService.getServerInfo(new SubProgressMonitor(monitor, 5));
                        // Fields are copied only when the database is available. Otherwise
                        // IsDatabaseAvailable and the rest stay at their initial values.
                        if (infoDTO.DatabaseAvailable)
                        {
                            info.BuildId = infoDTO.BuildId;
                            info.IsDatabaseAvailable = infoDTO.DatabaseAvailable;
                            info.Version = infoDTO.Version;
                            info.PublicUri = infoDTO.PublicURI;
                            // Copies the state only when the DTO carries one.
                            if (infoDTO.ServerState != null)
                            {
                                info.StateId = infoDTO.ServerState.ServerStateId;
                                info.ServerRenamedMessage = infoDTO.ServerState.LastStateChangeMessage;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e);
                }
            }
            finally
            {
                // Runs whether or not the status call succeeded, ending the 10 units of work begun
                // above.
                ProgressMonitorUtil.Done(monitor);
            }
            return info;
        }
    }
}
