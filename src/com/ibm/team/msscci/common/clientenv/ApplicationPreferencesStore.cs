using com.ibm.team.foundation.core.client;

namespace com.ibm.team.msscci.common.clientenv
{
    /// <summary>
    /// Application data folder of the MS-SCCI provider and its tray applications
    /// </summary>
    public class ApplicationPreferencesStore : IApplicationPreferencesStore
    {
        public string ApplicationDataFolder
        {
            get { return @"MSSCCI Provider\"; }
        }

        public string PreferencesSubFolder
        {
            // Preferences sit directly in ApplicationDataFolder.
            get { return null; }
        }
    }
}
