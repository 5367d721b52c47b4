using System;
using System.Collections.Generic;
using System.Net;

using com.ibm.team.foundation.core.web;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Hands out the service managers of servers that are not repositories of this client (such
    /// as the servers of external feeds): one per server address, whose proxies share the cookies
    /// of that server.
    /// </summary>
    public class WebRestServiceProxy
    {
        private static readonly WebRestServiceProxy instance = new WebRestServiceProxy();

        private readonly Dictionary<string, WebRequestServiceInterfaceManager> managers =
            new Dictionary<string, WebRequestServiceInterfaceManager>(StringComparer.OrdinalIgnoreCase);

        private WebRestServiceProxy()
        {
        }

        public static WebRestServiceProxy DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// The manager of the server at webConnectionInfo.ServerUrl, created on first use; later
        /// calls for the same address return it, with the credentials it was made with.
        /// </summary>
        public WebRequestServiceInterfaceManager GetServiceInterfaceManagerForConnectionInfo(WebConnectionInfo webConnectionInfo)
        {
            lock (managers)
            {
                WebRequestServiceInterfaceManager manager;
                if (!managers.TryGetValue(webConnectionInfo.ServerUrl, out manager))
                {
                    manager = new WebRequestServiceInterfaceManager(webConnectionInfo, new WebRestInvocationProxy.AcquireCookieContainer(ProvideCookieContainer));
                    managers[webConnectionInfo.ServerUrl] = manager;
                }
                return manager;
            }
        }

        /// <summary>
        /// The cookies of the server, kept with its connection info.
        /// </summary>
        private static CookieContainer ProvideCookieContainer(WebConnectionInfo webConnectionInfo)
        {
            lock (webConnectionInfo)
            {
                if (webConnectionInfo.CookieContainer == null)
                {
                    webConnectionInfo.CookieContainer = new CookieContainer();
                }
                return webConnectionInfo.CookieContainer;
            }
        }
    }
}
