using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.web {

    /// <summary>
    /// While hooked, an exception on the UI thread of a browser process goes to the trace log
    /// instead of the Windows Forms error dialog, which the window, embedded in the host's editor,
    /// could not show.
    /// </summary>
    public static class BrowserWindowsInterop {

        public static void Hook() {
            Application.ThreadException += OnThreadException;
        }

        public static void Unhook() {
            Application.ThreadException -= OnThreadException;
        }

        private static void OnThreadException(object sender, ThreadExceptionEventArgs e) {
            RTCTrace.Msg(TraceLevel.Error, "Browser process: unhandled error on the UI thread " + e.Exception);
        }
    }
}
