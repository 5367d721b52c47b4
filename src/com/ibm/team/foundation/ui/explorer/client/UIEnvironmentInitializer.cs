/*
 * Provides a lazily created, process-wide initializer whose construction makes sure the shared
 * client UI provider is a WinExplorerClientUIProvider. Instance and the constructor take the same
 * lock, so concurrent first calls create one initializer, and the provider is swapped after the
 * base CoreEnvironmentInitializer constructor has run.
 */
using System;
using com.ibm.team.foundation.core.explorer.client;
using com.ibm.team.foundation.ui.client;

namespace com.ibm.team.foundation.ui.explorer.client
{
    public class UIEnvironmentInitializer : CoreEnvironmentInitializer
    {
        /// <summary>
        /// Thread safety for singleton
        /// </summary>
        private static Object LockInstance = new System.Object();

        #region Static Members
        private static UIEnvironmentInitializer instance = null;

        /// <summary>
        /// Instantiates the initializer singleton upon the first use.
        /// </summary>
        public static UIEnvironmentInitializer Instance 
        {
            get
            {
                // Locking on every read makes the null check and the creation atomic, and because
                // C# locks are reentrant the constructor's nested lock on the same object does not
                // deadlock.
                lock (LockInstance)
                {
                    if (instance == null)
                    {
                        instance = new UIEnvironmentInitializer();
                    }
                    return instance;
                }
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        protected UIEnvironmentInitializer() : base()
        {
            lock (LockInstance)
            {
                // The as-cast yields null both when no provider is set and when a provider of
                // another type is set, so both are replaced, while an existing
                // WinExplorerClientUIProvider is kept.
                if (ClientUIEnvironment.CurrentClientUIProvider as WinExplorerClientUIProvider == null)
                {
                    ClientUIEnvironment.CurrentClientUIProvider = new WinExplorerClientUIProvider();
                }
            }
        }
    }
}
