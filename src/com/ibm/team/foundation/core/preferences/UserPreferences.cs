using System;
using System.Xml;
using System.ComponentModel.Design;
using com.ibm.team.foundation.core.resources;
using System.Collections.Generic;

namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// Wraps one XML document per file. Shared instances are handed out per file name by
    /// GetCurrentPreferences.
    /// </summary>
    public class UserPreferences
    {
        /// <summary>
        ///  Create a new UserPreferences object using the specified file name to access the 
        ///  the backing store      For example, the fileName "config.xml" will create or open the
        ///  file "config.xml" in the same folder as the executing code.
        ///  </summary>               
        /// <param name="pathName"> The name of the preferences file 
        /// </param>               
        public UserPreferences(String pathName)
        {
            manager = new PreferencesPersistenceManager(pathName, PreferenceConstants.DEFAULT_PREFERENCE_GROUP_NAME, false);
            preferenceGroupName = PreferenceConstants.DEFAULT_PREFERENCE_GROUP_NAME;
            document = manager.Load();
        }

        /// <summary>
        ///  Create a new UserPreferences object using the specified file name to access the 
        ///  the backing store      For example, the fileName "config.xml" will create or open the
        ///  file "config.xml" in the same folder as the executing code.  The preference group
        ///  name is used as the root element name of the XML document.
        ///  </summary>               
        /// <param name="pathName"> The name of the preferences file 
        /// </param>
        /// <param name="preferenceGroupName"> The name of the xml preferences group
        /// </param>
        public UserPreferences(string pathName, String preferenceGroupName)
        {
            manager = new PreferencesPersistenceManager(pathName, preferenceGroupName, false);
            this.preferenceGroupName = preferenceGroupName;
            document = manager.Load();
        }

        /// <summary>
        /// Create a new UserPreferences object using the specified file name to access the 
        /// backing store.
        /// Instead of storing the configuration information in the current working directory,
        /// this object will store it in a default location in the user's personal area.
        /// </summary>
        /// <param name="pathName">The name of the preferences file</param>
        /// <param name="preferenceGroupName">The name of the xml preferences group</param>
        /// <param name="useDefaultUserArea">
        /// Whether to store the configuration information in the current working directory,
        /// or to use a default location in the user's personal area.
        /// </param>
        public UserPreferences(string pathName, string preferenceGroupName, bool useDefaultUserArea)
        {
            manager = new PreferencesPersistenceManager(pathName, preferenceGroupName, useDefaultUserArea);
            this.preferenceGroupName = preferenceGroupName;
            document = manager.Load();
        }

        private UserPreferences(PreferencesPersistenceManager manager, XmlDocument document, String preferenceGroupName)
        {
            this.manager = manager;
            this.document = document;
            this.preferenceGroupName = preferenceGroupName;
        }

        /// <summary>
        /// Builds a UserPreference tree from a node, recursing through all child element nodes.
        /// </summary>
        static private UserPreference CreateUserPreference(XmlNode node)
        {
            String id = null;
            String preferenceType = node.Name;
            UserPreference pref = null;
            XmlAttribute idAttr = null;
            XmlAttributeCollection attributes = node.Attributes;
            if (attributes != null)
            {
                idAttr = attributes[PreferenceConstants.ID];
            }
            if (idAttr != null)
            {
                id = idAttr.Value;
            }

            // If the id is not null and not the empty string then create a new Preference for that id.  
            // Otherwise simply create the Preference.
            if (!string.IsNullOrEmpty(id))
            {
                // An empty id attribute is treated like no id.
                pref = new UserPreference(preferenceType, id);
            }
            else
            {
                pref = new UserPreference(preferenceType);
            }

            // Add the properties for the specific preference
            if (attributes != null)
            {
                foreach (XmlAttribute xmlAtribute in attributes)
                {
                    string attrName = xmlAtribute.Name;
                    if (!(attrName.Equals(PreferenceConstants.ID)))
                    {
                        pref.Put(attrName, xmlAtribute.Value);
                    }
                }
            }

            // Recursively create the child nodes of this node.
            XmlNodeList list = node.ChildNodes;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    UserPreference child = CreateUserPreference(list[i]);
                    pref.AddChildPreference(child);
                }
            }

            return pref;
        }

        /// <summary>
        /// Use this with caution.  It loads the preferences from the preference file
        /// using the default file name. WARNING!!  This gets a new instance and overwrites the one that
        /// might currently be in use.
        /// </summary>
        static private UserPreferences LoadDefault(String fileName, String preferenceGroupName)
        {
            PreferencesPersistenceManager manager = new PreferencesPersistenceManager(
                    fileName, preferenceGroupName, true);
            XmlDocument doc = manager.Load();
            return new UserPreferences(manager, doc, preferenceGroupName);
        }

        /// <summary>
        /// Add a new UserPreference to the config file.
        /// </summary>
        /// <param name="preference">The UserPreference object to append</param>
        public void AddPreference(UserPreference preference)
        {
            // New preferences are prepended, so the most recently added one is found first by the
            // lookups below.
            this.AddPreference(document.DocumentElement, preference);
        }

        private void AddPreference(XmlNode parentNode, UserPreference preference)
        {
            // Create an XmlElement corresponding to the UserPreference's 'type' property.
            XmlElement element = document.CreateElement(preference.Type);

            // Create an attribute based on the preference's 'Id' property
            if (preference.Id != null)
            {
                // save the 'id' attribute
                XmlAttribute idAttr = document.CreateAttribute(PreferenceConstants.ID);
                idAttr.Value = preference.Id;
                element.Attributes.Append(idAttr);
            }

            // Set all the properties of the XmlElement based on the various
            // properties of the UserPreference

            string[] keyNames = preference.GetAllPropertyNames();
            foreach (String name in keyNames)
            {
                String value = preference.Get(name);
                XmlAttribute attr = document.CreateAttribute(name);
                attr.Value = value;
                element.Attributes.Append(attr);
            }

            // Now save the preference child elements
            // recursively add children
            UserPreference[] prefs = preference.GetAllChildPreferences();
            foreach (UserPreference childPref in prefs)
            {
                AddPreference(element, childPref);
            }

            // Now that the element is complete, make this the new first child
            lock (lockData)
            {
                // Only the final insert is locked; building the element and reading document are
                // not.
                parentNode.PrependChild(element);
            }

        }

        /// <summary>
        /// Update an existing UserPreference in the config file.  This method is equivalent
        /// to removing the preference and adding it. The preference to update
        /// cannot be null and must have a type that already exists in the configuration file.
        /// </summary>
        /// <param name="preference">The UserPreference to update</param>
        public void UpdatePreference(UserPreference preference)
        {
            // Removal compares only top-level nodes, while the add always goes under the root, so
            // replacing a nested preference this way adds a copy at the top.
            this.RemovePreference(preference);
            AddPreference(document.DocumentElement, preference);
        }

        /// <summary>
        /// Remove the UserPreferences for the given type.  Given a type "MyPref".  This method
        /// would remove all top-level UserPreferences with type MyPref, whatever their Id property.
        /// </summary>
        /// <param name="type">The type of the UserPreference to remove</param>
        public void RemovePreference(String type)
        {
            UserPreference toMatch = new UserPreference(type);
            this.RemovePreference(toMatch);
        }

        /// <summary>
        /// Remove the UserPreference matching the given type and id given a PreferenceEntry by that
        /// type and id in the configuration file.   This method
        /// would remove all UserPreferences matching the exact type and id specified.
        /// </summary>
        /// <param name="type">The type of the UserPreference to remove</param>
        /// <param name="id">The id of the UserPreference to remove</param>
        public void RemovePreference(String type, String id)
        {
            UserPreference toMatch = new UserPreference(type, id);
            this.RemovePreference(toMatch);
        }

        /// <summary>
        /// A null Id removes every top-level node of the type. A non-null Id removes only nodes
        /// whose id attribute is equal, and nodes without one are kept.
        /// </summary>
        public void RemovePreference(UserPreference toMatch)
        {
            List<XmlNode> matchingNodes = new List<XmlNode>(4);

            XmlNodeList list = document.DocumentElement.ChildNodes;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    XmlNode node = list[i];
                    // Only consider nodes with the specified type.
                    if (node != null && node.Name.Equals(toMatch.Type))
                    {
                        bool matchId = toMatch.Id != null;
                        bool addToMatching = false;
                        if (matchId)
                        {
                            XmlAttributeCollection attrs = node.Attributes;
                            if (attrs != null)
                            {
                                if (matchId)
                                {
                                    XmlAttribute idAttr = attrs[PreferenceConstants.ID];
                                    if (idAttr != null)
                                    {
                                        if (idAttr.Value.Equals(toMatch.Id))
                                        {
                                            addToMatching = true;
                                        }
                                    }
                                }

                            }
                        }
                        else
                        {
                            addToMatching = true;
                        }
                        
                        if (addToMatching)
                        {
                            matchingNodes.Add(node);
                        }
                    }
                }
            }

            // Remove the nodes from the document
            if (matchingNodes.Count > 0)
            {
                lock (lockData)
                {
                    foreach (XmlNode node in matchingNodes)
                    {
                        node.ParentNode.RemoveChild(node);
                    }
                }
            }
        }

        /// <summary>
        /// Delete the contents of the user preference file.
        /// </summary>
        public void DeletePreferences()
        {
            manager.DeletePreferencesFile();
        }

        /// <summary>
        /// Clear the preferences and start over
        /// </summary>
        public void ClearPreferences()
        {
            Clear();
            // Clear removed the declaration and root, so both are rebuilt before saving.
            document.AppendChild(document.CreateXmlDeclaration("1.0", null, "yes"));
            XmlElement preferences = document.CreateElement(preferenceGroupName);
            document.AppendChild(preferences);
            // Saving is still skipped if the original load failed.
            Save();
        }

        /// <summary>
        /// Create a new UserPreferences object for the given preferences file name.  This method
        /// should always be used instead of the constructor to instantiate UserPreferences.  
        /// The preferences file can be shared by different services.
        /// </summary>
        /// <param name="fileName">The user preferences file to open or create.</param>
        static public UserPreferences GetCurrentPreferences(String fileName)
        {
            // Only the first caller for a file name loads it; later callers share that instance
            // and its in-memory document.
            lock (lockInstance)
            {
                UserPreferences result;
                bool contains = instanceMap.TryGetValue(fileName, out result);
                if (!contains)
                {
                    // The shared instance always lives in the per-user area, unlike the public
                    // constructors, which use the working directory.
                    result = UserPreferences.LoadDefault(fileName, PreferenceConstants.DEFAULT_PREFERENCE_GROUP_NAME);
                    instanceMap.Add(fileName, result);
                }

                return result;
            }
        }

        /// <summary>
        /// Reload the given file preferences.
        /// </summary>
        /// <param name="fileName">The user preferences file to open or create.</param>
        static public UserPreferences ReloadCurrentPreferences(String fileName)
        {
            lock (lockInstance)
            {
                UserPreferences result;
                bool contains = instanceMap.TryGetValue(fileName, out result);
                if (contains)
                {
                    // The fresh instance is returned but not stored in instanceMap, so later
                    // GetCurrentPreferences calls still get the old one. A name that was never
                    // loaded returns null.
                    result = UserPreferences.LoadDefault(fileName, PreferenceConstants.DEFAULT_PREFERENCE_GROUP_NAME);
                }

                return result;
            }
        }

        public static UserPreferences GetCurrentPreferences(String fileName, String preferenceGroupName)
        {
            lock (lockInstance)
            {
                UserPreferences result;
                bool contains = instanceMap.TryGetValue(fileName, out result);
                if (!contains)
                {
                    // The group name only matters on first load; for a file already cached, the
                    // given name is ignored.
                    result = UserPreferences.LoadDefault(fileName, preferenceGroupName);
                    instanceMap.Add(fileName, result);
                }

                return result;
            }
        }

        /// <summary>
        /// Get all UserPreferences with the given type.
        /// </summary>
        /// <param name="type">The type to match</param>
        /// <returns>A list of UserPreferences containing the matching results</returns>
        public UserPreference[] GetPreferences(String type)
        {
            UserPreference toMatch = new UserPreference(type);
            return this.GetPreferences(toMatch);
        }

        /// <summary>
        /// Return the UserPreferences matching the given type and id.  Note that there
        /// could be more than one matching preferences in the preferences
        /// file with the same id.  This method ignores that possibility and returns the
        /// first preferences matching the type and id.  This method returns null
        /// if the matching preferences does not exist in the preferences file.
        /// </summary>
        /// <param name="type">The type of the preferences to find</param>
        /// <param name="id">The specific id of the preferences to find</param>
        /// <returns>The UserPreferences matching the given type and id</returns>
        public UserPreference GetPreferences(String type, String id)
        {
            UserPreference toMatch = new UserPreference(type, id);
            UserPreference[] prefs = this.GetPreferences(toMatch);
            if (prefs != null && prefs.Length > 0)
            {
                return prefs[0];
            }

            return null;
        }

        /// <summary>
        /// Returns the UserPreference of the given type that holds the given key.
        /// If there is none, the key is set to the initial value on the first
        /// UserPreference of that type (or on a new one) and the preferences are saved.
        /// </summary>
        /// <param name="repositoryPreferences">The preferences store to search</param>
        /// <param name="type">The type of the UserPreference</param>
        /// <param name="key">The property key to look for</param>
        /// <param name="initialValue">The value to store when the key is missing</param>
        public static UserPreference GetPreference(UserPreferences repositoryPreferences, String type, String key, String initialValue)
        {
            UserPreference pref;

            // Finds a preference of the type that already has the key. Only when none exists is
            // the key written with initialValue and the file saved.
            UserPreference srcPref = repositoryPreferences.GetPreferenceByAttributeKey(type, key);
            if (srcPref == null)
            {
                UserPreference[] prefs = repositoryPreferences.GetPreferences(type);
                if (prefs != null && prefs.Length > 0)
                {
                    // The key is added in place to the newest preference of the type, so the other
                    // preferences of that type are kept.
                    pref = prefs[0];
                    pref.Put(key, initialValue);
                    repositoryPreferences.document.DocumentElement[type].SetAttribute(key, initialValue);
                }
                else
                {
                    pref = new UserPreference(type);
                    pref.Put(key, initialValue);
                    repositoryPreferences.AddPreference(pref);
                }
                repositoryPreferences.Save();
            }
            else
            {
                pref = srcPref;
            }

            return pref;
        }

        /// <summary>
        /// Helper method for getting matching preferences searching by key.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="attributeKey"></param>
        /// <returns></returns>
        private UserPreference GetPreferenceByAttributeKey(String type, String attributeKey)
        {
            UserPreference toMatch = new UserPreference(type);
            // Only the property name matters for matching; the empty value is never compared.
            toMatch.Put(attributeKey, String.Empty);
            UserPreference[] prefs = this.GetPreferences(toMatch);
            if (prefs != null && prefs.Length > 0)
            {
                return prefs[0];
            }

            return null;
        }

        /// <summary>
        /// Search through the XmlDocument to match UserPreferences from the UserPreference list
        /// agains the toMatch UserPreference.  
        /// </summary>
        private UserPreference[] GetPreferences(UserPreference toMatch)
        {
            List<UserPreference> preferenceList = new List<UserPreference>();
            GetPreferences(document.DocumentElement, toMatch, preferenceList);
            return preferenceList.ToArray();
        }

        /// <summary>
        /// Searches depth first, but only descends into children whose name equals the type, so a
        /// match nested under a different element is never found.
        /// </summary>
        static private void GetPreferences(XmlNode parentNode, UserPreference toMatch, List<UserPreference> preferenceList)
        {
            // return immediately if the parent is null
            if (parentNode == null)
            {
                return;
            }

            // iterate over the child nodes of the parent under consideration.
            XmlNodeList children = parentNode.ChildNodes;
            if (children != null)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    XmlNode child = children[i];
                    if (child.Name.Equals(toMatch.Type))
                    {
                        bool matchId = toMatch.Id != null;
                        List<String> keyNames = new List<String>(toMatch.GetAllPropertyNames());
                        bool matchAttr = keyNames.Count > 0;
                        bool matchFound = true;

                        // With neither an id nor a key given, every node of the type matches.
                        matchFound = !matchId && !matchAttr;

                        // If neither id property nor another key property is specified to match, then
                        // collect all of the UserPreferences found in the configuration.
                        if (!matchFound)
                        {
                            XmlAttributeCollection attrs = child.Attributes;

                            if (attrs != null)
                            {
                                // If the UserPreferences id property is specified to match
                                // then match the given id with the id in the XmlDocument
                                if (matchId)
                                {
                                    // attempt to find the node with the 'id' attribute matching the preference id
                                    XmlAttribute idAttr = attrs[PreferenceConstants.ID];
                                    // Either condition is enough: a node matches if its id is
                                    // equal or if it has any of the given keys.
                                    if (idAttr != null && (idAttr.Value.Equals(toMatch.Id)))
                                    {
                                        matchFound = true;
                                    }
                                }

                                // If another UserPreferences key property is specified to match
                                // then match the given key property with the key property in the XmlDocument
                                if (matchAttr)
                                {
                                    foreach (String key in keyNames)
                                    {
                                        XmlAttribute attr = attrs[key];
                                        if (attr != null)
                                        {
                                            matchFound = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if (matchFound)
                        {
                            UserPreference childPref = CreateUserPreference(child);
                            preferenceList.Add(childPref);
                        }

                        // handle the next level of children, call recursively
                        GetPreferences(children[i], toMatch, preferenceList);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the given key to the given value, in place, on the UserPreference of the given
        /// type that holds the key (creating it when missing) and saves the preferences.
        /// </summary>
        /// <param name="repositoryPreferences">The preferences store to update</param>
        /// <param name="type">The type of the UserPreference to set</param>
        /// <param name="key">The property key to set</param>
        /// <param name="value">The value to store</param>
        public static void SetPreference(UserPreferences repositoryPreferences, String type, String key, String value)
        {
            // The other preferences of the type are kept: only the node holding the key changes.
            UserPreference srcPref = GetPreference(repositoryPreferences, type, key, value);
            srcPref.Put(key, value);
            ((XmlElement)repositoryPreferences.document.DocumentElement.SelectSingleNode(".//" + type + "[@" + key + "]")).SetAttribute(key, value);
            repositoryPreferences.Save();
        }

        /// <summary>
        /// Remove all preferences in the preferences file.
        /// </summary>
        public void Clear()
        {
            // Removes the declaration and root element as well, so the document has no
            // DocumentElement until it is rebuilt.
            document.RemoveAll();
        }

        /// <summary>
        /// This method should be called to Save the configuration file.
        /// </summary>
        public void Save()
        {
            // Uses the static instance lock, so saves of different files are serialized with each
            // other and with instance lookup.
            lock (lockInstance)
            {
                manager.Save(document);
            }            
        }

        public string GetPreferencesFolder()
        {
            return manager.PreferencesFolder;
        }

        #region Data

        private XmlDocument document;
        private PreferencesPersistenceManager manager;
        private string preferenceGroupName;

        private static object lockInstance = new object();
        private static object lockData = new object();

        // instances share the same process-level XmlDocument object that can be updated by
        // client code.  The object can be synchronized over threads, but not over processes.
        private static Dictionary<String, UserPreferences> instanceMap = new Dictionary<String, UserPreferences>();
        #endregion
    }
}
