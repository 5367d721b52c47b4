/*
 * Points the shared client environment at the shell. Constructing any subclass instance sets the
 * client context to SHELL and installs the shell's install-registry provider and preferences
 * store. The work runs under a static lock, so concurrent constructions do not interleave their
 * checks and assignments.
 */
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.client;

namespace com.ibm.team.foundation.core.explorer.client
{
	public class CoreEnvironmentInitializer
    {
        private static object LockInstance = new object();

		protected CoreEnvironmentInitializer()
        {
            try
            {
                System.Threading.Monitor.Enter(LockInstance);
                ClientEnvironment.ClientContext = ClientContext.SHELL;

                //The platform needs to initialize with the winexplorer install regsitry information
                if (ClientEnvironment.CurrentApplicationInstallRegistry == null || !(ClientEnvironment.CurrentApplicationInstallRegistry is WinExplorerInstallRegistryProvider))
                {
                    // Replaced only when missing or of another type, so repeated construction
                    // keeps an existing provider instance instead of creating a new one.
                    ClientEnvironment.CurrentApplicationInstallRegistry = new WinExplorerInstallRegistryProvider();
                }

                //The platform needs to initialize with the winexplorer preferences store
                if (ClientEnvironment.CurrentApplicationPreferencesStore == null || !(ClientEnvironment.CurrentApplicationPreferencesStore is WinExplorerApplicationPreferenceStore))
                {
                    ClientEnvironment.CurrentApplicationPreferencesStore = new WinExplorerApplicationPreferenceStore();
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(LockInstance);
            }
        }
    }
}
