using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.web;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.service.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.exception;
using com.ibm.team.foundation.service.jsonserializer;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public partial class FeedRestInvocationProxy : WebRestInvocationProxy
    {
        #region private member variables

        /// <summary>
        /// Stays null and false in this part of the class; isRepositoryKnown gates every
        /// repository-specific branch below.
        /// </summary>
        private readonly ITeamRepository repository = null;
        private readonly bool isRepositoryKnown = false;

        private RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer;


        #endregion

        /// <summary>
        /// Create the transparent proxy on the RepositoryRestInvocationProxy.
        /// </summary>
        /// <typeparam name="T">Service Interface for which to create a RestProxy</typeparam>
        /// <param name="webConnectionInfo">The web connection information</param>
        /// <param name="acquireCookieContainer">Optional method used to acquire cookies for the given connection info, in the event the service requests cookies </param>
        /// <returns>Returns a remoting transparent proxy to make a REST service call.</returns>
        public static T CreateServerRestProxy<T>(WebConnectionInfo webConnectionInfo, AcquireCookieContainer acquireCookieContainer)
		{
            FeedRestInvocationProxy restProxy = new FeedRestInvocationProxy(typeof(T), webConnectionInfo, acquireCookieContainer);
            object TransparentProxy = restProxy.GetTransparentProxy();

			return (T)TransparentProxy;
		}

        /// <summary>
        /// Create the transparent proxy on the RepositoryRestInvocationProxy.
        /// </summary>
        /// <typeparam name="T">Service Interface for which to create a RestProxy</typeparam>
        /// <param name="repository">The user's repository</param>
        /// <param name="acquireCookieContainer">Optional method used to acquire cookies for the given connection info, in the event the service requests cookies </param>
        /// <returns>Returns a remoting transparent proxy to make a REST service call.</returns>
        public static T CreateServerRestProxy<T>(ITeamRepository repository, RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
        {            
            // Builds connection info from the repository. Basic credentials are set only for
            // AuthType NONE without OIDC, so other schemes send no preemptive Authorization
            // header.
            WebConnectionInfo connectionInfo = new WebConnectionInfo
            {
                ServerUrl = repository.ConnectionInfo.ConnectURI
            };

            //set user/pass
            if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.NONE
                && !repository.ConnectionInfo.IsOidcAuthentication)
            {
                connectionInfo.NetworkCredentials = new NetworkCredential(repository.ConnectionInfo.LoginDisplayName, repository.ConnectionInfo.Password);
            }

            // If login name is available, set the x-com-ibm-team-userId header as well
            if (!String.IsNullOrEmpty(repository.ConnectionInfo.LoginDisplayName))
            {
                connectionInfo.UserId = repository.ConnectionInfo.LoginDisplayName;
            }            

            FeedRestInvocationProxy restProxy = new FeedRestInvocationProxy(typeof(T), repository, connectionInfo, acquireCookieContainer);
            object TransparentProxy = restProxy.GetTransparentProxy();

            return (T)TransparentProxy;
        }

        internal FeedRestInvocationProxy(System.Type myType, WebConnectionInfo webConnectionInfo, AcquireCookieContainer acquireCookieContainer)
			: base(myType, webConnectionInfo, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            uri = GetUriFromParm(mc);
            body = string.Empty;
        }

        /// <summary>
        /// Reads the feed URI from the first public field of the first argument, which must be an
        /// IParameterWrapper. Any mismatch or a null field yields an empty URI.
        /// </summary>
        protected string GetUriFromParm(IMethodMessage mc)
        {
            ParameterInfo[] methodParms = mc.MethodBase.GetParameters();

            if (methodParms.Length == 0)
            {
                return String.Empty;
            }

            System.Type parmType = methodParms[0].ParameterType;

            //funnel into request exception
            if (!(typeof(IParameterWrapper).IsAssignableFrom(parmType)))
            {
                return String.Empty;
            }

            object arg = mc.Args[0];

            //the wrapper should only have one public field which we will use as the uri
            FieldInfo[] parmFields = parmType.GetFields();
            if (parmFields.Length < 1)
            {
                return String.Empty;
            }

            FieldInfo fieldInfo = parmFields[0];
            object field = fieldInfo.GetValue(arg);
            if (field != null)
            {
                String fieldString = field.ToString();

                return fieldString;
            }

            return String.Empty;
        }

        /// <summary>
        /// Overridden from the base class, provides REST specific implementations
        /// </summary>
        /// <param name="request"></param>
        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);

            HttpWebRequest request = rs.Request;
            // When the repository is unknown, a retry is sent as an empty POST (ContentLength 0)
            // and the first attempt as a GET.
            if (!isRepositoryKnown)
            {
                if (rs.IsRetry)
                {
                    request.Method = "post".ToUpper();
                    request.ContentLength = 0;
                }
                else
                {
                    request.Method = "get".ToUpper();
                }
            }

            // A proxy is applied only when the repository is known and has proxy support enabled.
            if (isRepositoryKnown && this.repository != null && repository.ConnectionInfo.IsProxyEnabled)
            {
                request.Proxy = this.repository.ConnectionInfo.OptionalProxy; // Get the proxy we need from the connection info..
            }
        }

        /// <summary>
        /// Feeds are returned as raw bytes; parsing is left to the caller.
        /// </summary>
        protected override object ProcessResponse(IMethodMessage mc, Byte[] response)
        {
            return response;
        }

        /// <summary>
        /// Checks the responses being returned from the server for 
        /// 
        /// (1) header data which indicates some error has occurred which needs
        /// to be reported to the user or internally handled.
        /// 
        /// (2) HttpWebResponse codes which are handled by built in .NET exceptions
        ///     and are reported to the user.
        /// 
        /// Additionally, any interesting data is saved off into the RequestState 
        /// object.
        /// </summary>
        /// <param name="requestState"></param>
        /// 
        protected override void CheckResponseForAuthentication(RequestState rs)
        {
            if (rs.Response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // A 401 maps to a repository exception when the repository is known, and to a web
                // failure for the server URL otherwise.
                rs.ThrownException = isRepositoryKnown ?
                    new AuthenticationRequiredException(repository) :
                    (Exception)new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
            }
            else if (rs.Response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
            {
                // A 407 becomes a repository-level exception only when the repository is known and
                // its proxy is enabled; all other cases report a web authentication failure.
                if (repository != null && repository.ConnectionInfo.IsProxyEnabled)
                {
                    rs.ThrownException = isRepositoryKnown ?
                        new ProxyAuthenticationRequiredException(repository) :
                        (Exception)new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
                }
                else
                {
                    rs.ThrownException = new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
                }
            }
            else
            {
                // With any other status, the server's auth header still decides. Only "authfailed"
                // and "authrequired" set an exception, and other values leave the request as it
                // is.
                String authMessage = rs.Response.Headers["X-com-ibm-team-repository-web-auth-msg"];
                if (authMessage != null)
                {
                    if (authMessage.Equals("authfailed"))
                    {
                        rs.ThrownException = isRepositoryKnown ?
                            new AuthenticationFailedException(repository) :
                            (Exception)new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
                    }

                    if (authMessage.Equals("authrequired"))
                    {
                        rs.ThrownException = isRepositoryKnown ?
                            new AuthenticationRequiredException(repository) :
                            (Exception)new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
                    }
                }
            }
        }


        /// <summary>
        /// Checks the responses being returned from the server for 
        /// 
        /// (1) header data which indicates some error has occurred which needs
        /// to be reported to the user or internally handled.
        /// 
        /// (2) HttpWebResponse codes which are handled by built in .NET exceptions
        ///     and are reported to the user.
        /// 
        /// Additionally, any interesting data is saved off into the RequestState 
        /// object.
        /// </summary>
        /// <param name="requestState"></param>
        /// 
        protected override void EndCall(RequestState requestState)
        {
            IProgressMonitor monitor = requestState.ProgressMonitor;
            Exception ex = requestState.ThrownException;

            bool isUnAuthorizedRequest = false;
            // A TeamRepositoryException with status 401 is treated as unauthorized even when it is
            // not an AuthenticationRequiredException.
            if (ex is TeamRepositoryException)
            {
                TeamRepositoryException teamRepositoryException = ex as TeamRepositoryException;
                if (teamRepositoryException.StatusCode == HttpUnAuthorized)
                {
                    isUnAuthorizedRequest = true;
                }
            }

            if (isRepositoryKnown)
            {
                if (ex is RestTransportException && isRepositoryKnown)
                {
                    TransportErrorEventMediator.DefaultInstance.RaiseIOError(repository);
                }
                else if ((ex is AuthenticationRequiredException || isUnAuthorizedRequest) && repository.State == TeamRepositoryState.LOGGED_IN)
                    // Now that we don't have power services, we don't store cookies, so NTLM 401 was returned. Need to 
                    // raise event to prompt for credentials and then retry call.
                {
                    // Raises the credentials prompt first so the single retry below can use
                    // updated credentials.
                    TransportErrorEventMediator.DefaultInstance.RaiseAuthRequiredError(repository);

                    // Retries at most once; the new state is marked IsRetry so it cannot recurse.
                    // Its outcome replaces the original result.
                    if (!requestState.IsRetry && !requestState.RequestCanceled)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: Authentication required, retrying...", requestState.RequestId));

                        IProgressMonitor monitorAuth = null;
                        if (monitor != null)
                        {
                            monitor.Subtask = RepositoryServiceResources.RetryingCall;
                            monitorAuth = new SubProgressMonitor(monitor, 1);
                        }

                        RequestState rsNew = new RequestState(requestState.MethodCallMessage, monitorAuth);

                        try
                        {
                            rsNew.IsRetry = true;
                            this.PerformRequest(rsNew);

                            requestState.ThrownException = rsNew.ThrownException;
                            requestState.ReturnObject = rsNew.ReturnObject;
                            if (rsNew.ThrownException != null)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, String.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: {1}", rsNew.RequestId, rsNew.ThrownException));
                            }
                        }
                        finally
                        {
                            // The retry state is always cleared, even if PerformRequest throws.
                            rsNew.Clear();
                        }
                    }
                }
            }
            else
            {
                if (isUnAuthorizedRequest)
                {
                    // Retries at most once with the same state marked IsRetry, keeping the
                    // retry's outcome. Without a retry the exception is reported as a web
                    // authentication failure.
                    if (ShouldRetry(requestState))
                    {
                        requestState.IsRetry = true;
                        requestState.ThrownException = null;
                        PerformRequest(requestState);                        
                    }
                    else
                    {
                        requestState.ThrownException = new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
                    }
                }
                else if (ex is WebAuthenticationFailedException)
                {
                    requestState.ThrownException = ex;
                }
            }

            if (monitor != null)
            {
                // The monitor is completed on every path, including failures and retries.
                monitor.Done();
            }
        }

        private bool ShouldRetry(RequestState rs)
        {
            HttpWebRequest request = rs.Request;

            // Don't care about auth password attempts if the credentials get cleared (this happens when the user cancel the auto
            // login sequence). If we have an invalid password, we will get a 401 or 403 (WebAuthenticationFailedException) which 
            // just gets passed pack by default in EndCall. If the credentials were cleared, we will do a GET without an Authorization
            // header and get a 401. At this point we would return a WebPreconditionsFailedException since this is irecoverable. If we 
            // don't catch WebPreconditionsFailedException earlier, we are doing a pointless retry. 
            if (webConnectionInfo.HasCredentials() && String.Equals(request.Method, "get", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }
    }
}
