using System;
using System.Runtime.Remoting.Messaging;
using System.Text;

using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for services that hand out script files, such as IScriptProviderService.getFile:
    /// the request is built as for a modelled call, and the reply is the script itself, given
    /// back as text.
    /// </summary>
    public class ScriptProviderRestInvocationProxy : RepositoryRestInvocationProxy
    {
        public static new T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            ScriptProviderRestInvocationProxy restProxy = new ScriptProviderRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal ScriptProviderRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            return Encoding.UTF8.GetString(response);
        }
    }
}
