/*
 * Runs the one-time startup sequence for the explorer integration inside the first call to
 * DefaultInstance, while the lock is held. It touches each package singleton in a fixed order.
 * Preferences come first, then extensions, work items and SCM, then the shell notifier, the SCM
 * work-item package and the feature manager. Later calls skip that sequence but still reapply the
 * UI language from preferences.
 */
using System;
using System.Diagnostics;

using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.client;


namespace com.ibm.team.explorer.initializer
{
    sealed class PackageInitializerHelper
    {
        #region Singleton Members
        private static readonly Object LockObj = new Object();
        private static PackageInitializerHelper _defaultInstance = null;

        /// This is the singleton access method.
        public static PackageInitializerHelper DefaultInstance
        {
            get
            {
                lock (LockObj)
                {
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new PackageInitializerHelper();
                        
                        // PrefsPackage's constructor obtains UIEnvironmentInitializer.Instance and
                        // sets ClientEnvironment.ModeOfOperation, so it has to run before the
                        // language call below.
                        var prefsP = PrefsPackage.DefaultInstance;
                        
                        //We should always call this after the UIEnvironment is set up
                        com.ibm.team.foundation.ui.explorer.threading.ThreadUtils.SetUILanguageFromPreferences();

                        var extP = ExtensionPackage.DefaultInstance;
                        var wiP = WorkItemPackage.DefaultInstance;
                        var scmP = ScmPackage.DefaultInstance;

                        try
                        {
                        	var shellNotificationHandler = com.ibm.team.explorer.notification.ShellNotificationHandler.DefaultInstance;
                            // Installs the shell notification handler as the notification provider
                            // unless a provider of that type is already set; a provider of any
                            // other type is replaced.
                            if (ClientEnvironment.CurrentINotificationProvider == null ||
                                    !(ClientEnvironment.CurrentINotificationProvider is com.ibm.team.explorer.notification.ShellNotificationHandler))
                            {
                                com.ibm.team.foundation.core.client.ClientEnvironment.CurrentINotificationProvider = shellNotificationHandler;

                            }
                        }
                        catch (Exception ex)
                        {
                            // The failure is traced at Error level, which RTCTrace.Msg writes
                            // whatever the switch levels are, and startup goes on with the
                            // remaining packages.
                            com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, "WinExplorerInitializer: Unable to start up the shell notifier " + ex);
                        }
                        com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Info, "WinExplorerInitializer: Started up the shell notifier ");                        
                        
                        var scmWIP = ScmWorkItemPackage.DefaultInstance;
                        // Each first initialization sets a new WinExplorerFeatureManager,
                        // overwriting any feature manager already held by ClientEnvironment.
                        ClientEnvironment.FeatureManager = new WinExplorerFeatureManager();
                    }
                    // This sits outside the if, so every access, not just the first, reapplies the
                    // UI language from the current preferences.
                    com.ibm.team.foundation.ui.explorer.threading.ThreadUtils.SetUILanguageFromPreferences();
                    return _defaultInstance;
                }
            }
        }
        #endregion

        private PackageInitializerHelper()
        {
        }
    }
}
