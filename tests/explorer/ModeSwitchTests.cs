using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using Tests.core;
using Xunit;

namespace Tests.explorer
{
    // The console's switch between basic and advanced mode (ControlPanelViewUtils.SwitchMode)
    // stores the new mode, then raises the mode change; the handler the preferences package
    // registers sets the client's mode, which the tray, the console and the "Team" menu follow.
    // The confirmation and progress dialogs are WPF, so this runs the steps below them.
    [Collection(RepositoryClientCollection.Name)]
    public class ModeSwitchTests
    {
        private static void Switch(bool basic)
        {
            RTCShellPreferencesManager.DefaultInstance.HandleShellModeSwitch(basic);
            ShellModeEventsMediator.DefaultInstance.OnModeChange(new NullProgressMonitor());
        }

        [Fact]
        public void SwitchingModeStoresItAndSetsTheClientsMode()
        {
            // The handler the preferences package registers at start-up (the package itself
            // also starts the WPF environment, which Mono lacks).
            var handler = ShellModeEventsHandler.DefaultInstance;
            try
            {
                Switch(true);
                Assert.True(RTCShellPreferencesManager.DefaultInstance.IsBasicMode());
                Assert.Equal(ModeOfOperation.Basic, ClientEnvironment.ModeOfOperation);

                Switch(false);
                Assert.False(RTCShellPreferencesManager.DefaultInstance.IsBasicMode());
                Assert.Equal(ModeOfOperation.Advanced, ClientEnvironment.ModeOfOperation);
            }
            finally
            {
                RTCShellPreferencesManager.DefaultInstance.HandleShellModeSwitch(false);
                ClientEnvironment.ModeOfOperation = ModeOfOperation.Advanced;
            }
        }
    }
}
