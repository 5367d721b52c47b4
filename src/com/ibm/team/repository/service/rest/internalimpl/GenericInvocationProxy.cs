/*
 * Serves IGenericWebService calls through the XML content proxy and adds request settings that
 * callers store beforehand. Invoke answers setCookie, setAcceptHeader and setOslcVersion locally
 * and keeps their values in fields, which ConfigureRequest reads for each later request, so a
 * setter must run before the request it should affect. For putContent the second argument is sent
 * as the PUT body, typed by the stored Accept value. A 401 carrying an OAuth sign-in address
 * becomes an OSLCTeamRepositoryException, and EndCall then finishes the call without the base
 * handling.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Text;

using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.service;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for IGenericWebService: getContent reads a document as XmlContentInvocationProxy
    /// does, putContent writes text to an address with PUT. setCookie, setAcceptHeader and
    /// setOslcVersion are answered here and apply to every later request of this proxy.
    /// </summary>
    public class GenericInvocationProxy : XmlContentInvocationProxy
    {
        /// <summary>
        /// Volatile because a setter and a later request may run on different threads; null or
        /// empty means the setting is not sent.
        /// </summary>
        private volatile String cookie;
        private volatile String acceptHeader;
        private volatile String oslcVersion;

        public static new T CreateXmlContentProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            GenericInvocationProxy restProxy = new GenericInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal GenericInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            switch (call.MethodName)
            {
                case "setCookie":
                    cookie = call.GetArg(0) as String;
                    break;
                case "setAcceptHeader":
                    acceptHeader = call.GetArg(0) as String;
                    break;
                case "setOslcVersion":
                    oslcVersion = call.GetArg(0) as String;
                    break;
                default:
                    return base.Invoke(msg);
            }
            // Setter calls complete here with a null return value and no out arguments, without
            // any request to the server.
            return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            uri = ResolveUri(mc.GetArg(0) as String);
            // Both methods take the address as their first argument; only putContent has a body,
            // and a null text is sent as an empty body.
            body = mc.MethodName == "putContent" ? (mc.GetArg(1) as String ?? String.Empty) : String.Empty;
        }

        /// <summary>
        /// A server behind the repository's proxy that wants an OAuth sign-in answers 401 with the
        /// address of its sign-in page in X-jazz-web-oauth-url: that gives an
        /// OSLCTeamRepositoryException with the reply, not a new login to the repository.
        /// </summary>
        protected override void CheckResponseForAuthentication(RequestState rs)
        {
            if (!String.IsNullOrEmpty(rs.Response.Headers["X-jazz-web-oauth-url"]))
            {
                TeamRepositoryException tre = new TeamRepositoryException(rs.Response.StatusDescription, rs.Response.ResponseUri.ToString(), (int)rs.Response.StatusCode, null, null, null);
                rs.ThrownException = new OSLCTeamRepositoryException(tre, rs.Response);
                return;
            }
            base.CheckResponseForAuthentication(rs);
        }

        protected override void EndCall(RequestState rs)
        {
            // Skips base.EndCall in the OAuth case, so the exception set in
            // CheckResponseForAuthentication stays as it is; the monitor is marked done here
            // instead.
            if (rs.ThrownException is OSLCTeamRepositoryException)
            {
                if (rs.ProgressMonitor != null)
                {
                    rs.ProgressMonitor.Done();
                }
                return;
            }
            base.EndCall(rs);
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            // The base settings come first so the stored values below can override them.
            base.ConfigureRequest(rs);
            if (!String.IsNullOrEmpty(acceptHeader))
            {
                rs.Request.Accept = acceptHeader;
            }
            if (rs.Request.Method == "PUT")
            {
                // With the Accept value "text/turtle" a PUT is sent as "text/turtle;
                // charset=utf-8"; without one, as "application/xml; charset=utf-8".
                rs.Request.ContentType = (String.IsNullOrEmpty(acceptHeader) ? "application/xml" : acceptHeader) + "; charset=utf-8";
            }
            if (!String.IsNullOrEmpty(oslcVersion))
            {
                // Set replaces any OSLC-Core-Version value already on the request.
                rs.Request.Headers.Set("OSLC-Core-Version", oslcVersion);
            }
            if (!String.IsNullOrEmpty(cookie))
            {
                // The stored string is sent as a raw Cookie header, exactly as it was passed to
                // setCookie.
                rs.Request.Headers.Add("Cookie", cookie);
            }
        }
    }
}
