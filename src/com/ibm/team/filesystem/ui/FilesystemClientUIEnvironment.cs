/*
 * Holds process-wide static slots for the UI services that pending-changes and sandbox code look
 * up, and lets any caller replace one by assigning the property. The sandbox helper, deliver
 * context and pending-changes commands provider getters create a default implementation on first
 * read, so they never return null. The pending-changes view provider and port editor view provider
 * have no default and stay null until assigned. CurrentPendingChangesView is reached only through
 * the view provider, and SyncCache just passes through the client's shared SyncCache.Instance.
 */
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.filesystem.ui.handlers;

namespace com.ibm.team.filesystem.ui
{
    public class FilesystemClientUIEnvironment
    {
        private static com.ibm.team.filesystem.ui.sandboxexplorer.ISandboxHelper sandboxHelper;
        private static com.ibm.team.filesystem.ui.handlers.IDeliverContext deliverContext;
        private static com.ibm.team.filesystem.ui.commands.IPendingChangesCommandsProvider pcCommandProvider;
        private static IPendingChangesViewProvider pendingChangesViewProvider;
        private static AbstractPendingChangesControl pendingChanges;

        public static ISandboxHelper CurrentSandboxHelper
        {
            get
            {
                // Assigning null through the setter does not leave the slot empty, because the
                // next read builds a fresh default again.
                if (sandboxHelper == null)
                {
                    sandboxHelper = new DefaultSandboxHelper();
                }
                return sandboxHelper;
            }

            set
            {
                // Only later reads see the replacement; objects already handed out are kept by
                // their callers.
                sandboxHelper = value;
            }
        }

        public static IDeliverContext CurrentDeliverContext
        {
            get
            {
                if (deliverContext == null)
                {
                    deliverContext = new DefaultDeliverContext();
                }
                return deliverContext;
            }

            set
            {
                deliverContext = value;
            }
        }

        public static IPendingChangesCommandsProvider CurrentPendingChangesCommandsProvider
        {
            get
            {
                if (pcCommandProvider == null)
                {
                    // The same lazy default rule as the two properties above applies here.
                    pcCommandProvider = new DefaultPendingChangesCommandsProvider();
                }
                return pcCommandProvider;
            }

            set
            {
                pcCommandProvider = value;
            }
        }

        public static IPendingChangesViewProvider CurrentPendingChangesViewProvider
        {
            // Unlike the properties above, there is no fallback, so readers must handle null.
            get
            {
                return pendingChangesViewProvider;
            }
            set
            {
                pendingChangesViewProvider = value;
            }
        }

        public static AbstractPendingChangesControl CurrentPendingChangesView
        {
            get
            {
                // Null here means no view provider is registered yet, so callers of
                // CurrentPendingChangesView must check for null too.
                if (pendingChangesViewProvider == null)
                {
                    return null;
                }
                else
                {
                    return pendingChangesViewProvider.GetPendingChangesView();
                }
            }
        }
        /// <summary>
        /// Auto-property with no default, so it is null until some code assigns a provider.
        /// </summary>
        public static IPortEditorViewProvider PortEditorViewProvider { get; set; }

        /// <summary>
        /// The process-wide sync cache of the sandboxes.
        /// </summary>
        public static com.ibm.team.filesystem.client.SyncCache SyncCache
        {
            get
            {
                return com.ibm.team.filesystem.client.SyncCache.Instance;
            }
        }
    }
}
