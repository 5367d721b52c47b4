/*
 * Keeps a history of connection-page values, such as URIs, user IDs, host names, certificate
 * stores and Kerberos settings, in a user preferences file named connectionpage.prefs by default.
 * Each value is stored as a "preference" entry whose ID is the value itself and whose "type"
 * attribute names its category. The typed getters and storers are thin wrappers over
 * GetPreferencesOfType and StorePreference. Every store, removal or delete saves the file at once.
 * ClearHistory empties the history and rebuilds it from the repositories currently defined in the
 * client.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.exception;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;

using com.ibm.team.RTC.NET.diagnostic;

using System.Diagnostics;

namespace com.ibm.team.process.ui.authentication
{
    public class RepositoryConnectionPagePreferencesManager
    {
        private string fileName;
        private UserPreferences connectionPagePreferences;

        private string DEFAULT_SCM_PREFS = "connectionpage.prefs";

        // definitions in the preference file
        private string PREFERENCE = "preference";
        /// <summary>
        /// The attribute that holds the category, whose values are the constants below.
        /// </summary>
        private string TYPE = "type";
        private string HOSTNAME = "hostname";
        private string USERID = "userid";
        private string CERTIFICATESTORE = "certificatestore";
        private string URI = "uri";
        private string KERBEROSREALM = "kerberosrealm";
        private string KERBEROSKDC = "kerberoskdc";
        private string KERBEROSCONFIGFILE = "kerberosconfigfile";

        public RepositoryConnectionPagePreferencesManager()
        {
            fileName = DEFAULT_SCM_PREFS;
            InitializePreferences(fileName);
        }

        private void InitializePreferences(string fileName)
        {
            this.connectionPagePreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        public RepositoryConnectionPagePreferencesManager(string fileName)
        {
            //load the "fileName" file which contains the values to store and show in history dialog
            this.fileName = fileName;
            InitializePreferences(fileName);
        }

        internal List<string> GetHostNames()
        {
            return GetPreferencesOfType(HOSTNAME);
        }

        internal List<string> GetURIs()
        {
            return GetPreferencesOfType(URI);
        }

        internal List<string> GetUserIds()
        {
            return GetPreferencesOfType(USERID);
        }


        internal List<string> GetCertificateStores()
        {
            return GetPreferencesOfType(CERTIFICATESTORE);
        }

        internal List<string> GetKerberosRealms()
        {
            return GetPreferencesOfType(KERBEROSREALM);
        }

        internal List<string> GetKerberosKDCs()
        {
            return GetPreferencesOfType(KERBEROSKDC);
        }

        internal List<string> GetKerberosConfigFiles()
        {
            return GetPreferencesOfType(KERBEROSCONFIGFILE);
        }

        /// <summary>
        /// Scans every "preference" entry and returns the IDs whose type matches exactly, with a
        /// case-sensitive comparison; entries without a type are skipped. Example: entries user1
        /// (type userid) and srv1 (type hostname) yield [user1] for USERID. With no entries the
        /// list is empty.
        /// </summary>
        internal List<string> GetPreferencesOfType(string preferenceType)
        {
            UserPreference[] preferences = this.connectionPagePreferences.GetPreferences(PREFERENCE);

            List<string> returnList = new List<string>();
            for (int i = 0; i < preferences.Length; i++)
            {
                string preferenceValuequery = preferences[i].Get(TYPE);
                if ((preferenceValuequery != null) && preferenceValuequery.Equals(preferenceType))
                {
                    returnList.Add(preferences[i].Id);
                }
            }
            return returnList;
        }

        public void StoreHostName(string hostname)
        {
            StorePreference(hostname, HOSTNAME);
        }

        public void StoreURI(String uri)
        {
            StorePreference(uri, URI);
        }

        public void StoreUserId(string userId)
        {
            StorePreference(userId, USERID);
        }

        public void StoreCertificateStore(string certificateStore)
        {
            StorePreference(certificateStore, CERTIFICATESTORE);
        }

        public void StoreKerberosRealms(string realm)
        {
            StorePreference(realm, KERBEROSREALM);
        }

        public void StoreKerberosKDCs(string kdc)
        {
            StorePreference(kdc, KERBEROSKDC);
        }

        public void StoreKerberosConfigFiles(string configFile)
        {
            StorePreference(configFile, KERBEROSCONFIGFILE);
        }

        /// <summary>
        /// The entry ID is the value, so storing a value that already exists reuses that entry and
        /// overwrites its type. Example: storing srv1 as a user ID and later as a host name leaves
        /// srv1 typed hostname.
        /// </summary>
        public void StorePreference(string preferenceId, string preferenceType)
        {
            UserPreference preferences = this.connectionPagePreferences.GetPreferences(PREFERENCE, preferenceId);
            if (preferences == null)
            {
                preferences = new UserPreference(PREFERENCE, preferenceId);
            }
            preferences.Put(TYPE, preferenceType);

            this.connectionPagePreferences.UpdatePreference(preferences);
            // Saving after each store keeps the file current, at the cost of one write per stored
            // value.
            this.connectionPagePreferences.Save();
        }

        /// <summary>
        /// Removes the entry with that ID, whatever its type.
        /// </summary>
        internal void RemovePreference(string preferenceId)
        {
            this.connectionPagePreferences.RemovePreference(PREFERENCE, preferenceId);
            this.connectionPagePreferences.Save();
        }

        public void DeletePreferences()
        {
            this.connectionPagePreferences.DeletePreferences();
            this.connectionPagePreferences.Save();
        }

        /// <summary>
        /// Rebuilds the history from the repositories the client knows. The URI of each is always
        /// stored, while the user name, certificate location and a non-blank name are stored only
        /// when present.
        /// </summary>
        public void ClearHistory()
        {
            // If the client has no repositories, only the final Save persists the cleared store.
            this.connectionPagePreferences.ClearPreferences();

            ITeamRepository[] userdefinedRepos = TeamRepositoryClient.DefaultInstance.GetTeamRepositories();
            if (userdefinedRepos != null)
            {
                // A TeamFoundationException from any store ends the loop, so later repositories
                // are not recorded; the exception is traced as a warning instead of propagating.
                try
                {
                    foreach (ITeamRepository repo in userdefinedRepos)
                    {
                        StoreURI(repo.ConnectionInfo.RepositoryURI);
                        if (!string.IsNullOrEmpty(repo.ConnectionInfo.UserName))
                        {
                            StoreUserId(repo.ConnectionInfo.UserName);
                        }
                        if (!string.IsNullOrEmpty(repo.ConnectionInfo.CertificateLocation))
                        {
                            StoreCertificateStore(repo.ConnectionInfo.CertificateLocation);
                        }
                        // The Trim check skips whitespace-only names, for example a name of three
                        // spaces.
                        if (!string.IsNullOrEmpty(repo.ConnectionInfo.Name) && repo.ConnectionInfo.Name.Trim().Length != 0)
                        {
                            StoreHostName(repo.ConnectionInfo.Name);
                        }
                    }
                }
                catch (TeamFoundationException exp)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("RepositoryConnectionPreferencesManager:Exception writing URI to preferences file: {0}", exp));
                }
            }

            this.connectionPagePreferences.Save();
        }
    }
}
