/*
 * Starts a Windows Forms browser process from its command-line arguments. Logging is configured
 * first, then the arguments are traced. A browser form is created and run only when at least two
 * arguments arrive: the first is logged as the parent process id and the second as the key, and
 * both are passed to the form's Init. Optional third and fourth arguments give a log file prefix
 * and a trace level name. The interop hook is installed just before the message loop runs and
 * removed after it returns.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Security;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.process.ui.web {
    internal static class WinFormsBrowserProgram {

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] args) {
            // Runs before any trace call so the messages below use the configured prefix and
            // level.
            ConfigureLogger(args);
            RTCTrace.Msg(TraceLevel.Info, "WinFormsBrowserProgram: Starting process, arguments " + (args.Length > 1 ? args[1] : string.Empty));
            RTCTrace.Msg(TraceLevel.Info, "Total number of arguments = " + args.Length);
            RTCTrace.Msg(TraceLevel.Info, "Parent process Id is: " + (args.Length > 0 ? args[0] : string.Empty));
            RTCTrace.Msg(TraceLevel.Info, "Key is: " + (args.Length > 1 ? args[1] : string.Empty));
            if (args.Length > 2) {
                RTCTrace.Msg(TraceLevel.Info, "Log file prefix is: " + args[2]);
                RTCTrace.Msg(TraceLevel.Info, "TraceLevel is: " + (args.Length > 3 ? args[3] : string.Empty));
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // With fewer than two arguments no form is created, and Main returns after only
            // logging.
            if (args.Length > 1) {
                WinFormsBrowserForm form = new WinFormsBrowserForm();
                form.Init(args[0], args[1]);
                RTCTrace.Msg(TraceLevel.Info, "WinFormBrowserForm Initialization done!");

                BrowserWindowsInterop.Hook();
                Application.Run(form);
                BrowserWindowsInterop.Unhook();
            }
        }

        private static void ConfigureLogger(string[] args) {
            ClientEnvironment.CurrentApplicationPreferencesStore = new WinFormsApplicationPreferencesStore();
            string logFilePrefix;
            TraceLevel traceLevel;
            if (args.Length > 2) {
                // For example, arguments "rtc", "1234" and "logs" give the prefix
                // "logs-WinFormProcess-rtc".
                logFilePrefix = args[2] + "-WinFormProcess-" + args[0];
                string traceLevelStr = args.Length > 3 ? args[3] : null;
                // Matching is case-sensitive against the enum names, so "Verbose" selects Verbose,
                // while "verbose" or a missing fourth argument falls through to Error.
                if (TraceLevel.Off.ToString().Equals(traceLevelStr)) {
                    traceLevel = TraceLevel.Off;
                } else if (TraceLevel.Warning.ToString().Equals(traceLevelStr)) {
                    traceLevel = TraceLevel.Warning;
                } else if (TraceLevel.Info.ToString().Equals(traceLevelStr)) {
                    traceLevel = TraceLevel.Info;
                } else if (TraceLevel.Verbose.ToString().Equals(traceLevelStr)) {
                    traceLevel = TraceLevel.Verbose;
                } else // Default to Error 
{
                    traceLevel = TraceLevel.Error;
                }
            } else {
                // Without a supplied prefix, one is built from the local time and this process id;
                // a stamp T and pid 42 give "T-1WinFormProcess-42".
                string currentDateTime = DateTime.Now.ToString("yyyyMMdd-HHmm");
                string number = String.Format("{0}-{1}", currentDateTime, 1);
                logFilePrefix = number + "WinFormProcess-" + Process.GetCurrentProcess().Id;
                traceLevel = TraceLevel.Error;
            }
            Logger.FileNamePrefix = logFilePrefix;
            Logger.DefaultInstance.LastKnownTraceSwitch.Level = traceLevel;
        }
    }

}
