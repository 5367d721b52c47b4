using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AboutHelpApplication.data;
using com.ibm.team.foundation.ui.explorer.client;
using com.ibm.team.foundation.core.explorer.registry;
using com.ibm.team.foundation.core.status;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.explorer.events;
using System.IO;
using com.ibm.team.foundation.ui.explorer.utils;
using System.Diagnostics;
using com.ibm.team.foundation.ui.explorer.utils.interop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui;
using System.Windows;
using Microsoft.Win32;
using AboutHelpApplication.resources;
using System.Windows.Threading;

namespace AboutHelpApplication
{
    class Handler : UIEnvironmentInitializer
    {
        public const String TeamConcertShellGuid = "{1632EAAE-5B6A-4861-AE2E-90BA389AF9BC}";
        public const string MSSupportLink = "http://support.microsoft.com/kb/927388"; //$NON-NLS-1$

        private const string WinshellRegKey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\IBM\\RTC Winshell Client"; //$NON-NLS-1$

        private static object LockObj = new object();
        private static Handler defaultInstance = null;

        /// <summary>
        /// a singleton instance of Handler
        /// </summary>
        public static Handler DefaultInstance
        {
            get
            {
                // The lock covers only creation; returning the field outside it is fine because it
                // never changes once set.
                lock (LockObj) //to make it thread-safe
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new Handler();
                    }
                }

                return defaultInstance;
            }
        }

        /// <summary>
        /// Opens the RTC user guide
        /// </summary>
        internal void OpenUserGuide()
        {
            OpenWebLink("https://community.example/wiki/bin/view/Main/WindowsExplorerIntegrationUsageGuide"); //$NON-NLS-1$
            
        }

        /// <summary>
        /// Open online help
        /// </summary>
        internal void OpenOnlineHelp()
        {
            OpenWebLink(WinExplorerWebLinks.HELP_LINK);
        }

        /// <summary>
        /// Open forum isntances of RTC
        /// </summary>
        internal void OpenForumLink()
        {
            OpenWebLink("http://community.example/forums"); //$NON-NLS-1$
        }

        /// <summary>
        /// Launch control panel UI
        /// </summary>
        internal void OpenTeamConcertShell()
        {
            ShellBrowserUtils.OpenShellControlPanel(TeamConcertShellGuid);
        }

        /// <summary>
        /// Open a link to a knowledge base article from Microsoft
        /// </summary>
        internal void OpenMSSupportLink()
        {
            // Like the other links, this opens through the current web UI provider, not the system
            // browser directly.
            string contextMenu = MSSupportLink;	
            OpenWebLink(contextMenu);
        }

        /// <summary>
        /// Open report bug page
        /// </summary>
        internal void OpenReportBugLink()
        {
            OpenWebLink("https://community.example/web/projects/Rational%20Team%20Concert#action=com.ibm.team.workitem.newWorkItem"); //$NON-NLS-1$
        }

        /// <summary>
        /// does self-check and returns result
        /// </summary>
        /// <returns></returns>
        internal List<SelfCheckDataObject> GetSelfCheckResult()
        {
            CategoryStatus[] cs = SelfCheckHandlerRegistry.DefaultInstance.RunHandlers();
            return SelfCheckDataObject.ConvertStatuses(cs);
                            
        }

        /// <summary>
        /// Updates Registry to enable pending changes filer
        /// </summary>
        /// <returns></returns>
        internal bool RunEnablePCBatFile()
        {
            // Get the batch file within the winshell directory.
            string location = DefaultInstance.GetType().Assembly.Location;
            // The directory is everything before the last backslash of the assembly path; a path
            // without a backslash makes LastIndexOf return -1 and Substring throw.
            string dir = location.Substring(0, location.LastIndexOf('\\'));
            
            // Invoke the batch file. Wait for it to finish silently.
            Process p = new Process();
            // The batch file is resolved relative to WorkingDirectory, so it must sit beside this
            // assembly.
            p.StartInfo = new ProcessStartInfo { FileName = "enable_pending_changes.bat", WorkingDirectory = dir };
            p.Start();
            // Blocks the caller until the batch file exits, and the method returns true only when
            // the exit code is zero.
            p.WaitForExit();
            return p.ExitCode == 0;
        }

        private void OpenWebLink(String uri)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(uri);
        }

        /// <summary>
        /// Get client product build id
        /// </summary>
        /// <returns></returns>
        internal String GetProductBuildId()
        {
            String bulidId = String.Empty;
            try
            {
                // Here base.GetType() is this runtime type, so this resolves the same assembly
                // folder as the pending-changes batch lookup.
                string location = base.GetType().Assembly.Location;
                string dir = location.Substring(0, location.LastIndexOf('\\'));
                string filepath = dir + @"\buildid.txt";//$NON-NLS-1$
                try
                {
                    using (FileStream f = File.OpenRead(filepath))
                    {
                        // Only the first 100 bytes are read, so a longer build id is cut short; a
                        // shorter file yields just the bytes actually read.
                        byte[] array = new byte[100];
                        int readcount = f.Read(array, 0, 100);
                        // Decoding as ASCII turns any non-ASCII byte into '?', and trailing
                        // newlines from the file are kept.
                        bulidId = System.Text.Encoding.ASCII.GetString(array, 0, readcount);
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Exception(ex);
                }
            }
            catch (Exception ex)
            {
                // Any failure is traced and an empty build id is returned instead of an exception.
                RTCTrace.Exception(ex);
            }
            return bulidId;
        }

        /// <summary>
        /// Get client product build date and time
        /// </summary>
        /// <returns></returns>
        internal String GetProductBuildDateTime()
        {
            string date = GetProductInstallDate();
            string time = GetProductInstallTime();
            // Date and time are joined with no separator, and either part is empty when its
            // registry value is missing.
            return date + time;
        }

        /// <summary>
        /// Explicitly fires ModeChangeEvent, the next available time. 
        /// This event triggers all the event handlers that are related to mode change
        /// </summary>
        internal void FireSwitchModeEvent(DependencyObject parent)
        {
            ProgressMonitorDialog pm = new ProgressMonitorDialog(parent, AboutHelpApplicationResources.SWITCH_MODE);

            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(pm);
            // The switch cannot be cancelled, so the completion callback is not expected to see
            // isCancelled set.
            operationRunner.CanCancel = false;
            operationRunner.IsBlocking = true;

            operationRunner.Run(
                (object inparms, IProgressMonitor monitor) =>
                {
                    // Runs under the progress dialog's monitor; the input object is passed back
                    // unchanged because no result is needed.
                    ShellModeEventsMediator.DefaultInstance.OnModeChange(monitor);
                    return inparms;
                },
                new object(),
                (object inparms, object outparms, bool isCancelled, Exception exp) =>
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    // Errors from the mode change are only traced, not shown to the user.
                    if (exp != null)
                    {
                        RTCTrace.Exception(exp);
                    }
                });
        }

        /// <summary>
        /// Reads registry to get product installed version
        /// </summary>
        /// <returns></returns>
        public string GetProductInstalledVersion()
        {
            return ReadRegKey(WinshellRegKey, "Version"); //$NON-NLS-1$
        }

        private string GetProductInstallDate()
        {
            return ReadRegKey(WinshellRegKey, "Date"); //$NON-NLS-1$
        }

        private string GetProductInstallTime()
        {
            return ReadRegKey(WinshellRegKey, "Time"); //$NON-NLS-1$
        }

        private string ReadRegKey(String key, String name)
        {
            string res = string.Empty;
            Object o = null;
            try
            {
                // Registry.GetValue returns null when the key is absent and the default (empty
                // string) when only the value is absent.
                o = Registry.GetValue(key, name, String.Empty);
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
            finally
            {
                // The result is set in finally so both missing and failing reads come back as an
                // empty string, never null.
                res = o != null ? o.ToString() : String.Empty;
            }
            return res;
        }

    }
}
