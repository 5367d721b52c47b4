/*
 * Starts the work item browser process. Main first sets up logging from the arguments, then, given
 * at least a parent process id and a key, initializes WorkItemBrowserForm with both. Main wraps
 * the form's message loop between BrowserWindowsInterop.Hook and Unhook.
 */
namespace com.ibm.team.workitem.ui.web
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using com.ibm.team.process.ui.web;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.foundation.core.client;

    internal static class WIFormsBrowserProcess
    {
        /// <summary>
        ///   The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Logging is set up first so that the argument count and later messages already use
            // the chosen file prefix and level.
            ConfigureLogger(args);
            RTCTrace.Msg(TraceLevel.Info, "Total number of arguments = " + args.Length);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // With fewer than two arguments no form is created and the process ends after logging.
            if (args.Length > 1)
            {
                RTCTrace.Msg(TraceLevel.Info, "Parent process Id is: " + args[0]);
                RTCTrace.Msg(TraceLevel.Info, "Key is: " + args[1]);
                WorkItemBrowserForm workItemBrowserForm = new WorkItemBrowserForm();     
                workItemBrowserForm.Init(args[0], args[1]);
                RTCTrace.Msg(TraceLevel.Info, "WorkItemBrowserForm Initialization done!");
                BrowserWindowsInterop.Hook();
                Application.Run(workItemBrowserForm);
                // Unhook runs only after Application.Run returns, that is, after the form has
                // closed.
                BrowserWindowsInterop.Unhook();
            }
        }

        /// <summary>
        /// Sets the logger's file name prefix and level from the optional third and fourth
        /// arguments.
        /// </summary>
        static void ConfigureLogger(string[] args)
        {
            //ensure this is always set up
            ClientEnvironment.CurrentApplicationPreferencesStore = new WinFormsApplicationPreferencesStore();
            string tracesFilePrefix;
            TraceLevel traceLevp; 
            if (args.Length > 2)
            {
                tracesFilePrefix = args[2] + "-WIBrowserProcess-" + Process.GetCurrentProcess().Id;
                String traceLevelShortHand = args.Length > 3 ? args[3] : String.Empty;
                // Matching uses the exact, case-sensitive enum names Off, Warning, Info and
                // Verbose; "Error", any other text or a missing fourth argument all fall through
                // to Error.
                if (TraceLevel.Off.ToString().Equals(traceLevelShortHand))
                {
                    traceLevp = TraceLevel.Off;
                }
                else if (TraceLevel.Warning.ToString().Equals(traceLevelShortHand))
                {
                    traceLevp = TraceLevel.Warning;
                }
                else if (TraceLevel.Info.ToString().Equals(traceLevelShortHand))
                {
                    traceLevp = TraceLevel.Info;
                } 
                else if (TraceLevel.Verbose.ToString().Equals(traceLevelShortHand))
                {
                    traceLevp = TraceLevel.Verbose;
                }
                else
                {
                    traceLevp = TraceLevel.Error;
                }                
            }
            else
            {
                // With no prefix argument, the prefix is the current time as yyyyMMdd-HHmm, then
                // "-1", then "WIBrowserProcess-" and the process id.
                string defaultIdPortionTracesFilePrefix = string.Format("{0}-{1}", DateTime.Now.ToString("yyyyMMdd-HHmm"), 1);
                tracesFilePrefix = defaultIdPortionTracesFilePrefix + "WIBrowserProcess-" + Process.GetCurrentProcess().Id;
                traceLevp = TraceLevel.Error;
            }
            com.ibm.team.foundation.core.tracing.Logger.FileNamePrefix = tracesFilePrefix;
            // This sets the logger switch that RTCTrace.Msg also checks, so it can enable messages
            // even when the assembly's own switch is lower.
            com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level = traceLevp;
        }
      
    }
}
