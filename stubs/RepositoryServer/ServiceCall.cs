// Stand-in for the team repository server, for tests and the example: one service call it answers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// A modeled REST call as the stand-in received it: the service and method, the parameters
    /// (query string or form body), and the logged-in user of the session.
    /// </summary>
    internal sealed class ServiceCall
    {
        private readonly List<KeyValuePair<string, string>> parameters;

        public ServiceCall(string httpMethod, string serviceName, string method, List<KeyValuePair<string, string>> parameters,
            UserRecord user, SessionRecord session)
        {
            HttpMethod = httpMethod;
            ServiceName = serviceName;
            Method = method;
            this.parameters = parameters;
            User = user;
            Session = session;
        }

        public string HttpMethod { get; private set; }
        public string ServiceName { get; private set; }
        public string Method { get; private set; }
        public UserRecord User { get; private set; }
        public SessionRecord Session { get; private set; }

        /// <summary>The first value of the parameter, or null when it was not sent.</summary>
        public string Get(string name)
        {
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                if (pair.Key == name)
                    return pair.Value;
            }
            return null;
        }

        /// <summary>Every value of the parameter (an array member gives one pair per element).</summary>
        public string[] GetAll(string name)
        {
            return parameters.Where(p => p.Key == name).Select(p => p.Value).ToArray();
        }

        /// <summary>The value of a parameter the call can't do without; a 400 fault when it is missing.</summary>
        public string Require(string name)
        {
            string value = Get(name);
            if (string.IsNullOrEmpty(value))
                throw ServiceFault.BadParameter("Missing parameter '" + name + "' for " + Method + ".");
            return value;
        }

        /// <summary>A boolean parameter (<c>true</c>/<c>false</c>); the default when it was not sent.</summary>
        public bool GetBool(string name, bool defaultValue)
        {
            string value = Get(name);
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            if (string.Equals(value, "true", StringComparison.OrdinalIgnoreCase))
                return true;
            if (string.Equals(value, "false", StringComparison.OrdinalIgnoreCase))
                return false;
            throw ServiceFault.BadParameter("Parameter '" + name + "' is not a boolean: " + value);
        }
    }
}
