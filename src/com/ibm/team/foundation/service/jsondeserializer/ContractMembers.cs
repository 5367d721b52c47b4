using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace com.ibm.team.foundation.service.jsondeserializer
{
    /// <summary>
    /// What the JSON reader and writer know about a class: the members that go on the wire under
    /// which names, and the name the class goes by. A class marked [DataContract] (or with such a
    /// base) puts its [DataMember] fields and properties on the wire, under the member's Name or
    /// else its own name, base class members first, each class's in DataMember Order and then by
    /// name. Any other class (the parameter wrappers) puts its public fields and public
    /// read-write properties on the wire under their own names.
    /// </summary>
    internal static class ContractMembers
    {
        /// <summary>
        /// One member on the wire.
        /// </summary>
        internal class Member
        {
            public string Name;
            public Type Type;
            public MemberInfo Info;

            public object GetValue(object target)
            {
                FieldInfo field = Info as FieldInfo;
                return field != null ? field.GetValue(target) : ((PropertyInfo)Info).GetValue(target, null);
            }

            public void SetValue(object target, object value)
            {
                FieldInfo field = Info as FieldInfo;
                if (field != null)
                {
                    field.SetValue(target, value);
                }
                else
                {
                    ((PropertyInfo)Info).SetValue(target, value, null);
                }
            }
        }

        private static readonly ConcurrentDictionary<Type, IList<Member>> membersCache = new ConcurrentDictionary<Type, IList<Member>>();

        private static readonly ConcurrentDictionary<Type, IList<Type>> knownTypesCache = new ConcurrentDictionary<Type, IList<Type>>();

        private static readonly object indexLock = new object();

        private static Dictionary<string, List<Type>> contractIndex;

        private static int indexedAssemblies;

        /// <summary>
        /// The members of the class in wire order.
        /// </summary>
        public static IList<Member> GetMembers(Type type)
        {
            return membersCache.GetOrAdd(type, BuildMembers);
        }

        /// <summary>
        /// The name the class goes by on the wire: its DataContract Namespace (else its CLR
        /// namespace), a dot, and its DataContract Name (else its class name), e.g.
        /// "com.ibm.team.repository.ContributorHandle".
        /// </summary>
        public static string ContractName(Type type)
        {
            DataContractAttribute contract = (DataContractAttribute)Attribute.GetCustomAttribute(type, typeof(DataContractAttribute), false);
            if (contract == null)
            {
                return type.FullName;
            }
            string ns = contract.Namespace ?? type.Namespace;
            string name = contract.Name ?? type.Name;
            return string.IsNullOrEmpty(ns) ? name : ns + "." + name;
        }

        /// <summary>
        /// The class a wire type name stands for, given the type the value is declared with. The
        /// [KnownType] lists of the declared type and of the classes that hold the value (scope)
        /// are searched first, then every [DataContract] class loaded. Only a class that can be
        /// stored in the declared type counts. Null when there is none.
        /// </summary>
        public static Type Resolve(string typeName, Type declaredType, IEnumerable<Type> scope)
        {
            foreach (Type holder in new[] { declaredType }.Concat(scope))
            {
                foreach (Type known in GetKnownTypes(holder))
                {
                    if (declaredType.IsAssignableFrom(known) && Matches(known, typeName))
                    {
                        return known;
                    }
                }
            }
            List<Type> candidates;
            if (LookUp(typeName, out candidates))
            {
                foreach (Type candidate in candidates)
                {
                    if (declaredType.IsAssignableFrom(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }

        private static bool Matches(Type type, string typeName)
        {
            return typeName == ContractName(type) || typeName == type.FullName;
        }

        /// <summary>
        /// The [KnownType] classes of the class and of its base classes, with the class itself.
        /// </summary>
        private static IList<Type> GetKnownTypes(Type type)
        {
            return knownTypesCache.GetOrAdd(type, t =>
            {
                List<Type> result = new List<Type> { t };
                for (Type level = t; level != null && level != typeof(object); level = level.BaseType)
                {
                    foreach (KnownTypeAttribute known in level.GetCustomAttributes(typeof(KnownTypeAttribute), false))
                    {
                        if (known.Type != null && !result.Contains(known.Type))
                        {
                            result.Add(known.Type);
                        }
                    }
                }
                return result;
            });
        }

        private static bool LookUp(string typeName, out List<Type> candidates)
        {
            lock (indexLock)
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (contractIndex == null || assemblies.Length != indexedAssemblies)
                {
                    contractIndex = BuildIndex(assemblies);
                    indexedAssemblies = assemblies.Length;
                }
                return contractIndex.TryGetValue(typeName, out candidates);
            }
        }

        private static Dictionary<string, List<Type>> BuildIndex(Assembly[] assemblies)
        {
            Dictionary<string, List<Type>> index = new Dictionary<string, List<Type>>(StringComparer.Ordinal);
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    if (type.IsAbstract || type.IsInterface || !HasDataContract(type))
                    {
                        continue;
                    }
                    foreach (string key in new[] { ContractName(type), type.FullName }.Distinct())
                    {
                        List<Type> list;
                        if (!index.TryGetValue(key, out list))
                        {
                            index[key] = list = new List<Type>();
                        }
                        list.Add(type);
                    }
                }
            }
            return index;
        }

        private static IList<Member> BuildMembers(Type type)
        {
            List<Member> result = new List<Member>();
            if (IsDataContract(type))
            {
                List<Type> levels = new List<Type>();
                for (Type level = type; level != null && level != typeof(object); level = level.BaseType)
                {
                    levels.Insert(0, level);
                }
                foreach (Type level in levels)
                {
                    List<KeyValuePair<DataMemberAttribute, Member>> own = new List<KeyValuePair<DataMemberAttribute, Member>>();
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    foreach (MemberInfo info in level.GetFields(flags).Cast<MemberInfo>().Concat(level.GetProperties(flags)))
                    {
                        DataMemberAttribute dataMember = (DataMemberAttribute)Attribute.GetCustomAttribute(info, typeof(DataMemberAttribute), false);
                        if (dataMember == null)
                        {
                            continue;
                        }
                        PropertyInfo property = info as PropertyInfo;
                        if (property != null && (property.GetIndexParameters().Length > 0 || property.GetGetMethod(true) == null))
                        {
                            continue;
                        }
                        own.Add(new KeyValuePair<DataMemberAttribute, Member>(dataMember, new Member
                        {
                            Name = dataMember.Name ?? info.Name,
                            Type = property != null ? property.PropertyType : ((FieldInfo)info).FieldType,
                            Info = info
                        }));
                    }
                    result.AddRange(own.OrderBy(p => p.Key.Order).ThenBy(p => p.Value.Name, StringComparer.Ordinal).Select(p => p.Value));
                }
            }
            else
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    result.Add(new Member { Name = field.Name, Type = field.FieldType, Info = field });
                }
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (property.GetIndexParameters().Length == 0 && property.CanRead && property.CanWrite)
                    {
                        result.Add(new Member { Name = property.Name, Type = property.PropertyType, Info = property });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A type whose attributes can't be read here (one names an assembly that isn't present,
        /// such as a WPF or shell assembly under Mono) is no data contract this index can use.
        /// </summary>
        private static bool HasDataContract(Type type)
        {
            try
            {
                return Attribute.IsDefined(type, typeof(DataContractAttribute), false);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool IsDataContract(Type type)
        {
            for (Type level = type; level != null && level != typeof(object); level = level.BaseType)
            {
                if (Attribute.IsDefined(level, typeof(DataContractAttribute), false))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
