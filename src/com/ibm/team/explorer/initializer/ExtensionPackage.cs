/*
 * Provides a lazily created singleton whose only work is registering an
 * IconOverlaySelfCheckHandler with the shared SelfCheckHandlerRegistry. A lock guards creation, so
 * concurrent first accesses build just one instance.
 */
using com.ibm.team.foundation.core.explorer.registry;
using com.ibm.team.explorer.extensions.iconoverlay;


namespace com.ibm.team.explorer.initializer
{
    public sealed class ExtensionPackage
    {
        #region Singleton Members
        private static ExtensionPackage defaultInstance = null;
        /// This is the singleton access method.
        public static ExtensionPackage DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ExtensionPackage();
                    }
                    return defaultInstance;
                }
            }
        }
        #endregion

        private ExtensionPackage()
        {
            // Runs once, because the constructor is private and is reached only from
            // DefaultInstance when no instance exists yet.
            SelfCheckHandlerRegistry.DefaultInstance.Register(new IconOverlaySelfCheckHandler());
        }

        static private object LockObject = new object();
    }
}
