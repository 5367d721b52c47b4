/*
 * Runs a WPF application with no main window that shows a notification-area icon and keeps a
 * registry of client entries that register and unregister over named pipes. At startup it opens an
 * inbound command pipe and starts a background thread that takes one request per connection and
 * parses it into key/value properties. That thread runs register or unregister on the UI thread
 * through the dispatcher, then sends the properties back with a result code on a separate response
 * pipe. Each registered entry appears as a submenu of the tray menu, tagged with its unique id;
 * clicking it forwards a command to that entry's own pipe, or unregisters the entry if its process
 * has ended. When an unregister leaves no entries, the handler loop stops, closes the pipe and
 * asks the UI thread to shut the application down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Threading;

using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.common.clientenv;
using com.ibm.team.msscci.common.ui.dialogs;
using com.ibm.team.msscci.common.ui.tray;
using com.ibm.team.msscci.common.util;
using com.ibm.team.msscci.resources;

using MenuItem = System.Windows.Controls.MenuItem;

namespace com.ibm.team.msscci.tray.application
{
    /// <summary>
    /// Single application object, reached through Instance; the private constructor keeps other
    /// code from creating a second one.
    /// </summary>
    public class MsScciTrayApplication : System.Windows.Application
    {
        /// <summary>
        /// Created lazily on the first read of Instance, which Main performs.
        /// </summary>
        private static MsScciTrayApplication s_instance;
        /// <summary>
        /// Inbound command pipe, created in InitializeServer and used only by the handler thread,
        /// which closes it and sets it to null when its loop ends.
        /// </summary>
        private static NamedPipeServerStream s_namedPipeServerStreamIn;
        /// <summary>
        /// Set by DoDetach on the UI thread when the last entry is removed. HandleRequests checks
        /// it only at the top of each iteration, so the request that set it still gets its response
        /// before the loop ends.
        /// </summary>
        private static bool s_exitFlag;
        /// <summary>
        /// Owns the notify icon; both fields are set to null together in OnExit and when
        /// InitializeNotificationIcon fails.
        /// </summary>
        private System.ComponentModel.Container m_container;
        private NotifyIcon m_notifyIcon;
        /// <summary>
        /// Guards the paired updates of the context menu and m_providers in AddProvider and
        /// RemoveProvider.
        /// </summary>
        private object m_lockObj = new object();
        /// <summary>
        /// Registered entries keyed by unique id; each key has a top-level menu item whose Tag
        /// holds the same id, which is how menu clicks and removals find their entry.
        /// </summary>
        private IDictionary<string, ProviderInfo> m_providers = new Dictionary<string, ProviderInfo>();

        public static MsScciTrayApplication Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new MsScciTrayApplication();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Holds the fields received in a register request exactly as text; ProcessId is parsed
        /// only when the entry's menu item is clicked.
        /// </summary>
        internal class ProviderInfo
        {
            internal ProviderInfo(
                string uniqueId,
                string projectName,
                string clientName,
                string processId,
                string sandboxPath,
                string pipeServerName)
            {
                UniqueId = uniqueId;
                ProjectName = projectName;
                ProcessId = processId;
                ClientName = clientName;
                PipeServerName = pipeServerName;
                SandboxPath = sandboxPath;
            }

            internal string UniqueId { get; set; }

            internal string ProjectName { get; set; }

            internal string ProcessId { get; set; }

            internal string ClientName { get; set; }

            internal string PipeServerName { get; set; }

            internal string SandboxPath { get; set; }
        }

        /// <summary>
        /// WPF and the Windows Forms notify icon both need an STA main thread. Run starts the
        /// dispatcher loop, which calls OnStartup and returns only after Shutdown.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            MsScciTrayApplication app = MsScciTrayApplication.Instance;
            app.Run();
        }

        /// <summary>
        /// Runs before Instance creates the object. The order matters: the log prefix is set first,
        /// then the client environment and preferences, then the trace level taken from those
        /// preferences, and finally an optional override from the environment variable.
        /// </summary>
        static MsScciTrayApplication()
        {
            com.ibm.team.foundation.core.tracing.Logger.FileNamePrefix = "msscci_tray";
            SetClientEnvironments();


            com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level = MsScciPreferenceManager.DefaultInstance.SccPreferences.GlobalTraceLevel;
            // Verbose stays the assembly trace level unless the environment variable holds a valid
            // integer.
            RTCTrace.AssemblyTraceLevel = System.Diagnostics.TraceLevel.Verbose;
            string strTraceLevel = Environment.GetEnvironmentVariable("JAZZ_SCM_SCCI_TRACE_LEVEL");
            int myTraceLevel = -1;
            // Out-of-range values are clamped rather than rejected: "7" becomes Verbose (4), "-3"
            // becomes Off (0), and "2" maps to Warning. Non-numeric text leaves Verbose in place.
            if (!string.IsNullOrEmpty(strTraceLevel) && int.TryParse(strTraceLevel, out myTraceLevel))
            {
                if (myTraceLevel < ((int)(System.Diagnostics.TraceLevel.Off)))
                {
                    myTraceLevel = (int)(System.Diagnostics.TraceLevel.Off);
                }
                else if (myTraceLevel > ((int)(System.Diagnostics.TraceLevel.Verbose)))
                {
                    myTraceLevel = (int)(System.Diagnostics.TraceLevel.Verbose);
                }
                RTCTrace.AssemblyTraceLevel = (System.Diagnostics.TraceLevel)myTraceLevel;
            }
        }

        /// <summary>
        /// Installs process-wide providers for context, install registry, preferences and UI.
        /// Because this runs inside the static constructor, a rethrown exception makes the type
        /// fail to initialize, and the application cannot start.
        /// </summary>
        private static void SetClientEnvironments()
        {
            try
            {
                // set the client context
                com.ibm.team.foundation.core.client.ClientEnvironment.ClientContext = ClientContext.MSSCCI;

                // set the application install registry provider
                com.ibm.team.foundation.core.client.ClientEnvironment.CurrentApplicationInstallRegistry = new InstallRegistryProvider();

                // set the application preferences store
                com.ibm.team.foundation.core.client.ClientEnvironment.CurrentApplicationPreferencesStore = new ApplicationPreferencesStore();

                // set the client UI provider
                ClientUIEnvironment.CurrentClientUIProvider = new MsscciClientUIProvider();

                // Set the string culture
                StringUtil.SetStringCultureInfo(com.ibm.team.msscci.common.@internal.preferences.MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI);

                // Keeps the string culture in step with later language preference changes; the
                // handler is static and never removed.
                MsScciPreferenceManager.DefaultInstance.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedCb);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                throw;
            }
        }

        /// <summary>
        /// Reacts only to the language preference; every other property change is ignored.
        /// </summary>
        private static void PropertyChangedCb(object sender, PropertyChangedEventArgs propChangedData)
        {
            if (propChangedData != null && propChangedData.PropertyName == MsScciLanguagePreference.PREFERENCE_LANGUAGE)
            {
                StringUtil.SetStringCultureInfo(com.ibm.team.msscci.common.@internal.preferences.MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI);
            }
        }

        private MsScciTrayApplication() : base()
        {
        }

        /// <summary>
        /// The server is started before the icon. If the pipe cannot be created, the application
        /// exits with code -1 and never shows an icon. If the icon fails, it exits with -2, and the
        /// already-running handler thread is a background thread, so it does not keep the process
        /// alive.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // We associate ShutdownMode with MainWindow but we do not have an explicit
            // MainWindow. Hence we need to explicitly set the ShutdownMode
            // Explicitly set ShutdownMode to OnExplicitShutdown
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            if (!InitializeServer())
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "MsScciTrayApplication.OnStartup(): Error initializing server; initiating shutdown");
                this.Shutdown(-1);
                return;
            }

            if (!InitializeNotificationIcon())
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "MsScciTrayApplication.OnStartup(): Error initializing notify icon; initiating shutdown");
                this.Shutdown(-2);
                return;
            }
        }

        protected override void OnExit(ExitEventArgs args)
        {
            // Hides the icon first so it does not remain in the notification area after the
            // process exits. The check is skipped when initialization already cleared the field.
            if (m_notifyIcon != null)
            {
                m_notifyIcon.Visible = false;
                m_notifyIcon = null;
                m_container = null;
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "MsScciTrayApplication: Exit event handler");

            base.OnExit(args);
        }

        /// <summary>
        /// This override and the next two only defer to the base class.
        /// </summary>
        protected override void OnSessionEnding(SessionEndingCancelEventArgs args)
        {
            base.OnSessionEnding(args);
        }

        protected override void OnActivated(EventArgs args)
        {
            base.OnActivated(args);
        }

        protected override void OnDeactivated(EventArgs args)
        {
            base.OnDeactivated(args);
        }

        /// <summary>
        /// Builds the fixed menu: separator, preferences, control panel, separator, about.
        /// AddProvider later inserts entries at index 0, so they sit above the first separator with
        /// the newest on top. Returns false after clearing both fields if any step past the icon
        /// fails.
        /// </summary>
        private bool InitializeNotificationIcon()
        {
            m_container = new System.ComponentModel.Container();
            m_notifyIcon = new NotifyIcon(m_container);

            try
            {
                // Loads the 16x16 icon from the resource path; any failure falls back to the
                // generic application icon instead of aborting startup.
                m_notifyIcon.Icon = new Icon(JazzScmScciResourcesUtil.TeamConcertMsScciIconPath, 16, 16);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                // No luck - use SystemIcons as a last resort
                m_notifyIcon.Icon = new Icon(SystemIcons.Application, 16, 16);
            }

            try
            {
                m_notifyIcon.Text = JazzScmScciResourcesUtil.TeamConcertMsScciProvider;
                m_notifyIcon.ContextMenuStrip = new ContextMenuStrip();
                m_notifyIcon.ContextMenuStrip.Items.Clear();

                m_notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());

                m_notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem(
                                                                         JazzScmScciResourcesUtil.JazzTrayApplication_NotifyIcon_Menu_ShowScciPreferences,
                                                                         null,
                                                                         new EventHandler(ShowPreferencesOption_Click)));

                m_notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem(
                                                                         JazzScmScciResourcesUtil.JazzMsscciControlPanelTitle,
                                                                         null,
                                                                         new EventHandler(ShowControlPanel_Click)));

                m_notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());

                m_notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem(
                                                                         JazzScmScciResourcesUtil.JazzTrayApplication_NotifyIcon_Menu_About,
                                                                         null,
                                                                         new EventHandler(AboutOption_Click)));

                m_notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(NotifyIcon_MouseClick);

                // The balloon stays for up to 10000 ms; the same balloon is shown again on a left
                // click.
                m_notifyIcon.ShowBalloonTip(10000,
                                            JazzScmScciResourcesUtil.JazzTrayApplication_NotifyIcon_Name,
                                            JazzScmScciResourcesUtil.JazzTrayApplication_NotifyIcon_Text,
                                            ToolTipIcon.Info);

                // Made visible last, so the icon appears only once its text, menu and click
                // handler are in place.
                m_notifyIcon.Visible = true;
            }
            catch (Exception e)
            {
                // Clearing both references here also makes OnExit skip hiding an icon that was
                // never shown.
                m_notifyIcon.ContextMenuStrip.Items.Clear();
                m_notifyIcon = null;
                m_container = null;
                RTCTrace.Exception(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Disables the clicked item while the modal dialog is open, so the same dialog cannot be
        /// opened twice. The finally block re-enables it even if the dialog throws.
        /// </summary>
        private void ShowPreferencesOption_Click(object sender, EventArgs args)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;

            // Ensure reentrancy at app-instance level as well as MenuItem-instance level
            try
            {
                if (menuItem != null)
                {
                    menuItem.Enabled = false;
                }
                PreferenceWindow prefsWindow = new PreferenceWindow(null);
                WPFUtil.ShowModalDialog(prefsWindow);
            }
            finally
            {
                if (menuItem != null)
                {
                    menuItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Same disable-show-re-enable pattern as the preferences item, for the control panel
        /// dialog.
        /// </summary>
        private void ShowControlPanel_Click(object sender, EventArgs args)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;

            // Ensure reentrancy at app-instance level as well as MenuItem-instance level
            try
            {
                if (menuItem != null)
                {
                    menuItem.Enabled = false;
                }

                ControlPanelMainWindow cpWin = new ControlPanelMainWindow(null);
                WPFUtil.ShowModalDialog(cpWin);
            }
            finally
            {
                if (menuItem != null)
                {
                    menuItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Same disable-show-re-enable pattern, for the about dialog.
        /// </summary>
        private void AboutOption_Click(object sender, EventArgs args)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;

            // Ensure reentrancy at app-instance level as well as MenuItem-instance level
            try
            {
                if (menuItem != null)
                {
                    menuItem.Enabled = false;
                }

                AboutRTC win = new AboutRTC(null);
                WPFUtil.ShowModalDialog(win);
            }
            finally
            {
                if (menuItem != null)
                {
                    menuItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// A left click repeats the startup balloon, and a right click opens the menu above and to
        /// the right of the cursor. Other buttons do nothing.
        /// </summary>
        private void NotifyIcon_MouseClick(object sender, MouseEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            if (args.Button == System.Windows.Forms.MouseButtons.Left)
            {
                m_notifyIcon.ShowBalloonTip(10000,
                                            JazzScmScciResourcesUtil.JazzTrayApplication_NotifyIcon_Name,
                                            JazzScmScciResourcesUtil.JazzTrayApplication_NotifyIcon_Text,
                                            ToolTipIcon.Info);
            }
            else if (args.Button == System.Windows.Forms.MouseButtons.Right)
            {
                m_notifyIcon.ContextMenuStrip.Show(System.Windows.Forms.Cursor.Position, ToolStripDropDownDirection.AboveRight);
            }
        }

        /// <summary>
        /// Called from OnStartup on the UI thread, so Dispatcher.CurrentDispatcher is the UI
        /// dispatcher that the handler thread later uses to run commands and to shut down. The
        /// thread is marked background so it cannot keep the process alive on its own.
        /// </summary>
        private bool InitializeServer()
        {
            try
            {
                // Inbound-only byte pipe; its name and instance limit are shared with the clients
                // through TrayApplicationHelper.
                s_namedPipeServerStreamIn = new NamedPipeServerStream(TrayApplicationHelper.TRAY_APPLICATION_COMMAND_NAMEDPIPE_SERVER_NAME,
                                                                      PipeDirection.In,
                                                                      TrayApplicationHelper.MAX_NAMEDPIPE_SERVER_INSTANCES,
                                                                      PipeTransmissionMode.Byte,
                                                                      PipeOptions.None);
            }
            catch (Exception e)
            {
                s_namedPipeServerStreamIn = null;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "MsScciTrayApplication.InitializeServer(): Error creating Named Pipe Server");
                RTCTrace.Exception(e);
                return false;
            }

            Thread requestHandler = new Thread(this.HandleRequests);
            requestHandler.SetApartmentState(ApartmentState.STA);
            requestHandler.IsBackground = true;
            requestHandler.Start(Dispatcher.CurrentDispatcher);
            return true;
        }

        /// <summary>
        /// Each iteration serves one request. It waits for a client, reads until that client closes
        /// its end, disconnects, parses the text into properties, runs HandleCommand synchronously
        /// on the UI thread, and then writes the reply on the response pipe. A caller therefore
        /// gets its result before the next command is accepted.
        /// </summary>
        private void HandleRequests(object dispatcher)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "MsScciTrayApplication: HandleRequests: Starting Handler Thread...");
            // Applies the culture preference on this thread as well, since it runs separately from
            // the UI thread.
            StringUtil.SetStringCultureInfo(com.ibm.team.msscci.common.@internal.preferences.MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI);

            s_exitFlag = false;

            while (!s_exitFlag)
            {
                try
                {
                    // Blocks until a client connects; ReadToEnd below then blocks until that
                    // client closes its write side.
                    s_namedPipeServerStreamIn.WaitForConnection();
                    StreamReader br = new StreamReader(s_namedPipeServerStreamIn);
                    string input = br.ReadToEnd();

                    // Disconnecting before processing frees this pipe instance so
                    // WaitForConnection can be called again on the next iteration.
                    s_namedPipeServerStreamIn.Disconnect();

                    IDictionary<string, string> propertiesIn = StringUtil.StringToProperties(input);

                    // Commands change the tray menu, so they run on the UI thread that owns it.
                    int parseResult = (int)((Dispatcher)dispatcher).Invoke(DispatcherPriority.Normal, new Func<IDictionary<string, string>, int>(HandleCommand), propertiesIn);

                    // Point to point comm here...caller ought to block waiting to hear from us...
                    propertiesIn[TrayApplicationHelper.KEY_RESULT] = parseResult.ToString();
                    // The reply echoes every request property plus the result key. For example, an
                    // unregister for an unknown id comes back with its command and id and a result
                    // of -4.
                    input = StringUtil.PropertiesToString(propertiesIn);
                    // Blocks until the caller connects to the response pipe.
                    SendResponse(input);
                }
                catch (Exception e)
                {
                    // Any failure in one request is logged and the loop continues. Disconnecting a
                    // still-connected pipe lets the next WaitForConnection succeed; errors from
                    // that cleanup are ignored.
                    RTCTrace.Exception(e);
                    try
                    {
                        if (s_namedPipeServerStreamIn.IsConnected)
                        {
                            s_namedPipeServerStreamIn.Disconnect();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            try
            {
                // Reached only after DoDetach has set the exit flag.
                s_namedPipeServerStreamIn.Close();
                s_namedPipeServerStreamIn.Dispose();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "MsScciTrayApplication.HandleRequests(): Error closing the server stream");
                RTCTrace.Exception(e);
            }
            s_namedPipeServerStreamIn = null;

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "MsScciTrayApplication.HandleRequests(): Exiting Handler Thread");

            // Shutdown the object on the UI thread. -- See post back from agent process.
            Dispatcher dispObj = dispatcher as Dispatcher;
            // Shutdown must run on the thread that owns the application, so it is queued with
            // BeginInvoke. This thread does not wait for it and simply ends; OnExit then hides the
            // icon.
            dispObj.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() => this.Shutdown(0)));
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "MsScciTrayApplication.HandleRequests(): Initiated Shutdown sequence...");
        }

        /// <summary>
        /// Post Response back to the agent process.
        /// </summary>
        /// <param name="data">The string encoding of the properties to be sent back as a response.</param>
        private void SendResponse(string data)
        {
            // Nothing is sent for empty data, so no response pipe is created. HandleRequests
            // always passes at least the result key.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            // A new outbound server instance is created for each response and disposed after
            // writing. Disposing the writer closes the stream, which ends the caller's ReadToEnd.
            using (NamedPipeServerStream namedPipe = new NamedPipeServerStream(TrayApplicationHelper.TRAY_APPLICATION_RESPONSE_NAMEDPIPE_SERVER_NAME,
                                                                               PipeDirection.Out,
                                                                               TrayApplicationHelper.MAX_NAMEDPIPE_SERVER_INSTANCES,
                                                                               PipeTransmissionMode.Byte,
                                                                               PipeOptions.None))
            {
                namedPipe.WaitForConnection();
                using (StreamWriter sw = new StreamWriter(namedPipe))
                {
                    sw.AutoFlush = true;
                    sw.Write(data);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher. It returns -1 for empty properties or a
        /// missing command key, -2 for an unknown command, and otherwise the status of DoAttach or
        /// DoDetach, where 0 means success.
        /// </summary>
        private int HandleCommand(IDictionary<string, string> properties)
        {
            if (properties == null || properties.Count <= 0)
            {
                return -1;
            }

            string command = null;
            if (!properties.TryGetValue(TrayApplicationHelper.KEY_COMMAND, out command))
            {
                return -1;
            }

            int status = 0;
            if (command == TrayApplicationHelper.COMMAND_REGISTER_WITH_TRAY_APP)
            {
                status = DoAttach(properties);
            }
            else if (command == TrayApplicationHelper.COMMAND_UNREGISTER_WITH_TRAY_APP)
            {
                status = DoDetach(properties);
            }
            else
            {
                return -2;
            }

            return status;
        }

        /// <summary>
        /// All six fields are required and must be non-empty; any missing one yields -3. The method
        /// returns -4 if AddProvider reports failure, -6 if adding throws, and 0 on success.
        /// </summary>
        private int DoAttach(IDictionary<string, string> properties)
        {
            string processId = null;
            string clientName = null;
            string sandboxPath = null;
            string ipcServerName = null;
            string projectName = null;

            string uniqueId = null;
            if (properties == null)
            {
                return -3;
            }

            properties.TryGetValue(TrayApplicationHelper.KEY_PROCESS_ID, out processId);
            properties.TryGetValue(TrayApplicationHelper.KEY_CLIENT_NAME, out clientName);
            properties.TryGetValue(TrayApplicationHelper.KEY_SANDBOX_PATH, out sandboxPath);
            properties.TryGetValue(TrayApplicationHelper.KEY_PROVIDER_NAMEDPIPE_SERVER_NAME, out ipcServerName);
            properties.TryGetValue(TrayApplicationHelper.KEY_UNIQUE_ID, out uniqueId);
            properties.TryGetValue(TrayApplicationHelper.KEY_PROJECT_NAME, out projectName);

            if (string.IsNullOrEmpty(clientName)
                || string.IsNullOrEmpty(projectName)
                || string.IsNullOrEmpty(uniqueId)
                || string.IsNullOrEmpty(sandboxPath)
                || string.IsNullOrEmpty(processId)
                || string.IsNullOrEmpty(ipcServerName))
            {
                return -3;
            }

            int status = 0;
            try
            {
                ProviderInfo providerInfo = new ProviderInfo(uniqueId,
                                                             projectName,
                                                             clientName,
                                                             processId,
                                                             sandboxPath,
                                                             ipcServerName);

                if (!AddProvider(providerInfo))
                {
                    return -4;
                }

                status = 0;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return -6;
            }

            return status;
        }

        /// <summary>
        /// Results: -3 if the unique id is missing, -4 if it is not registered, -5 if its menu item
        /// cannot be found, -6 on an exception, and 0 on success.
        /// </summary>
        private int DoDetach(IDictionary<string, string> properties)
        {
            string uniqueId = null;

            if (properties == null)
            {
                return -3;
            }

            properties.TryGetValue(TrayApplicationHelper.KEY_UNIQUE_ID, out uniqueId);

            if (string.IsNullOrEmpty(uniqueId))
            {
                return -3;
            }

            int status = 0;
            try
            {
                if (!m_providers.ContainsKey(uniqueId))
                {
                    return -4;
                }
                if (!RemoveProvider(m_providers[uniqueId]))
                {
                    return -5;
                }

                status = 0;

                // Removing the last entry ends the handler loop after this response is sent, which
                // in turn shuts the application down.
                if (m_providers.Count <= 0)
                {
                    s_exitFlag = true;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return -6;
            }

            return status;
        }

        /// <summary>
        /// Sends a command to this process's own command pipe as an ordinary client, then waits for
        /// the reply. It runs on a worker thread: if the UI thread waited here, the handler
        /// thread's Invoke could not run HandleCommand, and no reply would come.
        /// </summary>
        private void PostCommandToSelf(object command)
        {
            if (command == null || string.IsNullOrEmpty(command.ToString()))
            {
                return;
            }

            // The data must already be in the key=value line format that
            // StringUtil.StringToProperties parses on the handler thread.
            TrayApplicationHelper.SendDataToNamedPipeServerAsClient(TrayApplicationHelper.TRAY_APPLICATION_COMMAND_NAMEDPIPE_SERVER_NAME, command.ToString());

            // Wait for results
            using (NamedPipeClientStream namedPipe = new NamedPipeClientStream(".", TrayApplicationHelper.TRAY_APPLICATION_RESPONSE_NAMEDPIPE_SERVER_NAME, PipeDirection.In, PipeOptions.None))
            {
                // Connect without a timeout blocks until the handler thread creates the response
                // pipe in SendResponse.
                do
                {
                    namedPipe.Connect();
                } while (!namedPipe.IsConnected);

                using (StreamReader streamreader = new StreamReader(namedPipe))
                {
                    // Reading to the end waits until the handler thread has written its reply and
                    // closed the pipe; the reply itself is not used.
                    string data = streamreader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Adds a top-level item labelled "client - project", for example "App - Proj", with a
        /// single submenu item for opening pending changes. The item's Tag holds the unique id, and
        /// its tooltip shows the sandbox path.
        /// </summary>
        private bool AddProvider(ProviderInfo providerInfo)
        {
            lock (m_lockObj)
            {
                if (providerInfo == null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "MsScciTrayApplication.AddProvider(): Error adding provider; providerInfo = null");
                    return false;
                }

                string menuItemName = string.Format("{0} - {1}", providerInfo.ClientName, providerInfo.ProjectName);

                // create first menu entry of provider = "Open Pending Changes View"
                ToolStripMenuItem itemOpenPendingChangesView =
                        new ToolStripMenuItem(
                                JazzScmScciResourcesUtil.OpenPendingChangesView,
                                null,
                                new EventHandler(ProviderItem_Click));

                ToolStripMenuItem itemNewProvider = new ToolStripMenuItem(
                                                                          menuItemName,
                                                                          null,
                                                                          itemOpenPendingChangesView);

                itemNewProvider.ToolTipText = providerInfo.SandboxPath;
                itemNewProvider.Tag = providerInfo.UniqueId;
                // Inserted at index 0, so the newest entry is first and the fixed items stay at
                // the bottom.
                m_notifyIcon.ContextMenuStrip.Items.Insert(0, itemNewProvider);
                m_providers[providerInfo.UniqueId] = providerInfo;
            }

            return true;
        }

        /// <summary>
        /// Removes the menu item found by tag together with the dictionary entry. If no item
        /// carries the tag, it returns false and leaves the dictionary unchanged.
        /// </summary>
        private bool RemoveProvider(ProviderInfo providerInfo)
        {
            lock (m_lockObj)
            {
                if (providerInfo == null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "MsScciTrayApplication.RemoveProvider(): Error removing provider - providerInfo == null");
                    return false;
                }
                ToolStripMenuItem itemToRemove = GetMenuItemByTag(providerInfo.UniqueId);

                if (itemToRemove == null)
                {
                    return false;
                }
                m_notifyIcon.ContextMenuStrip.Items.Remove(itemToRemove);
                m_providers.Remove(providerInfo.UniqueId);
            }
            return true;
        }

        /// <summary>
        /// Raised on the UI thread by the submenu item, whose OwnerItem is the entry carrying the
        /// unique id in its Tag. The process check and the pipe write run on a new thread so the
        /// menu does not block.
        /// </summary>
        private void ProviderItem_Click(object sender, EventArgs args)
        {
            if (sender == null || !(sender is ToolStripMenuItem))
            {
                return;
            }

            ToolStripMenuItem itemSender = sender as ToolStripMenuItem;
            if (itemSender.OwnerItem == null || !(itemSender.OwnerItem is ToolStripMenuItem))
            {
                return;
            }

            string uniqueId = itemSender.OwnerItem.Tag.ToString();

            if (!m_providers.ContainsKey(uniqueId))
            {
                return;
            }

            Thread thrSendCmd = new Thread(
                                    new ParameterizedThreadStart(
                                        delegate(object param)
                                        {
                                            ToolStripMenuItem item = param as ToolStripMenuItem;
                                            // Looks the entry up again by tag on the worker
                                            // thread.
                                            ProviderInfo pInfo = m_providers[item.OwnerItem.Tag.ToString()];
                                            int pId = -1;
                                            // If the stored id does not parse, TryParse sets pId
                                            // to 0 rather than leaving -1.
                                            int.TryParse(pInfo.ProcessId, out pId);
                                            bool? bIsRunning = IsProcessRunning(pId);
                                            // Only a definite false counts as "not running". A
                                            // null result from a failed check falls through to the
                                            // send branch.
                                            if (bIsRunning == false)
                                            {
                                                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("MsScciTrayApplication.ProviderItem_Click(): Process {0} is not running. Removing the corresponding menu entry {1}", pInfo.ProcessId, item.OwnerItem.Text));
                                                string deleteCmdMsg = string.Format("{0}={1}{2}", TrayApplicationHelper.KEY_COMMAND, TrayApplicationHelper.COMMAND_UNREGISTER_WITH_TRAY_APP, Environment.NewLine);
                                                deleteCmdMsg += string.Format("{0}={1}{2}", TrayApplicationHelper.KEY_UNIQUE_ID, pInfo.UniqueId, Environment.NewLine);
                                                // The unregister is routed through the command pipe
                                                // instead of calling DoDetach directly. It is then
                                                // received on the handler thread like any other
                                                // request, including the exit once the last provider
                                                // is gone.
                                                PostCommandToSelf(deleteCmdMsg);
                                            }
                                            else
                                            {
                                                // The clicked item's own text is sent as the
                                                // command, as a single "command=text" line, to the
                                                // entry's pipe.
                                                string dataToSend = string.Format("{0}={1}{2}", TrayApplicationHelper.KEY_COMMAND, item.Text, Environment.NewLine);
                                                bool success = TrayApplicationHelper.SendDataToNamedPipeServerAsClient(pInfo.PipeServerName, dataToSend);
                                                if (!success)
                                                {
                                                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("MsScciTrayApplication.ProviderItem_Click(): Sending data {0} over named pipe {1} failed", dataToSend, pInfo.PipeServerName));
                                                }
                                            }
                                        }
                                    )
                                );
            thrSendCmd.Start(itemSender);
        }

        /// <summary>
        /// Compares tags case-insensitively and returns the first matching top-level item; an empty
        /// tag returns null without scanning.
        /// </summary>
        private ToolStripMenuItem GetMenuItemByTag(string itemTag)
        {
            if (string.IsNullOrEmpty(itemTag))
            {
                return null;
            }

            ToolStripMenuItem itemToRemove = null;
            foreach (ToolStripMenuItem menuItem in m_notifyIcon.ContextMenuStrip.Items)
            {
                if (string.Compare(itemTag, menuItem.Tag.ToString(), true) == 0)
                {
                    itemToRemove = menuItem;
                    break;
                }
            }
            return itemToRemove;
        }

        /// <summary>
        /// Returns true when the id belongs to a live process and false when GetProcessById throws
        /// ArgumentException, meaning no such process. Any other exception gives null, meaning the
        /// state is unknown.
        /// </summary>
        private bool? IsProcessRunning(int pid)
        {
            Process process = null;
            try
            {
                process = Process.GetProcessById(pid);
                return (process == null) ? false : true;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
