using com.ibm.team.foundation.core.client;

namespace Tests.core
{
    /// <summary>
    /// The application preferences store of the tests: the client keeps its preferences in
    /// "preferences" below the folder, and its log in the folder.
    /// </summary>
    internal sealed class FolderPreferencesStore : IApplicationPreferencesStore
    {
        private readonly string folder;

        /// <param name="folder">An absolute path ending with a separator.</param>
        public FolderPreferencesStore(string folder)
        {
            this.folder = folder;
        }

        public string ApplicationDataFolder
        {
            get { return folder; }
        }

        public string PreferencesSubFolder
        {
            get { return null; }
        }
    }
}
