// Stand-in for the team repository server, for tests and the example: the returnValue of a reply.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The <c>returnValue</c> member of a reply, in one of the shapes of the wire contract: one
    /// object, an array of objects, a primitive, an array of primitives, or nothing.
    /// </summary>
    internal sealed class ReturnValue
    {
        public JObject Json { get; private set; }

        private ReturnValue(JObject json)
        {
            Json = json;
        }

        /// <summary><c>{"type":T,"value":{..}}</c>; a null object gives <see cref="Void"/>.</summary>
        public static ReturnValue Object(string type, JObject value)
        {
            if (value == null)
                return Void();
            return new ReturnValue(new JObject(new JProperty("type", type), new JProperty("value", value)));
        }

        /// <summary><c>{"type":T,"values":[{..},..]}</c></summary>
        public static ReturnValue Array(string type, IEnumerable<JObject> values)
        {
            return new ReturnValue(new JObject(new JProperty("type", type), new JProperty("values", new JArray(values.Cast<object>().ToArray()))));
        }

        /// <summary><c>{"type":"string"|"int"|"long"|"boolean","value":v}</c></summary>
        public static ReturnValue Primitive(string type, JToken value)
        {
            return new ReturnValue(new JObject(new JProperty("type", type), new JProperty("value", value)));
        }

        /// <summary><c>{"type":"void"}</c>: nothing.</summary>
        public static ReturnValue Void()
        {
            return new ReturnValue(new JObject(new JProperty("type", "void")));
        }
    }
}
