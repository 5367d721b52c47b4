// Stand-in for the team repository server, for tests and the example: a request it received.
using System.Collections.Generic;

namespace RepositoryServerStub
{
    /// <summary>One request the stand-in received and how it answered, for tests to look at.</summary>
    public sealed class RecordedRequest
    {
        internal RecordedRequest(string httpMethod, string path, IList<KeyValuePair<string, string>> parameters, string userId)
        {
            HttpMethod = httpMethod;
            Path = path;
            Parameters = parameters;
            UserId = userId;
        }

        /// <summary>GET, POST, ...</summary>
        public string HttpMethod { get; private set; }

        /// <summary>The path below the root, e.g. <c>service/&lt;service&gt;/serverInfo</c> or <c>j_security_check</c>.</summary>
        public string Path { get; private set; }

        /// <summary>The query string or form body, decoded, in order (<c>j_password</c> is shown as <c>***</c>).</summary>
        public IList<KeyValuePair<string, string>> Parameters { get; private set; }

        /// <summary>The user id of the session the request came with, or null.</summary>
        public string UserId { get; private set; }

        /// <summary>The reply; its status is set before the client can read the body.</summary>
        internal System.Net.HttpListenerResponse Response { get; set; }

        /// <summary>The HTTP status of the reply.</summary>
        public int StatusCode
        {
            get { return Response != null ? Response.StatusCode : 0; }
        }

        public override string ToString()
        {
            return HttpMethod + " " + Path + " -> " + StatusCode;
        }
    }
}
