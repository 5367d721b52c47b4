// Stand-in for the local source-control daemon: the parameters of a call, rebuilt as an object.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// Rebuilds the parameter object of a call from its <c>name=value</c> pairs. The client writes
    /// the members of a nested object as <c>member.name=value</c>, one pair per element of an
    /// array, and leaves null members out. So the pairs alone don't tell where one element of an
    /// array of objects ends: each handler names its arrays (by dotted path), and a member that
    /// comes again within the last element starts a new element of the innermost array of objects
    /// on its path, unless the member itself is named as an array of values. A name that comes
    /// again elsewhere becomes an array of values too.
    /// </summary>
    internal static class FormTree
    {
        public static JObject Build(IEnumerable<KeyValuePair<string, string>> pairs, ICollection<string> arrays)
        {
            JObject root = new JObject();
            foreach (KeyValuePair<string, string> pair in pairs)
            {
                string[] segments = pair.Key.Split('.');
                if (!arrays.Contains(pair.Key) && Exists(root, segments))
                {
                    for (int i = segments.Length - 2; i >= 0; i--)
                    {
                        if (arrays.Contains(string.Join(".", segments, 0, i + 1)))
                        {
                            NewElement(root, segments, i);
                            break;
                        }
                    }
                }
                Set(root, segments, pair.Value, arrays);
            }
            return root;
        }

        /// <summary>The object at this level of the path: the last element where an array is.</summary>
        private static JObject Step(JToken token)
        {
            JArray array = token as JArray;
            if (array != null)
                return array.Count > 0 ? array[array.Count - 1] as JObject : null;
            return token as JObject;
        }

        private static bool Exists(JObject root, string[] segments)
        {
            JObject node = root;
            for (int i = 0; i < segments.Length - 1; i++)
            {
                node = Step(node[segments[i]]);
                if (node == null)
                    return false;
            }
            return node[segments[segments.Length - 1]] != null;
        }

        private static void NewElement(JObject root, string[] segments, int arrayIndex)
        {
            JObject node = root;
            for (int i = 0; i < arrayIndex; i++)
                node = Step(node[segments[i]]);
            JArray array = node[segments[arrayIndex]] as JArray;
            if (array != null)
                array.Add(new JObject());
        }

        private static void Set(JObject root, string[] segments, string value, ICollection<string> arrays)
        {
            JObject node = root;
            for (int i = 0; i < segments.Length - 1; i++)
            {
                string path = string.Join(".", segments, 0, i + 1);
                JToken child = node[segments[i]];
                if (arrays.Contains(path))
                {
                    JArray array = child as JArray;
                    if (array == null)
                    {
                        array = new JArray();
                        node[segments[i]] = array;
                    }
                    if (array.Count == 0)
                        array.Add(new JObject());
                    node = (JObject)array[array.Count - 1];
                }
                else
                {
                    JObject next = child as JObject;
                    if (next == null)
                    {
                        next = new JObject();
                        node[segments[i]] = next;
                    }
                    node = next;
                }
            }
            string leaf = segments[segments.Length - 1];
            JToken existing = node[leaf];
            if (existing == null)
                node[leaf] = value;
            else if (existing is JArray)
                ((JArray)existing).Add(value);
            else
                node[leaf] = new JArray(existing, value);
        }

        /// <summary>A member that may be one value or an array of values, as strings (none: empty).</summary>
        public static List<string> Strings(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return new List<string>();
            if (token is JArray)
                return token.Select(t => (string)t).ToList();
            return new List<string> { (string)token };
        }

        /// <summary>A member that may be one object or an array of objects (none: empty).</summary>
        public static List<JObject> Objects(JToken token)
        {
            if (token is JArray)
                return token.OfType<JObject>().ToList();
            if (token is JObject)
                return new List<JObject> { (JObject)token };
            return new List<JObject>();
        }

        public static bool Bool(JToken token, bool fallback)
        {
            string value = token == null ? null : (string)(token is JArray ? ((JArray)token).First : token);
            if (string.IsNullOrEmpty(value))
                return fallback;
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
