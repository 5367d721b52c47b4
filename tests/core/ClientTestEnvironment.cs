using System;
using System.IO;
using com.ibm.team.foundation.core.client;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestFramework("Tests.core.ClientTestEnvironment", "Tests")]

namespace Tests.core
{
    /// <summary>
    /// Runs the tests with the client's preferences (saved connections) and log in a folder of
    /// this run, never in the user's folders: before any test it sets the application preferences
    /// store, as a host does before it uses the client; after the run it deletes the folder.
    /// </summary>
    public sealed class ClientTestEnvironment : XunitTestFramework
    {
        /// <summary>The folder of this run (it ends with a separator).</summary>
        public static readonly string DataFolder =
            Path.Combine(Path.GetTempPath(), "TeamClientTests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public ClientTestEnvironment(IMessageSink messageSink)
            : base(messageSink)
        {
            ClientEnvironment.CurrentApplicationPreferencesStore = new FolderPreferencesStore(DataFolder);
            // The runner ends the tests' application domain, or the process when it runs them in
            // its own domain.
            AppDomain.CurrentDomain.DomainUnload -= RemoveFolder;
            AppDomain.CurrentDomain.DomainUnload += RemoveFolder;
            AppDomain.CurrentDomain.ProcessExit -= RemoveFolder;
            AppDomain.CurrentDomain.ProcessExit += RemoveFolder;
        }

        /// <summary>Deletes the folder when the run ends.</summary>
        private static void RemoveFolder(object sender, EventArgs e)
        {
            try
            {
                if (Directory.Exists(DataFolder))
                    Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
