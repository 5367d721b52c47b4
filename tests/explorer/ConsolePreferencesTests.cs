using System;
using System.IO;
using com.ibm.team.foundation.core.explorer.preferences;
using Tests.core;
using Xunit;

namespace Tests.explorer
{
    // The console's check-in policies page edits the shell preferences and stores them with
    // StoreCheckInPolicies; the next start reads them back. The page is WPF, so this runs the store
    // and the reload below it.
    [Collection(RepositoryClientCollection.Name)]
    public class ConsolePreferencesTests
    {
        [Fact]
        public void StoredPoliciesAreReadBackButBasicModeStoresNoPolicies()
        {
            string folder = Path.Combine(Path.GetTempPath(), "explorer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "shell.prefs");
            string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            try
            {
                var console = new RTCShellPreferencesManager(file);
                CheckInPolicies policies = console.GetCheckInPolicies();
                policies.AutoCheckIn = true;
                policies.NumberOfFilesExceeds = 7;

                // The basic mode keeps the advanced mode's stored policies untouched.
                console.GetRTCShellModePreferences().IsBasicMode = true;
                console.StoreCheckInPolicies();
                Assert.False(new RTCShellPreferencesManager(file).GetCheckInPolicies().AutoCheckIn);

                console.GetRTCShellModePreferences().IsBasicMode = false;
                console.StoreCheckInPolicies();

                var next = new RTCShellPreferencesManager(file);
                Assert.True(next.GetCheckInPolicies().AutoCheckIn);
                Assert.Equal(7, next.GetCheckInPolicies().NumberOfFilesExceeds);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
                Directory.Delete(folder, true);
            }
        }
    }
}
