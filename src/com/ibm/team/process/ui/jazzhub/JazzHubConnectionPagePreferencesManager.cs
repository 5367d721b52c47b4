using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.repository.client.internalimpl.jazzhub;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.jazzhub
{
    /// <summary>
    /// Stores hosted-server URIs and user IDs as "preference" entries whose Id is the value and
    /// whose "type" attribute tells which kind it is.
    /// </summary>
    public class JazzHubConnectionPagePreferencesManager
    {
        private readonly String JAZZHUB_CONNECTIONPAGE_PREFS = "jazzhubconnectionpage.prefs";
        private String fileName;
        private UserPreferences connectionPagePreferences;
        private String PREFERENCE = "preference";
        private String TYPE = "type";
        private String USERID = "userid";
        private String URI = "uri";

        /**
         * Constructor for JazzHubConnectionPagePreferencesManager
         */
        public JazzHubConnectionPagePreferencesManager()
        {
            fileName = JAZZHUB_CONNECTIONPAGE_PREFS;
            InitializePreferences(fileName);
        }

        private void InitializePreferences(String fileName)
        {
            connectionPagePreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        /**
         * Constructor for JazzHubConnectionPagePreferencesManager
         * 
         * @param fileName
         *      The file name of the Preferences file.
         */
        public JazzHubConnectionPagePreferencesManager(String fileName)
        {
            this.fileName = fileName;
            InitializePreferences(fileName);
        }

        /**
         * Gets the Repository URIs stored in the Preferences file. All URIs stored
         * are unique.
         * 
         * @return List of URIs stored
         */
        internal List<String> GetURIs()
        {
            return GetPreferencesOfType(URI);
        }

        /**
         * Gets the User Ids stored in the Preferences file. All User Ids stored are unique.
         * 
         * @return List of User Ids stored
         */
        internal List<String> GetUserIds()
        {
            return GetPreferencesOfType(USERID);
        }

        /**
         * Gets the entries of the required preference type.
         * 
         * @param preferenceType 
         *      Type of preferences required
         * @return List of preferences
         * @see #URI
         * @see #USERID
         */
        internal List<String> GetPreferencesOfType(String preferenceType)
        {
            // Entries without a type attribute are skipped; the order is that returned by
            // GetPreferences.
            UserPreference[] preferences = connectionPagePreferences.GetPreferences(PREFERENCE);
            List<String> preferenceList = new List<String>();
            for (int i = 0; i < preferences.Length; i++)
            {
                String type = preferences[i].Get(TYPE);
                if ((type != null) && (type.Equals(preferenceType)))
                {
                    preferenceList.Add(preferences[i].Id);
                }
            }
            return preferenceList;
        }

        /**
         * Stores an URI provided to this method
         * 
         * @param uri 
         *      String to be stored
         */
        public void StoreURI(String uri)
        {
            StorePreference(uri, URI);
        }

        /**
         * Stores a User Id provided to this method
         * 
         * @param userId 
         *      UserId to be stored
         */
        public void StoreUserId(String userId)
        {
            StorePreference(userId, USERID);
        }

        /**
         * Stores a Preference value in the preference
         * file with the specified type
         * 
         * @param preferenceId 
         *      Preference value
         * @param preferenceType 
         *      Type of preference
         */
        public void StorePreference(String preferenceId, String preferenceType)
        {
            // Storing a value that already exists updates its type rather than adding a second
            // entry, so a value stored as both URI and user ID ends up with the type of the last
            // call.
            UserPreference preference = connectionPagePreferences.GetPreferences(PREFERENCE, preferenceId);
            if (preference == null)
            {
                preference = new UserPreference(PREFERENCE, preferenceId);
            }
            // Every store writes the file, so storing many values causes one save per value.
            preference.Put(TYPE, preferenceType);

            // Update preferences
            connectionPagePreferences.UpdatePreference(preference);

            // Save preferences
            connectionPagePreferences.Save();
        }

        /**
         * Removes a preference from the Preferences file.
         * 
         * @param preferenceId
         *      Preference to be removed
         */
        internal void RemovePreference(String preferenceId)
        {
            // Remove preference
            connectionPagePreferences.RemovePreference(PREFERENCE, preferenceId);
            // Save preferences
            connectionPagePreferences.Save();
        }

        /**
         * Deletes the Preferences data.
         */
        public void DeletePreferences()
        {
            // Clears the Storage for Persisted Preferences
            connectionPagePreferences.DeletePreferences();
            // Save
            connectionPagePreferences.Save();
        }

        /**
         * Clears the Preferences file content and stores existing
         * JazzHubConnections
         */
        public void ClearHistory()
        {
            // Cleared first so that only the currently open connections remain in the history
            // afterwards.
            connectionPagePreferences.ClearPreferences();

            ITeamRepository[] tracConnections = JazzHubConnectionClient.DefaultInstance.GetJazzHubConnnections();
            if (tracConnections != null)
            {
                // The first TeamFoundationException stops storing further connections, but the
                // entries already stored are kept and saved.
                try
                {
                    foreach (ITeamRepository connection in tracConnections)
                    {
                        StoreURI(connection.ConnectionInfo.RepositoryURI);
                        // Connections without a display name contribute only their URI.
                        if (!(String.IsNullOrEmpty(connection.ConnectionInfo.LoginDisplayName)))
                        {
                            StoreUserId(connection.ConnectionInfo.LoginDisplayName);
                        }
                    }
                }
                catch (TeamFoundationException e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("RepositoryConnectionPreferencesManager:Exception writing URI to preferences file: {0}",e.ToString()));
                }
            }
            // Saved even when there were no connections, so clearing alone persists an empty
            // history.
            connectionPagePreferences.Save();
        }
    }
}
