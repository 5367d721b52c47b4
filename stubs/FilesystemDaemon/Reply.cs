// Stand-in for the local source-control daemon: the returnValue of a reply.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// The <c>returnValue</c> member of a reply, in one of the shapes of the wire contract: one
    /// object, an array of objects, a primitive, or nothing.
    /// </summary>
    internal static class Reply
    {
        /// <summary><c>{"type":T,"value":{..}}</c>; a null object gives <see cref="Void"/>.</summary>
        public static JObject Object(string type, JObject value)
        {
            if (value == null)
                return Void();
            return new JObject(new JProperty("type", type), new JProperty("value", value));
        }

        /// <summary><c>{"type":T,"values":[{..},..]}</c></summary>
        public static JObject Array(string type, IEnumerable<JObject> values)
        {
            return new JObject(new JProperty("type", type), new JProperty("values", new JArray(values.Cast<object>().ToArray())));
        }

        /// <summary><c>{"type":"string"|"int"|"long"|"boolean","value":v}</c></summary>
        public static JObject Primitive(string type, JToken value)
        {
            return new JObject(new JProperty("type", type), new JProperty("value", value));
        }

        /// <summary><c>{"type":"void"}</c>: nothing.</summary>
        public static JObject Void()
        {
            return new JObject(new JProperty("type", "void"));
        }
    }
}
