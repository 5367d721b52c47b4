/*
 * Reads an OSLC resource at the full address the call passes and returns its raw bytes. The first
 * request asks for RDF or XML and does not follow redirects. When it ends with no result, no error
 * and no cancel, EndCall sends a second request whose Data marks it as the compact read, and
 * ConfigureRequest checks that Data to choose the compact media type. The second result or error
 * replaces the first before the base finishes the call.
 */
using System;
using System.Runtime.Remoting.Messaging;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.service;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for IRepositoryOSLCContentService: getContent(fullURL) reads the resource at the
    /// address. When the server redirects that request, the resource is read again in its
    /// compact (hover) representation, which OSLC providers serve.
    /// </summary>
    public class ResourceContentOSLCInvocationProxy : RepositoryRestInvocationProxy
    {
        public static T CreateResourceContentOSLCProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            ResourceContentOSLCInvocationProxy restProxy = new ResourceContentOSLCInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal ResourceContentOSLCInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        /// <summary>
        /// EndCall treats a finished request with a null result and no error as this redirect case.
        /// </summary>
        protected override bool ReturnsNullOnRedirect
        {
            get { return true; }
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            body = String.Empty;
            // The argument is the whole address and is not joined to the repository base; a
            // non-string argument gives a null address.
            uri = mc.GetArg(0) as String;
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            // Data is null only on the first request. The compact request sets it before
            // PerformRequest, so this test tells the two requests apart.
            if (rs.Data == null)
            {
                rs.Request.Accept = "application/rdf+xml, application/xml, text/xml";
                rs.Request.AllowAutoRedirect = false;
            }
            else
            {
                rs.Request.Accept = RichHoverUrlInvocationProxy.CompactRenderingMediaType;
            }
        }

        protected override void EndCall(RequestState rs)
        {
            if (rs.ThrownException == null && rs.ReturnObject == null && !rs.RequestCanceled)
            {
                // Redirected: read the compact representation instead.
                RequestState hover = new RequestState(rs.MethodCallMessage, null);
                try
                {
                    hover.Data = RichHoverUrlInvocationProxy.CompactRenderingMediaType;
                    PerformRequest(hover);
                    // Copied back so base.EndCall ends the caller's call with the compact result
                    // or error; if that read also has no result, the call returns null.
                    rs.ThrownException = hover.ThrownException;
                    rs.ReturnObject = hover.ReturnObject;
                }
                finally
                {
                    // Runs even when PerformRequest throws, so the second request's state is
                    // always released.
                    hover.Clear();
                }
            }
            base.EndCall(rs);
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            return response;
        }
    }
}
