using System;
using System.Runtime.Remoting.Messaging;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.service;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for the CALM link services. Besides the modelled calls it answers setCookie itself:
    /// the cookie given is sent with every later request of this proxy, next to the session
    /// cookies of the repository.
    /// </summary>
    public class CALMLinkDocumentRestInvocationProxy : RepositoryRestInvocationProxy
    {
        private volatile String cookie;

        public static new T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            CALMLinkDocumentRestInvocationProxy restProxy = new CALMLinkDocumentRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal CALMLinkDocumentRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            if (call.MethodName == "setCookie")
            {
                cookie = call.GetArg(0) as String;
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
            return base.Invoke(msg);
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            String extra = cookie;
            if (!String.IsNullOrEmpty(extra))
            {
                rs.Request.Headers.Add("Cookie", extra);
            }
        }
    }
}
