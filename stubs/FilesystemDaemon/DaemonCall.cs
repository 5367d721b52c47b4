// Stand-in for the local source-control daemon: one service call it answers.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal delegate JObject DaemonHandler(DaemonCall call);

    /// <summary>A REST call as the daemon received it: service, method and the parameter pairs.</summary>
    internal sealed class DaemonCall
    {
        private readonly List<KeyValuePair<string, string>> pairs;

        public DaemonCall(string httpMethod, string serviceName, string method, List<KeyValuePair<string, string>> pairs)
        {
            HttpMethod = httpMethod;
            ServiceName = serviceName;
            Method = method;
            this.pairs = pairs;
        }

        public string HttpMethod { get; private set; }
        public string ServiceName { get; private set; }
        public string Method { get; private set; }

        /// <summary>The parameters as an object; <paramref name="arrays"/> names the members that are arrays.</summary>
        public JObject Parameters(params string[] arrays)
        {
            return FormTree.Build(pairs, new HashSet<string>(arrays));
        }

        /// <summary>The first value of a flat parameter, or null.</summary>
        public string Get(string name)
        {
            foreach (KeyValuePair<string, string> pair in pairs)
            {
                if (pair.Key == name)
                    return pair.Value;
            }
            return null;
        }
    }
}
