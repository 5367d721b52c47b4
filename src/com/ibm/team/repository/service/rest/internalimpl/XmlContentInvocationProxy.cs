using System;
using System.Runtime.Remoting.Messaging;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.service;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for getContent(uri) services that read XML documents (such as rootservices) of the
    /// repository or of the servers it names. The argument is the address of the document, or
    /// one relative to the repository; the document comes back as bytes. Redirects are not
    /// followed: a redirected request gives null.
    /// </summary>
    public class XmlContentInvocationProxy : RepositoryRestInvocationProxy
    {
        public static T CreateXmlContentProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            XmlContentInvocationProxy restProxy = new XmlContentInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal XmlContentInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override bool ReturnsNullOnRedirect
        {
            get { return true; }
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            body = String.Empty;
            uri = ResolveUri(mc.GetArg(0) as String);
        }

        /// <summary>
        /// An absolute address stays as it is; any other is taken relative to the repository.
        /// </summary>
        protected String ResolveUri(String uriOrSuffix)
        {
            Uri absolute;
            if (Uri.TryCreate(uriOrSuffix, UriKind.Absolute, out absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
            {
                return uriOrSuffix;
            }
            return GetBaseURI() + (uriOrSuffix ?? String.Empty).TrimStart('/');
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            rs.Request.Accept = "application/rdf+xml, application/xml, text/xml";
            rs.Request.AllowAutoRedirect = false;
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            return response;
        }
    }
}
