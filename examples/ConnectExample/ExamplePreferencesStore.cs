using System.IO;
using com.ibm.team.foundation.core.client;

namespace ConnectExample
{
    /// <summary>
    /// The host's preferences store: where the client keeps its preferences (the saved
    /// connections among them) and its log. The example keeps them in a folder of its own.
    /// </summary>
    internal sealed class ExamplePreferencesStore : IApplicationPreferencesStore
    {
        private readonly string folder;

        public ExamplePreferencesStore(string folder)
        {
            // The client appends the preferences folder name to this one.
            this.folder = folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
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
