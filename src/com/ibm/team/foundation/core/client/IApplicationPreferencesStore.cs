namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Uniform interface to access the preference store per application.
    /// All the preferences are under AppData\Roaming\<Supplied Installation folder name>
    /// </summary>
    public interface IApplicationPreferencesStore
    {
        /// <summary>
        /// Folder for the application data. Normally, AppData\Roaming\<Installation Folder>
        /// </summary>
        string ApplicationDataFolder { get; }
        
        /// <summary>
        /// Set of preferences are generally kept under a separate sub folder. This returns this folder path
        /// </summary>
        string PreferencesSubFolder { get; }
    }
}
