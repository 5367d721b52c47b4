// Stand-in for the team repository server, for tests and the example: the requests it answers that
// are not modeled REST calls (build resources, content, feeds), each under a path of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>A request to a resource path: the rest of the path below the registered one.</summary>
    internal sealed class ResourceCall
    {
        private readonly List<KeyValuePair<string, string>> parameters;

        public ResourceCall(string httpMethod, string path, string rest, List<KeyValuePair<string, string>> parameters, UserRecord user)
        {
            HttpMethod = httpMethod;
            Path = path;
            Rest = rest;
            this.parameters = parameters;
            User = user;
        }

        public string HttpMethod { get; private set; }

        /// <summary>The path below the context root, e.g. <c>resource/virtual/build/definitions</c>.</summary>
        public string Path { get; private set; }

        /// <summary>The path below the registered one, without leading '/' (empty when none).</summary>
        public string Rest { get; private set; }

        public UserRecord User { get; private set; }

        /// <summary>The body of the request as it came (null when it had none).</summary>
        public string Body { get; internal set; }

        /// <summary>The path segments below the registered path.</summary>
        public string[] Segments
        {
            get { return Rest.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries); }
        }

        public string Get(string name)
        {
            return parameters.Where(p => p.Key == name).Select(p => p.Value).FirstOrDefault();
        }

        public string[] GetAll(string name)
        {
            return parameters.Where(p => p.Key == name).Select(p => p.Value).ToArray();
        }

        public string Require(string name)
        {
            string value = Get(name);
            if (string.IsNullOrEmpty(value))
                throw ServiceFault.BadParameter("Missing parameter '" + name + "' for " + Path + ".");
            return value;
        }

        public bool GetBool(string name, bool defaultValue)
        {
            string value = Get(name);
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The reply to a resource request: status, content type and body.</summary>
    internal sealed class ResourceReply
    {
        public int StatusCode = 200;
        public string ContentType;
        public byte[] Body;

        /// <summary>Headers added to the reply.</summary>
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static ResourceReply Json(JToken json)
        {
            return new ResourceReply { ContentType = Wire.JsonContentType, Body = new UTF8Encoding(false).GetBytes(json.ToString(Formatting.None)) };
        }

        public static ResourceReply Bytes(string contentType, byte[] body)
        {
            return new ResourceReply { ContentType = contentType, Body = body };
        }

        public static ResourceReply Empty()
        {
            return new ResourceReply { ContentType = Wire.TextContentType, Body = new byte[0] };
        }
    }

    internal delegate ResourceReply ResourceHandler(ResourceCall call);

    /// <summary>
    /// The resource paths the stand-in answers besides the modeled REST calls, by HTTP method and
    /// path: a handler gets every request at or below its path. Like the REST calls, they need a
    /// session (401 <c>authrequired</c> without one), and a <see cref="ServiceFault"/> becomes a
    /// fault reply.
    /// </summary>
    internal sealed class ResourceRegistry
    {
        private readonly List<KeyValuePair<string, ResourceHandler>> handlers = new List<KeyValuePair<string, ResourceHandler>>();

        public void Add(string httpMethod, string path, ResourceHandler handler)
        {
            handlers.Add(new KeyValuePair<string, ResourceHandler>(httpMethod + " " + path.Trim('/'), handler));
        }

        /// <summary>
        /// Answers the request when a handler's path is the request's path or a parent of it (the
        /// longest such path wins); false when none is.
        /// </summary>
        public bool TryAnswer(string httpMethod, string path, List<KeyValuePair<string, string>> parameters, UserRecord user, HttpListenerResponse response, string body = null)
        {
            string key = httpMethod + " " + path.Trim('/');
            KeyValuePair<string, ResourceHandler> match = handlers
                .Where(h => key == h.Key || key.StartsWith(h.Key + "/", StringComparison.Ordinal))
                .OrderByDescending(h => h.Key.Length)
                .FirstOrDefault();
            if (match.Value == null)
                return false;

            ResourceReply reply;
            if (user == null)
            {
                response.AddHeader(Wire.AuthMessageHeader, Wire.AuthRequired);
                reply = Fault(401, ServiceFault.TeamRepositoryClass, "Authentication required for " + path);
            }
            else
            {
                string rest = key.Length > match.Key.Length ? key.Substring(match.Key.Length + 1) : string.Empty;
                try
                {
                    reply = match.Value(new ResourceCall(httpMethod, path.Trim('/'), rest, parameters, user) { Body = body });
                }
                catch (ServiceFault fault)
                {
                    reply = Fault(fault.StatusCode, fault.ErrorClass, fault.Message);
                }
            }
            response.StatusCode = reply.StatusCode;
            foreach (KeyValuePair<string, string> header in reply.Headers)
                response.AddHeader(header.Key, header.Value);
            response.ContentType = reply.ContentType;
            response.ContentLength64 = reply.Body.Length;
            response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            return true;
        }

        private static ResourceReply Fault(int status, string errorClass, string message)
        {
            ResourceReply reply = ResourceReply.Json(Wire.Fault(message, errorClass, string.Empty, null));
            reply.StatusCode = status;
            return reply;
        }
    }
}
