namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Application data folder used by the Visual Studio client to store its preferences
    /// </summary>
    public class VisualStudioApplicationPreferencesStore : IApplicationPreferencesStore
    {
        public string ApplicationDataFolder
        {
            get
            {
                return @"IBM\Rational\Team Concert Client\";
            }
        }

        public string PreferencesSubFolder
        {
            // Null means no subfolder: preferences sit in the folder's "preferences" directory.
            get { return null; }
        }
    }
}
