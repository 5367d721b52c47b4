using com.ibm.team.foundation.core.client;

namespace com.ibm.team.foundation.core.explorer.client
{
    /// <summary>
    /// Application data folder used by the shell to store its preferences
    /// </summary>
    public class WinExplorerApplicationPreferenceStore : IApplicationPreferencesStore
    {
        public string ApplicationDataFolder
        {
            get
            {
                return @"IBM\Rational\Team Concert Shell\";
               
            }
        }

        public string PreferencesSubFolder
        {
            // Null means no subfolder: preferences sit directly in ApplicationDataFolder.
            get { return null; }
        }
    }
}
