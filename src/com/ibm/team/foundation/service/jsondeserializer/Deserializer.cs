using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using com.ibm.team.foundation.json;

namespace com.ibm.team.foundation.service.jsondeserializer
{
    /// <summary>
    /// Turns JSON text into objects.
    ///
    /// The HTTP engine hands a service reply to DeserializeResponse with the return type of the
    /// interface method it serves; a failed call's body goes to TryReadFault. ReadObject reads a
    /// plain JSON object (not a reply envelope) into a given class; DeserializeRawJSON gives the
    /// JSON as JSONObject/JSONArray values.
    ///
    /// Classes are filled as ContractMembers describes: [DataMember] names for [DataContract]
    /// classes, public field and property names for the others. Names the class does not have
    /// are skipped; members the JSON leaves out or sets to null keep their initial value. Where
    /// a member, element or return value is typed as an interface, an abstract class, a base
    /// class or object, a JSON object carrying "com.ibm.team.repository.typeName" is built as the
    /// class that name stands for (see ContractMembers.Resolve); when no class fits, a declared
    /// concrete class is built as itself and a value typed object stays a JSONObject. Strings
    /// become DateTime values (ISO-8601), enums (by name) or byte arrays (base64) where the member
    /// asks for them; numbers become any numeric type or enum.
    /// </summary>
    public static class Deserializer
    {
        /// <summary>
        /// The member that names the class of a JSON object.
        /// </summary>
        public const string TypeNameKey = "com.ibm.team.repository.typeName";

        /// <summary>
        /// Reads a successful service reply,
        /// {"soapenv:Body":{"response":{"interface":..,"method":..,"returnValue":RV}}},
        /// into the return type of the service method: RV's "value" (one object or primitive) or
        /// "values" (an array) converted to returnType, or null (the default value for a value
        /// type) when RV has neither, as for {"type":"void"}. A void return type, or an empty
        /// reply, gives null without reading further. A JSON reply without "soapenv:Body" is
        /// converted to returnType as a whole. Throws FormatException for text that is not JSON
        /// and SerializationException for JSON that does not fit the type.
        /// </summary>
        public static object DeserializeResponse(string reply, Type returnType)
        {
            if (returnType == null || returnType == typeof(void))
            {
                return null;
            }
            if (string.IsNullOrWhiteSpace(reply))
            {
                return DefaultOf(returnType);
            }
            object root = JSONObject.ParseAny(new StringReader(reply));
            JSONObject envelope = root as JSONObject;
            JSONObject body = envelope != null ? envelope.Get("soapenv:Body") as JSONObject : null;
            if (body == null)
            {
                return Convert(root, returnType, new List<Type>());
            }
            JSONObject response = body.Get("response") as JSONObject;
            if (response == null)
            {
                throw new SerializationException("The reply body holds no response.");
            }
            JSONObject returnValue = response.Get("returnValue") as JSONObject;
            if (returnValue != null && returnValue.Contains("values"))
            {
                return Convert(returnValue.Get("values"), returnType, new List<Type>());
            }
            if (returnValue != null && returnValue.Contains("value"))
            {
                return Convert(returnValue.Get("value"), returnType, new List<Type>());
            }
            return DefaultOf(returnType);
        }

        /// <summary>
        /// Reads the body of a failed call,
        /// {"soapenv:Body":{"soapenv:Fault":{"faultstring":..,"detail":{"errorMessage":..,
        /// "errorClass":..,"errorTrace":..,"errorData":{..}}}}}.
        /// The message is errorMessage, else faultstring; errorClass and errorTrace are the
        /// server's exception class and stack (null when absent); errorData is the optional
        /// object. False, with every out value null, when the body is not JSON or holds no fault.
        /// </summary>
        public static bool TryReadFault(string body, out string message, out string errorClass, out string errorTrace, out JSONObject errorData)
        {
            message = errorClass = errorTrace = null;
            errorData = null;
            JSONObject fault;
            try
            {
                JSONObject envelope = JSONObject.ParseAny(new StringReader(body ?? string.Empty)) as JSONObject;
                JSONObject soapBody = envelope != null ? envelope.Get("soapenv:Body") as JSONObject : null;
                fault = soapBody != null ? soapBody.Get("soapenv:Fault") as JSONObject : null;
            }
            catch (FormatException)
            {
                return false;
            }
            if (fault == null)
            {
                return false;
            }
            JSONObject detail = fault.Get("detail") as JSONObject ?? new JSONObject();
            message = detail.Get("errorMessage") as string ?? fault.Get("faultstring") as string;
            errorClass = detail.Get("errorClass") as string;
            errorTrace = detail.Get("errorTrace") as string;
            errorData = detail.Get("errorData") as JSONObject;
            return true;
        }

        /// <summary>
        /// Reads a plain JSON value into the given type (a class is filled member by member).
        /// </summary>
        public static object ReadObject(string json, Type type)
        {
            return Convert(JSONObject.ParseAny(new StringReader(json)), type, new List<Type>());
        }

        /// <summary>
        /// Reads JSON text as it is: a JSONObject, a JSONArray, a string, bool, long, double or
        /// null.
        /// </summary>
        public static object DeserializeRawJSON(string json)
        {
            return JSONObject.ParseAny(new StringReader(json));
        }

        /// <summary>
        /// Converts a parsed JSON value to the type. Scope lists the classes of the objects that
        /// hold the value, outermost first: their [KnownType] lists name the classes a type name
        /// may stand for.
        /// </summary>
        private static object Convert(object json, Type type, List<Type> scope)
        {
            if (json == null)
            {
                return DefaultOf(type);
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                type = underlying;
            }
            if (type.IsInstanceOfType(json) && !(json is JSONObject && type == typeof(object)))
            {
                return json;
            }
            JSONObject obj = json as JSONObject;
            if (obj != null)
            {
                return ConvertObject(obj, type, scope);
            }
            JSONArray array = json as JSONArray;
            if (array != null)
            {
                return ConvertArray(array, type, scope);
            }
            return ConvertPrimitive(json, type);
        }

        private static object ConvertObject(JSONObject json, Type type, List<Type> scope)
        {
            Type concrete = type;
            string typeName = json.Get(TypeNameKey) as string;
            if (typeName != null && !(type.IsSealed && type.IsClass))
            {
                concrete = ContractMembers.Resolve(typeName, type, scope);
                if (concrete == null)
                {
                    if (type == typeof(object))
                    {
                        return json;
                    }
                    if (!type.IsInterface && !type.IsAbstract)
                    {
                        concrete = type;
                    }
                }
                if (concrete == null)
                {
                    throw new SerializationException(string.Format(CultureInfo.InvariantCulture, "No class named {0} can be stored as {1}.", typeName, type.FullName));
                }
            }
            else if (type == typeof(object))
            {
                return json;
            }
            if (concrete.IsInterface || concrete.IsAbstract || concrete.IsPrimitive || concrete == typeof(string) || typeof(IEnumerable).IsAssignableFrom(concrete))
            {
                throw new SerializationException(string.Format(CultureInfo.InvariantCulture, "A JSON object can not be read as {0}{1}.", concrete.FullName, typeName == null ? " (it names no type)" : string.Empty));
            }
            object result = CreateInstance(concrete);
            List<Type> inner = new List<Type>(scope);
            inner.Add(concrete);
            foreach (ContractMembers.Member member in ContractMembers.GetMembers(concrete))
            {
                object value;
                if (!json.TryGetValue(member.Name, out value) || value == null)
                {
                    continue;
                }
                PropertyInfo property = member.Info as PropertyInfo;
                if (property != null && !property.CanWrite)
                {
                    continue;
                }
                member.SetValue(result, Convert(value, member.Type, inner));
            }
            return result;
        }

        private static object ConvertArray(JSONArray json, Type type, List<Type> scope)
        {
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array result = Array.CreateInstance(elementType, json.Count);
                for (int i = 0; i < json.Count; i++)
                {
                    result.SetValue(Convert(json[i], elementType, scope), i);
                }
                return result;
            }
            if (type.IsGenericType)
            {
                Type[] arguments = type.GetGenericArguments();
                Type listType = typeof(List<>).MakeGenericType(arguments[0]);
                if (arguments.Length == 1 && type.IsAssignableFrom(listType))
                {
                    IList result = (IList)Activator.CreateInstance(listType);
                    foreach (object element in json)
                    {
                        result.Add(Convert(element, arguments[0], scope));
                    }
                    return result;
                }
            }
            throw new SerializationException(string.Format(CultureInfo.InvariantCulture, "A JSON array can not be read as {0}.", type.FullName));
        }

        private static object ConvertPrimitive(object json, Type type)
        {
            try
            {
                if (type.IsEnum)
                {
                    string name = json as string;
                    if (name != null)
                    {
                        return Enum.Parse(type, name, true);
                    }
                    return Enum.ToObject(type, System.Convert.ToInt64(json, CultureInfo.InvariantCulture));
                }
                if (type == typeof(DateTime))
                {
                    string text = json as string;
                    if (text != null)
                    {
                        return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    }
                    return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(System.Convert.ToDouble(json, CultureInfo.InvariantCulture));
                }
                if (type == typeof(byte[]) && json is string)
                {
                    return System.Convert.FromBase64String((string)json);
                }
                if (type == typeof(string))
                {
                    return json is bool ? ((bool)json ? "true" : "false") : System.Convert.ToString(json, CultureInfo.InvariantCulture);
                }
                if (type == typeof(Guid) && json is string)
                {
                    return new Guid((string)json);
                }
                if (type == typeof(object) || type == typeof(IConvertible))
                {
                    return json;
                }
                if (typeof(IConvertible).IsAssignableFrom(type))
                {
                    return System.Convert.ChangeType(json, type, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                if (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                {
                    throw new SerializationException(string.Format(CultureInfo.InvariantCulture, "The JSON value {0} can not be read as {1}.", json, type.FullName), e);
                }
                throw;
            }
            throw new SerializationException(string.Format(CultureInfo.InvariantCulture, "The JSON value {0} can not be read as {1}.", json, type.FullName));
        }

        /// <summary>
        /// A new instance through the class's parameterless constructor, public or not; a class
        /// without one is created with no constructor run, as the framework's serializers do.
        /// </summary>
        private static object CreateInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return FormatterServices.GetUninitializedObject(type);
        }

        private static object DefaultOf(Type type)
        {
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
