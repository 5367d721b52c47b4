/*
 * Lazily builds one shared manager whose constructor creates an RTCStartupView; a failure there is
 * traced as an error instead of thrown.
 */
using System.Diagnostics;
using com.ibm.team.explorer.admin;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.explorer.controls;
using System;
using System.Windows.Forms;

namespace com.ibm.team.explorer.extensions.@namespace
{
    class AdminConsoleManager
    {
        private static object lockObj = new object();
        static AdminConsoleManager instance;
        public RTCStartupView StartupView { get; set; }

        public static AdminConsoleManager DefaultInstance
        {
            get
            {
                // Double-checked locking: once the instance exists, the lock is skipped; the inner
                // check stops two threads that both passed this test from each creating one.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new AdminConsoleManager();
                        }
                    }
                }
                return instance;
            }
        }

        internal AdminConsoleManager()
        {
            try
            {
                StartupView = new RTCStartupView();
            }
            catch (Exception ex)
            {
                // The manager is still returned after this, but StartupView stays null, so callers
                // must check it.
                RTCTrace.Msg(TraceLevel.Error, "WinRTCTrayManager: Error creating tray icon " + ex);
            }

        }
    }
}
