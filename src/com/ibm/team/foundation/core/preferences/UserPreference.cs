/*
 * Holds one preference in memory as a tree node: a type, an optional id, a name-to-value property
 * map and an ordered list of child preferences. Callers fill it with Put and AddChildPreference
 * and read it back with Get, GetAllPropertyNames and the child lookups. Null names, values, types
 * or children raise PreferenceException before reaching the collections. Children are matched by
 * type plus id, and a null id matches only another null id.
 */
using System;
using com.ibm.team.foundation.core.resources;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.foundation.core.preferences
{
    public class UserPreference
    {
        public UserPreference(string type)
        {
            this.type = type;
            // A preference made from a type alone has a null id, so the child lookups match it
            // only with children that also have no id.
            this.id = null;
        }

        public UserPreference(String type, String id)
        {
            this.type = type;
            this.id = id;
        }

        public string Id { get { return id; } }

        public string Type { get { return type; } }

        public void Put(String name, String value)
        {
            if (name == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_NAME);
            }
            if (value == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_VALUE);
            }
            // Indexer assignment replaces the value of an existing name instead of throwing on a
            // duplicate key.
            this.properties[name] = value;
        }

        public String Get(String name)
        {
            if (name == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_NAME);
            }
            String val;
            bool contains = this.properties.TryGetValue(name, out val);
            if (contains)
            {
                return val;
            }

            // A missing name yields null rather than an exception; since Put rejects null values,
            // null always means the name is absent.
            return null;
        }

        public void Remove(String name)
        {
            if (name == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_NAME);
            }
            this.properties.Remove(name);
        }

        public String[] GetAllPropertyNames()
        {
            Dictionary<String, String>.KeyCollection keys = properties.Keys;

            int count = keys.Count;
            String[] keyArr = new String[count];
            // The returned array is separate from the map, so later Put or Remove calls do not
            // change it.
            keys.CopyTo(keyArr, 0);
            return keyArr;
        }

        public void AddChildPreference(UserPreference preference)
        {
            if (preference == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF);
            }

            // Duplicates are not checked, so the same child may be added more than once.
            this.childPreferences.Add(preference);
        }

        public void RemoveChildPreference(UserPreference preference)
        {
            if (preference == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF);
            }

            // Every child with the same type and id is removed, not just the first; for example,
            // two children of type server with null ids are both removed.
            childPreferences.RemoveAll(delegate(UserPreference child)
            {
                if (preference.Type.Equals(child.Type) && String.Equals(preference.Id, child.Id))
                {
                    return true;
                }
                return false;
            });
        }

        public UserPreference[] GetAllChildPreferences()
        {
            return childPreferences.ToArray();
        }

        public UserPreference[] GetAllChildPreferencesOfType(String type)
        {
            if (type == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_TYPE);
            }
            List<UserPreference> prefs = childPreferences.FindAll(delegate(UserPreference child)
            {
                if (type.Equals(child.Type))
                {
                    return true;
                }
                return false;
            });

            return prefs.ToArray();
        }

        public UserPreference GetChildPreference(String type, String id)
        {
            if (type == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_TYPE);
            }
            List<UserPreference> pref = childPreferences.FindAll(delegate(UserPreference child)
            {
                if (type.Equals(child.Type) && String.Equals(id, child.Id))
                {
                    return true;
                }
                return false;
            });

            if (pref != null && pref.Count != 0)
            {

                // When several children match, the earliest added one is returned.
                return pref.ToArray()[0];
            }

            return null;
        }

        public void Clear()
        {
            // Type and id stay as they are; only properties and children are emptied.
            this.properties.Clear();
            this.childPreferences.Clear();
        }

        private string id;
        private string type;

        private Dictionary<String, String> properties = new Dictionary<String, String>();
        private List<UserPreference> childPreferences = new List<UserPreference>();
    }
}
