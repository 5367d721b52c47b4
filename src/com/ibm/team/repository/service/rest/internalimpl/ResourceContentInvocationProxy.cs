using System;
using System.Runtime.Remoting.Messaging;

using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for content services whose one argument names the content, such as
    /// IBuildContentRestService.getcontent(id): the request goes to
    /// &lt;repository&gt;/resource/&lt;method less "get"&gt;/&lt;id&gt; as for ContentDownloadProxy, but
    /// the whole content comes back as one byte array.
    /// </summary>
    public class ResourceContentInvocationProxy : RepositoryRestInvocationProxy
    {
        public static T CreateResourceContentProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            ResourceContentInvocationProxy restProxy = new ResourceContentInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal ResourceContentInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            body = String.Empty;
            uri = GetBaseURI() + "resource/" + mc.MethodName.Substring("get".Length) + "/" + EncodeURLPart(mc.GetArg(0) as String);
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            return response;
        }
    }
}
