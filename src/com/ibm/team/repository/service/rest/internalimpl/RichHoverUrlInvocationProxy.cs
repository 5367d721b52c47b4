/*
 * Fetches the compact (hover) representation at the address the call passes and returns it as
 * UTF-8 text. Every request asks only for CompactRenderingMediaType, which the OSLC content proxy
 * also sends for its fallback read.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Text;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.service;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for IRichHoverUrlService: getHoverData(linkUrl) reads the compact (hover)
    /// representation of the linked resource and gives it back as text.
    /// </summary>
    public class RichHoverUrlInvocationProxy : RepositoryRestInvocationProxy
    {
        /// <summary>
        /// ResourceContentOSLCInvocationProxy sends this same value in its compact fallback, so
        /// changing it changes both proxies.
        /// </summary>
        internal const String CompactRenderingMediaType = "application/x-oslc-compact+xml";

        public static new T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            RichHoverUrlInvocationProxy restProxy = new RichHoverUrlInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal RichHoverUrlInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            body = String.Empty;
            // The argument is the whole link address, used without the repository base.
            uri = mc.GetArg(0) as String;
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            // Set after the base configuration, so it replaces any Accept value the base set.
            rs.Request.Accept = CompactRenderingMediaType;
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            // The bytes are decoded as UTF-8, whatever charset the reply names.
            return Encoding.UTF8.GetString(response);
        }
    }
}
