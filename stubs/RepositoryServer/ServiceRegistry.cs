// Stand-in for the team repository server, for tests and the example: which service methods it answers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RepositoryServerStub
{
    internal delegate ReturnValue ServiceHandler(ServiceCall call);

    /// <summary>
    /// The service methods the stand-in answers, keyed by HTTP method, service name and method
    /// name as in the URL (<c>GET com.example.IService/thing</c>).
    /// </summary>
    internal sealed class ServiceRegistry
    {
        private readonly Dictionary<string, ServiceHandler> handlers = new Dictionary<string, ServiceHandler>(StringComparer.Ordinal);

        public void Get(string serviceName, string method, ServiceHandler handler)
        {
            Add("GET", serviceName, method, handler);
        }

        public void Post(string serviceName, string method, ServiceHandler handler)
        {
            Add("POST", serviceName, method, handler);
        }

        private void Add(string httpMethod, string serviceName, string method, ServiceHandler handler)
        {
            handlers.Add(Key(httpMethod, serviceName, method), handler);
        }

        public ServiceHandler Find(string httpMethod, string serviceName, string method)
        {
            ServiceHandler handler;
            return handlers.TryGetValue(Key(httpMethod, serviceName, method), out handler) ? handler : null;
        }

        /// <summary>The HTTP methods under which this service method is answered (none when unknown).</summary>
        public string[] HttpMethodsFor(string serviceName, string method)
        {
            string suffix = " " + serviceName + "/" + method;
            return handlers.Keys.Where(k => k.EndsWith(suffix, StringComparison.Ordinal))
                .Select(k => k.Substring(0, k.IndexOf(' '))).ToArray();
        }

        /// <summary>Every answered method as <c>GET service/method</c>, sorted.</summary>
        public IList<string> Keys
        {
            get { return handlers.Keys.OrderBy(k => k.Substring(k.IndexOf(' ') + 1), StringComparer.Ordinal).ToList(); }
        }

        private static string Key(string httpMethod, string serviceName, string method)
        {
            return httpMethod + " " + serviceName + "/" + method;
        }
    }
}
