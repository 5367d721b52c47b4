using System;
using System.Runtime.Remoting.Messaging;
using System.Text;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.service;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for the compact rendering service of the repository:
    /// postCompactRender(parameters[, cookie, oauth_token, request_token_secret]) posts the
    /// given, already encoded form parameters (e.g. "uri=...") to
    /// &lt;repository&gt;/service/&lt;service&gt;/compactRender (the service named as for modelled
    /// calls) and gives back the JSON text of the
    /// rendering. The cookie, when given, is sent with the request, the tokens as form
    /// parameters.
    /// </summary>
    public class CompactRenderingInvocationProxy : RepositoryRestInvocationProxy
    {
        public static T CreateCompactRenderingInvocationProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            CompactRenderingInvocationProxy restProxy = new CompactRenderingInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal CompactRenderingInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            uri = GetBaseURI() + "service/" + EvaluateServiceName(mc) + "/" + EvaluateMethodName(mc);
            StringBuilder sb = new StringBuilder(mc.GetArg(0) as String ?? String.Empty);
            if (mc.ArgCount > 3)
            {
                AppendParameter(sb, "oauth_token", mc.GetArg(2) as String);
                AppendParameter(sb, "request_token_secret", mc.GetArg(3) as String);
            }
            body = sb.ToString();
        }

        private static void AppendParameter(StringBuilder sb, String name, String value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                sb.Append(name).Append('=').Append(EncodeURLPart(value));
            }
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            IMethodCallMessage mc = rs.MethodCallMessage;
            String cookie = mc.ArgCount > 1 ? mc.GetArg(1) as String : null;
            if (!String.IsNullOrEmpty(cookie))
            {
                rs.Request.Headers.Add("Cookie", cookie);
            }
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            return Encoding.UTF8.GetString(response);
        }
    }
}
