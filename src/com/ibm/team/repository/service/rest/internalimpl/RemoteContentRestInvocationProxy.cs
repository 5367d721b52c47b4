using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Text;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for services that read file content from the repository, such as
    /// IFilesystemContentService.getContent(parms, workspaceItemId, componentItemId[, path]):
    /// the text arguments become path segments after the service and method,
    /// &lt;repository&gt;/service/&lt;RestServiceName&gt;/&lt;method&gt;/&lt;workspace&gt;/&lt;component&gt;/&lt;path&gt;,
    /// the parameter wrapper becomes the query string, and the file comes back as bytes.
    /// </summary>
    public class RemoteContentRestInvocationProxy : RepositoryRestInvocationProxy
    {
        public static T CreateRemoteContentRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            RemoteContentRestInvocationProxy restProxy = new RemoteContentRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal RemoteContentRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            body = String.Empty;
            StringBuilder sb = new StringBuilder(GetBaseURI() + "service/" + EvaluateServiceName(mc) + "/" + EvaluateMethodName(mc));
            String query = String.Empty;
            ParameterInfo[] parameters = mc.MethodBase.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                object arg = mc.GetArg(i);
                if (arg is String)
                {
                    // A relative path keeps its separators; each name in it is encoded.
                    foreach (String segment in ((String)arg).Split('/', '\\'))
                    {
                        if (segment.Length > 0)
                        {
                            sb.Append('/').Append(EncodeURLPart(segment).Replace("+", "%20"));
                        }
                    }
                }
                else if (arg is IParameterWrapper)
                {
                    query = GenerateParameters(parameters[i], arg);
                }
            }
            uri = String.IsNullOrEmpty(query) ? sb.ToString() : sb + "?" + query;
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            return response;
        }
    }
}
