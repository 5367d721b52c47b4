/*
 * Reads and writes Kerberos settings (realm, KDC and configuration file path) in a user
 * preferences file, which is "kerberos_shared.prefs" unless another name is given. Each setting is
 * a key on preference nodes of type "kerberospreference". A store goes to the node with id
 * "kerberos", creating it when it is missing, and saves the file at once. A read scans every node
 * of that type.
 */
using System;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.process.client
{
    public class KerberosPreferencesManager
    {
        private String fileName;
        private string KERBEROS_PREFS = "kerberos_shared.prefs";

        private string CURRENT_KERBEROS_REALM = "currentkerberosrealm";
        private string CURRENT_KERBEROS_KDC = "currentkerberoskdc";
        private string CURRENT_KERBEROS_CONFIG_FILE = "currentkerberosconfigfile";
        private string CURRENT_PREFERENCE = "kerberospreference";
        private string KERBEROS = "kerberos";

        /// <summary>
        /// Loaded once by the constructor; every read, store and delete goes through this object.
        /// </summary>
        private com.ibm.team.foundation.core.preferences.UserPreferences kerberosPreferences;

        public KerberosPreferencesManager()
        {    
            fileName = KERBEROS_PREFS;
            InitializePreferences(fileName);
        }

        private void InitializePreferences(string inputFileName)
        {
            kerberosPreferences = UserPreferences.GetCurrentPreferences(inputFileName);
        }

        public KerberosPreferencesManager(String inputFileName)
        {
            fileName = inputFileName;
            InitializePreferences(inputFileName);
        }

        public String GetCurrentKerberosRealm()
        {
            return this.GetPreference(CURRENT_KERBEROS_REALM);
        }

        public String GetCurrentKerberosKDC()
        {
            return this.GetPreference(CURRENT_KERBEROS_KDC);
        }

        public String GetCurrentKerberosConfigFile()
        {
            return this.GetPreference(CURRENT_KERBEROS_CONFIG_FILE);
        }

        internal String GetPreference(String preferenceType)
        {
            // Nodes are checked in the order GetPreferences returns them, and the first non-empty
            // value wins. Null and empty values are skipped, so the result is null when no node
            // holds a non-empty value.
            foreach (UserPreference preferenceNode in kerberosPreferences.GetPreferences(CURRENT_PREFERENCE))
            {
                if (!(String.IsNullOrEmpty(preferenceNode.Get(preferenceType))))
                {
                    return preferenceNode.Get(preferenceType);
                }
            }
            return null;
        }

        public void StorePreference(String preferenceType, String preferenceValue)
        {
            // The two-argument lookup asks for the node with id "kerberos". When none exists, a
            // new node is built and passed to UpdatePreference before Save writes the file.
            UserPreference preferenceNode = kerberosPreferences.GetPreferences(CURRENT_PREFERENCE, KERBEROS);
            if (preferenceNode == null)
            {
                preferenceNode = new UserPreference(CURRENT_PREFERENCE, KERBEROS);
            }
            preferenceNode.Put(preferenceType, preferenceValue);
            kerberosPreferences.UpdatePreference(preferenceNode);
            kerberosPreferences.Save();
        }

        public void StoreCurrentKerberosRealm(String kerberosRealm)
        {
            // A null argument is stored as an empty string, which GetCurrentKerberosRealm then
            // reads back as null because GetPreference skips empty values.
            if (kerberosRealm == null)
            {
                kerberosRealm = String.Empty;
            }
            this.StorePreference(CURRENT_KERBEROS_REALM, kerberosRealm);
        }

        public void StoreCurrentKerberosKDC(String kerberosKDC)
        {
            if (kerberosKDC == null)
            {
                kerberosKDC = String.Empty;
            }
            this.StorePreference(CURRENT_KERBEROS_KDC, kerberosKDC);
        }

        public void StoreCurrentKerberosConfigFile(String kerberosConfigFile)
        {
            if (kerberosConfigFile == null)
            {
                kerberosConfigFile = String.Empty;
            }
            this.StorePreference(CURRENT_KERBEROS_CONFIG_FILE, kerberosConfigFile);
        }

        public void DeletePreferences()
        {
            // Removes the loaded preferences and saves, so the cleared state is written to the
            // file.
            kerberosPreferences.DeletePreferences();
            kerberosPreferences.Save();
        }
    }
}
