using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for the REST services of a repository: requests go to
    /// &lt;repository URI&gt;/service/&lt;RestServiceName&gt;/&lt;method&gt; with the cookies of the
    /// repository's login session. When the server asks for a login during a call of a logged-in
    /// repository, the repository logs in again and the call is repeated once.
    /// </summary>
    public class RepositoryRestInvocationProxy : WebRequestInvocationProxy
    {
        /// <summary>
        /// Hands out the cookies of the login session of a repository.
        /// </summary>
        public delegate CookieContainer AcquireCookieContainer(ITeamRepository repository);

        protected const Int32 HttpUnAuthorized = 401;

        protected readonly ITeamRepository repository;
        protected readonly AcquireCookieContainer acquireCookieContainer;

        /// <summary>
        /// Set while this thread logs a repository in again, so that calls made by the login
        /// itself do not start another one.
        /// </summary>
        [ThreadStatic]
        private static bool reauthenticating;

        /// <summary>
        /// Create the transparent proxy on the RepositoryRestInvocationProxy.
        /// </summary>
        /// <typeparam name="T">Service Interface for which to create a RestProxy</typeparam>
        /// <param name="repository">The repository the service belongs to</param>
        /// <param name="acquireCookieContainer">Optional method used to acquire the cookies of the repository's session</param>
        /// <returns>Returns a remoting transparent proxy to make a REST service call.</returns>
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            RepositoryRestInvocationProxy restProxy = new RepositoryRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        /// <summary>
        /// Create a proxy to represent a rest service.
        /// </summary>
        /// <param name="myType">The type of the interface.</param>
        /// <param name="repository">The repository the service belongs to</param>
        /// <param name="acquireCookieContainer">Optional method used to acquire the cookies of the repository's session</param>
        protected RepositoryRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType)
        {
            this.repository = repository;
            this.acquireCookieContainer = acquireCookieContainer;
        }

        protected override String GetBaseURI()
        {
            String baseUri = repository.ConnectionInfo.ConnectURI;
            return baseUri.EndsWith("/") ? baseUri : baseUri + '/';
        }

        protected override void InitializeCall(RequestState rs)
        {
            if (rs.ProgressMonitor != null)
            {
                // 100 units for the request, the rest for a repeat after logging in again.
                rs.ProgressMonitor.BeginWork(String.Empty, 110);
            }
        }

        /// <summary>
        /// Adds the session cookies, the client headers, the proxy and the credentials the
        /// repository's kind of authentication sends with every request.
        /// </summary>
        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);

            HttpWebRequest request = rs.Request;
            ConnectionInformation connectionInfo = repository.ConnectionInfo;

            request.Headers[HttpRequestHeader.AcceptLanguage] = CultureInfo.CurrentUICulture.Name;
            request.Headers[HttpRequestHeader.AcceptCharset] = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";
            request.Headers["X-Requested-With"] = "XMLHttpRequest";
            SetClientVersionHeaderValue(request);
            request.UserAgent = "RTC_VS_Client spnego-enabled";

            CookieContainer cookies = acquireCookieContainer != null ? acquireCookieContainer(repository) : null;
            request.CookieContainer = cookies ?? new CookieContainer();

            if (connectionInfo.IsProxyEnabled)
            {
                request.Proxy = connectionInfo.OptionalProxy;
            }

            switch (connectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.NONE:
                    if (!connectionInfo.IsOidcAuthentication && connectionInfo.LoginDisplayName != null)
                    {
                        byte[] data = new UTF8Encoding().GetBytes(connectionInfo.LoginDisplayName + ":" + connectionInfo.Password);
                        request.Headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(data));
                        request.Headers.Set("X-com-ibm-team-userid", connectionInfo.LoginDisplayName);
                    }
                    break;
                case ConnectionInformation.AuthenticationType.ECLIPSE_SSPI:
                case ConnectionInformation.AuthenticationType.ECLIPSE_NTLM:
                    request.Credentials = CredentialCache.DefaultCredentials;
                    break;
                case ConnectionInformation.AuthenticationType.CERTIFICATE:
                    try
                    {
                        X509Certificate2 cert = CertificateUtil.GetCertificate(connectionInfo.CertificateLocation, connectionInfo.CertificatePassword);
                        if (cert != null)
                        {
                            request.ClientCertificates.Add(cert);
                        }
                    }
                    catch (CertificateNotFoundException e)
                    {
                        throw new AuthenticationFailedException(e.Message, repository);
                    }
                    break;
                case ConnectionInformation.AuthenticationType.SMARTCARD:
                    try
                    {
                        SmartCardInfo info = connectionInfo.ConnectionSmartCardInfo;
                        CertificateWrapper cert = CertificateUtil.GetCertificateFromPersonalStore(info.Alias, info.PublicKey);
                        if (cert != null)
                        {
                            request.ClientCertificates.Add(cert.Certificate);
                        }
                    }
                    catch (CertificateNotFoundException e)
                    {
                        throw new AuthenticationFailedException(e.Message, repository);
                    }
                    break;
            }
        }

        /// <summary>
        /// 401 or the "authrequired" header: a login is needed; "authfailed": the credentials
        /// were refused; 407: the proxy wants credentials.
        /// </summary>
        protected override void CheckResponseForAuthentication(RequestState rs)
        {
            HttpWebResponse response = rs.Response;
            if (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
            {
                rs.ThrownException = new ProxyAuthenticationRequiredException(repository);
                return;
            }

            String authMessage = response.Headers["X-com-ibm-team-repository-web-auth-msg"];
            if ("authfailed".Equals(authMessage))
            {
                rs.ThrownException = new AuthenticationFailedException(repository);
            }
            else if ("authrequired".Equals(authMessage) || response.StatusCode == HttpStatusCode.Unauthorized)
            {
                rs.ThrownException = new AuthenticationRequiredException(repository);
            }
        }

        /// <summary>
        /// Tells the transport error listeners about a failed call. When the server wanted a login
        /// while the repository was logged in, the repository logs in again and the call is
        /// repeated once; the repeat's outcome replaces the first one.
        /// </summary>
        protected override void EndCall(RequestState rs)
        {
            IProgressMonitor monitor = rs.ProgressMonitor;
            Exception ex = rs.ThrownException;

            bool isUnAuthorizedRequest = ex is AuthenticationRequiredException
                || (ex is TeamRepositoryException && ((TeamRepositoryException)ex).StatusCode == HttpUnAuthorized);

            try
            {
                if (ex is RestTransportException)
                {
                    TransportErrorEventMediator.DefaultInstance.RaiseIOError(repository, ex);
                }
                else if (ex is ProxyAuthenticationRequiredException)
                {
                    TransportErrorEventMediator.DefaultInstance.RaiseProxyAuthRequiredError(repository, ex);
                }
                else if (isUnAuthorizedRequest && repository.State == TeamRepositoryState.LOGGED_IN && !reauthenticating)
                {
                    TransportErrorEventMediator.DefaultInstance.RaiseAuthRequiredError(repository, ex);

                    if (!rs.IsRetry && !rs.RequestCanceled)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: Authentication required, retrying...", rs.RequestId));

                        IProgressMonitor retryMonitor = null;
                        if (monitor != null)
                        {
                            monitor.Subtask = RepositoryServiceResources.RetryingCall;
                            retryMonitor = new SubProgressMonitor(monitor, 1);
                        }

                        RequestState retryState = new RequestState(rs.MethodCallMessage, retryMonitor);
                        try
                        {
                            retryState.IsRetry = true;
                            if (repository.CanReauthenticate())
                            {
                                reauthenticating = true;
                                try
                                {
                                    repository.ReAuthenticate();
                                }
                                finally
                                {
                                    reauthenticating = false;
                                }
                            }
                            PerformRequest(retryState);

                            rs.ThrownException = retryState.ThrownException;
                            rs.ReturnObject = retryState.ReturnObject;
                            if (retryState.ThrownException != null)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, String.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: {1}", retryState.RequestId, retryState.ThrownException));
                            }
                        }
                        finally
                        {
                            retryState.Clear();
                        }
                    }
                }
            }
            finally
            {
                if (monitor != null)
                {
                    monitor.Done();
                }
            }
        }
    }
}
