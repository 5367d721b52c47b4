using System;
using System.Collections;
using System.Globalization;
using System.IO;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.service.jsondeserializer;

namespace com.ibm.team.foundation.service.jsonserializer
{
    /// <summary>
    /// Writes objects as JSON text, the way Deserializer reads them back.
    /// </summary>
    public static class JSONSerializer
    {
        /// <summary>
        /// The object as compact JSON text. A parameter wrapper gives its public fields and
        /// properties under their own names, a [DataContract] class its [DataMember] names in wire
        /// order; null members are left out. Where a member or element holds a class other than
        /// the one it is declared with (a handle in a member typed as a handle interface), the
        /// object starts with "com.ibm.team.repository.typeName" naming that class, unless it
        /// carries that member itself. Arrays and lists become JSON arrays, dictionaries JSON
        /// objects, enums their number, DateTime values ISO-8601 UTC text, byte arrays base64.
        /// </summary>
        public static string ToJSONString(object value)
        {
            StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
            JSONObject.WriteValue(writer, ToJSON(value, value != null ? value.GetType() : typeof(object)), false, 0);
            return writer.ToString();
        }

        /// <summary>
        /// The value as JSONObject/JSONArray/primitive values.
        /// </summary>
        private static object ToJSON(object value, Type declaredType)
        {
            if (value == null || value is string || value is bool || value is char || value is Enum || value is DateTime
                || value is Guid || value is Uri || value.GetType().IsPrimitive || value is decimal)
            {
                return value;
            }
            if (value is byte[])
            {
                return Convert.ToBase64String((byte[])value);
            }
            if (value is IDictionary)
            {
                JSONObject result = new JSONObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    result[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = ToJSON(entry.Value, typeof(object));
                }
                return result;
            }
            if (value is IEnumerable)
            {
                Type elementType = ElementTypeOf(value.GetType());
                JSONArray result = new JSONArray();
                foreach (object element in (IEnumerable)value)
                {
                    result.Add(ToJSON(element, elementType));
                }
                return result;
            }
            JSONObject json = new JSONObject();
            Type type = value.GetType();
            if (type != declaredType)
            {
                json[Deserializer.TypeNameKey] = ContractMembers.ContractName(type);
            }
            foreach (ContractMembers.Member member in ContractMembers.GetMembers(type))
            {
                object memberValue = member.GetValue(value);
                if (memberValue != null)
                {
                    json[member.Name] = ToJSON(memberValue, member.Type);
                }
            }
            return json;
        }

        private static Type ElementTypeOf(Type collectionType)
        {
            if (collectionType.IsArray)
            {
                return collectionType.GetElementType();
            }
            foreach (Type face in collectionType.GetInterfaces())
            {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>))
                {
                    return face.GetGenericArguments()[0];
                }
            }
            return typeof(object);
        }
    }
}
