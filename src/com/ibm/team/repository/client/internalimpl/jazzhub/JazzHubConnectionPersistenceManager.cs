/*
 * Stores JazzHub connection settings in a user preferences file, one entry per repository URI
 * under the jazzhub node, holding autologin, savepassword, an encrypted password and username.
 * Loading rebuilds each entry into a JazzHubConnectionInfo and hands it to the owning client's
 * CreateNewJazzHubConnection. That call caches the connection and writes it back through
 * StoreRepository. StoreRepository inserts or updates one entry, and it and both remove methods
 * save the file right after changing it. Authentication type is not stored, so loaded entries get
 * NORMAL.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.jazzhub;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.client.internalimpl.jazzhub
{
    public class JazzHubConnectionPersistenceManager
    {
        private string fileName;
        /// <summary>
        /// Used by the internal constructor that the client calls.
        /// </summary>
        private string DEFAULT_REPOSITORY_PREFS = "jazzhub.prefs";
        
        private UserPreferences jazzHubConnectionPreferences;
        private string REPOSITORY = "jazzhub";
        private string SAVEPASSWORD = "savepassword";
        private string AUTOLOGIN = "autologin";
        private string PASSWORD = "password";
        private string USERNAME = "username";
        
        private JazzHubConnectionClient jazzhubConnectionClient;

        internal JazzHubConnectionPersistenceManager(JazzHubConnectionClient client)
        {
            fileName = DEFAULT_REPOSITORY_PREFS;
            jazzhubConnectionClient = client;
            InitializePreferences(fileName);
        }

        private void InitializePreferences(string fileName)
        {
            jazzHubConnectionPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        /// <summary>
        /// Same as the internal constructor, but reads a caller-chosen preferences file instead of
        /// jazzhub.prefs.
        /// </summary>
        public JazzHubConnectionPersistenceManager(string fileName, JazzHubConnectionClient client)
        {
            this.fileName = fileName;
            jazzhubConnectionClient = client;
            InitializePreferences(fileName);
        }
        
        internal ITeamRepository[] LoadJazzHubConnectionsFromPreferences()
        {
            // Each preference is one connection, and its Id is the repository URI.
            UserPreference[] preferences = jazzHubConnectionPreferences.GetPreferences(REPOSITORY);
            List<ITeamRepository> connections = new List<ITeamRepository>(preferences.Length);
            for (int i = 0; i < preferences.Length; i++)
            {
                // Errors are caught per entry, so a bad entry is logged and skipped while the
                // others still load.
                try
                {
                    JazzHubConnectionInfo connectionInfo = new JazzHubConnectionInfo();

                    // Boolean.Parse accepts "True" or "false" in any letter case. Text such as
                    // "yes" throws FormatException, and a null value throws ArgumentNullException,
                    // which the ArgumentException clause catches.
                    connectionInfo.AutoLogin = Boolean.Parse(preferences[i].Get(AUTOLOGIN));
                    connectionInfo.SavePassword = Boolean.Parse(preferences[i].Get(SAVEPASSWORD));
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.NORMAL;
                    if (connectionInfo.SavePassword)
                    {
                        // The password is decrypted only when savepassword parsed as true;
                        // otherwise it is left unset.
                        connectionInfo.Password = DataEncryption.DecryptRijndael(preferences[i].Get(PASSWORD));
                    }
                    connectionInfo.LoginDisplayName = preferences[i].Get(USERNAME);
                    connectionInfo.RepositoryURI = preferences[i].Id;

                    // Goes back through the client, which re-stores the entry and saves, so
                    // loading N entries saves the file N times. A repeated URI updates the earlier
                    // connection instead of adding a second one.
                    ITeamRepository conn = jazzhubConnectionClient.CreateNewJazzHubConnection(connectionInfo);
                    connections.Add(conn);
                }
                catch (FormatException e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Could not restore JazzHub Connection {0}: {1}", preferences[i].Id, e));
                }
                catch (ArgumentException e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Could not restore JazzHub Connection {0}: {1}", preferences[i].Id, e));
                }
                catch (OverflowException e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Could not restore JazzHub Connection {0}: {1}", preferences[i].Id, e));
                }
            }
            // The client's constructor discards this array because the connections are already in
            // its cache.
            return connections.ToArray();
        }
        
        public bool GetSavePassword(String repositoryURI)
        {
            UserPreference userPref = jazzHubConnectionPreferences.GetPreferences(REPOSITORY, repositoryURI);
            // Unlike loading, a malformed value is not caught here, so the exception reaches the
            // caller.
            bool savePassword = Boolean.Parse(userPref.Get(SAVEPASSWORD));
            return savePassword;
        }

        public bool GetAutoLogin(String repositoryURI)
        {
            UserPreference userPref = jazzHubConnectionPreferences.GetPreferences(REPOSITORY, repositoryURI);
            bool autoLogin = Boolean.Parse(userPref.Get(AUTOLOGIN));
            return autoLogin;
        }

        public void StoreRepository(ITeamRepository repository)
        {
            ConnectionInformation conn = repository.ConnectionInfo;
            // A null result means this URI was never stored, so a new entry is created under it as
            // Id.
            UserPreference pref = jazzHubConnectionPreferences.GetPreferences(REPOSITORY, conn.RepositoryURI);

            bool isNew = (pref == null);

            if (isNew)
            {
                pref = new UserPreference(REPOSITORY, conn.RepositoryURI);
            }

            pref.Put(AUTOLOGIN, conn.AutoLogin.ToString());
            pref.Put(SAVEPASSWORD, conn.SavePassword.ToString());
            // Turning SavePassword off clears a password stored earlier. A null result from
            // encryption leaves any previous value in place.
            if (conn.SavePassword)
            {
                String encryptedPassword = DataEncryption.EncryptRijndael(conn.Password);
                if (encryptedPassword != null)
                {
                    pref.Put(PASSWORD, encryptedPassword);
                }
            }
            else
            {
                pref.Remove(PASSWORD);
            }
            // The URI is not stored as a value; it is the entry's Id.
            pref.Put(USERNAME, conn.LoginDisplayName);
            // New and existing entries both go through UpdatePreference and are then written at
            // once by Save.
            jazzHubConnectionPreferences.UpdatePreference(pref);
            jazzHubConnectionPreferences.Save();
        }

        public void RemoveJazzHubConnection(ITeamRepository repository)
        {
            ConnectionInformation conn = repository.ConnectionInfo;
            // Removes only the stored entry and leaves the client's cached connection in place.
            jazzHubConnectionPreferences.RemovePreference(REPOSITORY, conn.RepositoryURI);
            jazzHubConnectionPreferences.Save();
        }

        public void DeletePreferences()
        {
            // Clears every stored connection, then saves so the file reflects the empty state.
            jazzHubConnectionPreferences.DeletePreferences();

            jazzHubConnectionPreferences.Save();
        
        }
    }
}
