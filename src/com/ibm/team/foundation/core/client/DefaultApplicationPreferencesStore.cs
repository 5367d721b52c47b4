/*
 * Fallback preference-store settings: a fixed relative data folder ending in a backslash, and a
 * null preferences subfolder.
 */
namespace com.ibm.team.foundation.core.client
{
    public class DefaultApplicationPreferencesStore : IApplicationPreferencesStore
    {

        public string ApplicationDataFolder
        {
            get { return "IBM\\Rational\\Team Concert Client\\"; } 
        }

        public string PreferencesSubFolder 
        { 
            get { return null; }
        }
    }
}
