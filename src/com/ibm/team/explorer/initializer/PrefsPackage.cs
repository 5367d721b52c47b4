/*
 * Lazily creates a singleton whose constructor prepares the UI environment and sets the client's
 * mode of operation from the shell preferences. A lock guards creation, so concurrent first
 * accesses build only one instance.
 */
using System;

using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.ui.explorer.client;


namespace com.ibm.team.explorer.initializer
{
    public sealed class PrefsPackage
    {
        #region Singleton Members
        private static PrefsPackage _defaultInstance = null;
        private static readonly object LockObject = new Object();

        /// This is the singleton access method.
        public static PrefsPackage DefaultInstance
        {

            get
            {
                lock (LockObject)
                {
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new PrefsPackage();
                    }
                    return _defaultInstance;
                }
            }
        }

        #endregion

        private PrefsPackage()
        {
            // Only reading Instance matters here; the value is unused.
            var x = UIEnvironmentInitializer.Instance;

            RTCShellPreferencesManager shellPrefs = RTCShellPreferencesManager.DefaultInstance;
            // When the shell preferences report basic mode, the mode becomes
            // ModeOfOperation.BASIC; otherwise it becomes EXPERIENCED.
            if (shellPrefs.IsBasicMode())
                ClientEnvironment.ModeOfOperation = ModeOfOperation.BASIC;
            else
                ClientEnvironment.ModeOfOperation = ModeOfOperation.EXPERIENCED;
            
            // This singleton is obtained after the mode has been set, and its value is discarded.
            var g = ShellModeEventsHandler.DefaultInstance;
        }
    }
}
