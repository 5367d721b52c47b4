using System;
using com.ibm.team.foundation.core.explorer.preferences;
using Tests.core;
using Xunit;

namespace Tests.explorer
{
    // The console's check-in policies and compare tool pages edit the shell preferences and store
    // them with StoreCheckInPolicies and StoreExternalCompareEditor; the next start reads them back.
    // The pages are WPF, so this runs the stores and the reload below them.
    [Collection(RepositoryClientCollection.Name)]
    public class ConsolePreferencesTests
    {
        [Fact]
        public void StoredPoliciesAndCompareToolAreReadBackButBasicModeStoresNoPolicies()
        {
            string file = "explorer-test-" + Guid.NewGuid().ToString("N") + ".prefs";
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
            var compare = console.GetExternalEditorPreferences();
            compare.UseExternalEditor = true;
            compare.CurrentToolName = compare.KDiff3Preferences.Name;
            console.StoreExternalCompareEditor();

            var next = new RTCShellPreferencesManager(file);
            Assert.True(next.GetCheckInPolicies().AutoCheckIn);
            Assert.Equal(7, next.GetCheckInPolicies().NumberOfFilesExceeds);
            Assert.True(next.GetExternalEditorPreferences().UseExternalEditor);
            Assert.Equal(compare.KDiff3Preferences.Name, next.GetExternalEditorPreferences().CurrentTool.Name);
        }
    }
}
