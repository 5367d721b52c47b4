/*
 * Keeps the TLS 1.1 and TLS 1.2 enabled flags in the "security.prefs" user preferences file and
 * mirrors them into ClientEnvironment's preference provider. The single instance is built on the
 * first use of Instance. It loads the file, fetches or creates one node per version with id "1",
 * copies their parsed flags into the provider and subscribes to CoreEventsMediator's
 * SecurityPreferenceChanged event. Each such event rewrites the matching node's "enabled" value
 * and saves the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.preferences.args;

namespace com.ibm.team.repository.client.internalimpl
{
    public class SecurityPreferenceManager
    {
        private readonly com.ibm.team.foundation.core.preferences.UserPreferences securityPreferences;
        /// <summary>
        /// The node references are kept for the instance's lifetime, so later changes go to the
        /// same node objects that were read at startup.
        /// </summary>
        private com.ibm.team.foundation.core.preferences.UserPreference tls11Node;
        private com.ibm.team.foundation.core.preferences.UserPreference tls12Node;

        // storage file name
        private const string DEFAULT_FILE_NAME = "security.prefs";

        // top level node names
        private const string TLS11 = "tls11";
        private const string TLS12 = "tls12";

        // nodes
        private const string ENABLED = "enabled";
        private const string DEFAULT_ID = "1";

        // lock for thread safe singleton 
        private static object lockClass = new object();

        // class instance
        private static SecurityPreferenceManager instance;
        public static SecurityPreferenceManager Instance
        {
            get
            {
                // The lock covers both the null check and the construction. Concurrent first
                // callers therefore share one instance, and the constructor, with its event
                // subscription, runs once.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new SecurityPreferenceManager();
                    }
                }
                return instance;
            }
        }

        private SecurityPreferenceManager() : this(DEFAULT_FILE_NAME) { }

        private SecurityPreferenceManager(string fileName) {
            securityPreferences = UserPreferences.GetCurrentPreferences(fileName);
            // Both nodes must exist before IsTlsEnabled reads them; a missing node is created with
            // the provider's DefaultTls value.
            tls11Node = GetRootNode(TLS11);
            tls12Node = GetRootNode(TLS12);

            // set cache from file
            ClientEnvironment.CurrentPreferenceProvider.EnableTls11 = IsTlsEnabled(tls11Node);
            ClientEnvironment.CurrentPreferenceProvider.EnableTls12 = IsTlsEnabled(tls12Node);

            CoreEventsMediator.DefaultInstance.SecurityPreferenceChanged += UpdatePreferenceCache;
        }

        /// <summary>
        /// set TLS enabled status to the pass-in state
        /// </summary>
        /// <param name="tlsNode"></param>
        /// <param name="enabled"></param>
        public void ChangeTlsStatus(UserPreference tlsNode, bool enabled)
        {
            if (securityPreferences != null && tlsNode != null)
            {
                this.UpdateRootElement(tlsNode, enabled);
                securityPreferences.Save();
            }
        }

        /// <summary>
        /// Is the TLS version enabled
        /// </summary>
        /// <returns></returns>
        public bool IsTlsEnabled(UserPreference tlsNode)
        {
            if (securityPreferences != null && tlsNode != null)
            {
                bool enabled;
                string tlsEnabledAttribute = tlsNode.Get(ENABLED);
                // TryParse ignores case and leaves enabled false on a missing or unparsable value.
                // So "True", as written by Convert.ToString(true), reads back as true, while an
                // absent key reads as false.
                bool.TryParse(tlsEnabledAttribute, out enabled);
                return enabled;
            }
            // The provider's DefaultTls decides only when the file or the node could not be
            // loaded.
            return ClientEnvironment.CurrentPreferenceProvider.DefaultTls;
        }

        /// <summary>
        /// Get the specified root node or create one if it doesn't exist
        /// </summary>
        /// <param name="tls"></param>
        /// <returns></returns>
        private UserPreference GetRootNode(string tls)
        {
            UserPreference rootElement = null;
            if (securityPreferences != null)
            {
                // The lookup is by node type and id "1", so each TLS version uses a single node.
                rootElement = securityPreferences.GetPreferences(tls, DEFAULT_ID);
                if (rootElement == null)
                {
                    rootElement = this.AddRootElement(tls, ClientEnvironment.CurrentPreferenceProvider.DefaultTls);
                }
            }
            return rootElement;
        }

        /// <summary>
        /// Updates existing root 
        /// </summary>
        /// <param name="tlsNode"></param>
        /// <param name="enabled"></param>
        private void UpdateRootElement(UserPreference tlsNode, bool enabled)
        {
            // The old entry is removed before the new one is put. UpdatePreference then hands the
            // changed node to the preferences object, and ChangeTlsStatus saves afterwards.
            tlsNode.Remove(ENABLED);
            tlsNode.Put(ENABLED, Convert.ToString(enabled));
            securityPreferences.UpdatePreference(tlsNode);
        }

        /// <summary>
        /// If root node is missing we add a default one
        /// </summary>
        /// <param name="tls"></param>
        /// <param name="enabled"></param>
        /// <returns></returns>
        private UserPreference AddRootElement(string tls, bool enabled)
        {
            UserPreference rootElement = new UserPreference(tls, DEFAULT_ID);
            // Convert.ToString on a bool gives "True" or "False", the form IsTlsEnabled parses
            // back.
            rootElement.Put(ENABLED, Convert.ToString(enabled));
            securityPreferences.AddPreference(rootElement);
            return rootElement;
        }

        /// <summary>
        /// updates the preference cache to the current security preference state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdatePreferenceCache(object sender, EventArgs e)
        {
            // The args are tested by type separately for each version. Any other EventArgs type
            // changes nothing, and a null IsTls11Enabled or IsTls12Enabled value is stored as
            // false.
            if (e is Tls11PreferenceEventArgs)
            {
                Tls11PreferenceEventArgs tls11Event = (Tls11PreferenceEventArgs)e;
                ChangeTlsStatus(tls11Node, tls11Event.IsTls11Enabled ?? false);
            }
            if (e is Tls12PreferenceEventArgs)
            {
                Tls12PreferenceEventArgs tls12Event = (Tls12PreferenceEventArgs)e;
                ChangeTlsStatus(tls12Node, tls12Event.IsTls12Enabled ?? false);
            }
        }
    }
}
