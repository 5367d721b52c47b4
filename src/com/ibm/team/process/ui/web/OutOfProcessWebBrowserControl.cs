/*
 * Embeds a web page that a separate browser process renders inside this WinForms control, and
 * talks to that process over named pipes. The first time the control becomes visible it starts
 * four reader threads. Each creates a pipe server and waits for the child to connect. The control
 * then either launches the child, passing this process id and a per-instance pipe key, or, in test
 * mode, gives those values to an already running browser over a fixed-name pipe. The child's main
 * window is reparented into this control and resized with it. Outgoing data goes over client pipes
 * connected on first use, while incoming page actions, link clicks, menu contributions and dirty
 * flags go to the controller or the delegates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.ipc;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.service.jsondeserializer;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.data;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.web
{
    public class OutOfProcessWebBrowserControl : UserControl
    {
        /// <summary>
        /// Separators for the "key=value,key=value" messages built for the test handshake and
        /// parsed from the page dirty pipe.
        /// </summary>
        const char COMMA = ',';
        const char EQUALS = '=';
        const String REPO = "repository";
        const String URI = "uri";
        const String EDITOR_TYE = "editortype";
        const String MENU_ACTION = "menuaction";
        const String WINFORMS_BROWSER = "WinFormsBrowser.exe";
        /// <summary>
        /// Folder checked first, relative to the parent of the third-party folder, by
        /// GetBrowserExeWithFullPath before falling back to the bin folder.
        /// </summary>
        const String WINFORMS_BROWSER_RELATIVE_PATH = @"Process\WinFormsBrowser\bin\Debug\";
        const String PAGE_DIRTY = "isDirty";
        const String ACTION_HINT = "actionHint";
        const String INPLACE_NAVIGATION = "inplaceNavigation";
        const String ACTION_DELETE = "delete";
        const String ACTION_CLOSE = "close";
        /// <summary>
        /// START and END frame each message on the custom and page-action pipes: START, then a type
        /// tag, then a value, then END.
        /// </summary>
        const String START = "##start##";
        const String END = "##end##";
        /// <summary>
        /// Type tags that follow START on the page-action pipe; TIMESTAMP sets the untitled caption
        /// and ACTION goes to HandlePageAction.
        /// </summary>
        const String TIMESTAMP = "timestamp";
        const String ACTION = "action";
        public WebUIToolWindow parentToolWindow;
        /// <summary>
        /// Used with SetWindowLong to replace the child window's whole style with only WS_VISIBLE,
        /// so its own frame is dropped once it is reparented.
        /// </summary>
        const int GWL_STYLE = -16;
        const int WS_VISIBLE = 0x10000000;
        /// <summary>
        /// Last URL passed to WriteUrlOnPipeStream, exposed through CurrentUri; stays null until
        /// SetBrowserUrl succeeds.
        /// </summary>
        private string localUrl;
        private Thread pageActionThread;
        private Thread titleThread;
        private Thread pageDirtyThread;
        private Thread linkClickedThread;
        /// <summary>
        /// When true, OnVisibleChanged connects to a browser that was started separately instead of
        /// launching one.
        /// </summary>
        private bool testMode = false;
        private NamedPipeClientStream pingPipeClient;
        private RtcPipeStream pingReadWriteStream;
        private String pingEventsPipeName;
        /// <summary>
        /// Fixed key for the handshake pipe, so a separately started browser can find it without
        /// knowing this instance's pipeKey.
        /// </summary>
        private string TEST_PIPE_KEY = "21082014";
        /// <summary>
        /// Each name is a prefix plus pipeKey; the child receives pipeKey and has to form the same
        /// names for the pipes to meet.
        /// </summary>
        private String pageActionEventsPipeName;
        private String urlEventsPipeName;
        private String menuEventsPipeName;
        private String pageDirtyEventsPipeName;
        private String documentClicksPipeName;
        private String cookieEventsPipeName;
        private String customPipeName;
        private String nativeSaveEventsPipeName;
        private String writeContributedMenuPipeName;
        /// <summary>
        /// Server ends owned by this control, created by the reader threads; the child connects to
        /// them as a client.
        /// </summary>
        private NamedPipeServerStream menuEventsPipeServer;
        private NamedPipeServerStream pageDirtyEventsPipeServer;
        private NamedPipeServerStream readPageActionPipeServer;
        private NamedPipeServerStream documentClicksPipeServer;
        /// <summary>
        /// Client ends where the child is the server; each is connected the first time something is
        /// written on it.
        /// </summary>
        private NamedPipeClientStream cookieEventsPipeClient;
        private NamedPipeClientStream customPipeClient;
        private NamedPipeClientStream urlPipeClient;
        private NamedPipeClientStream nativeSaveEventsPipeClient;
        private NamedPipeClientStream writeContributedMenuPipeClient;
        private RtcPipeStream readPageActionStream;
        private RtcPipeStream documentEventsReadStream;
        private RtcPipeStream menuEventReadStream;
        private RtcPipeStream pageDirtyStream;
        private RtcPipeStream urlWriteStream;
        private RtcPipeStream cookiesWriteStream;
        private RtcPipeStream customPipeWriteStream;
        private RtcPipeStream nativeSaveEventWriteStream;
        private RtcPipeStream writeContributedMenuPipeStream;
        /// <summary>
        /// Dispatcher of the thread that constructed the control, used to run form closing and
        /// click events from the reader threads.
        /// </summary>
        private System.Windows.Threading.Dispatcher uiThreadingDispatcher;

        public String contextId;
        public String url;
        private String pipeKey;
        private String processId;
        /// <summary>
        /// Guards creation of the page dirty pipe server in CreatePageDirtyCommunicationPipe.
        /// </summary>
        private readonly object dirtyLock = new object();
        private IntPtr mainWindowHandle;
        /// <summary>
        /// Set on the first visibility change so the threads and the child start only once;
        /// SetWebUrl ignores calls until it is set.
        /// </summary>
        private bool isCreated;
        private System.ComponentModel.IContainer components;
        [DllImport("user32.dll", SetLastError = true)]
        private static extern long SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool MoveWindow(IntPtr hwnd, int x, int y, int cx, int cy, bool repaint);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        /// <summary>
        /// Handle of the child's main window once reparented; zero before that and after the handle
        /// is destroyed, which OnResize and OnHandleDestroyed check.
        /// </summary>
        private IntPtr appWindow;
        private Process childBrowserProcess;

        /// <summary>
        /// Called on the link-click reader thread, not the UI thread, with the hint and link of a
        /// clicked element.
        /// </summary>
        public delegate void SpecialActionHint(string actionHint, String href);
        public SpecialActionHint ActionHintListener;

        /// <summary>
        /// Called on the link-click reader thread for clicks whose data asks for in-place
        /// navigation.
        /// </summary>
        public delegate void InPlaceNavigationRequest(WebLinkClickData input);
        public InPlaceNavigationRequest InPlaceNavigationHandler;

        /// <summary>
        /// Called on the menu reader thread with each JSON string received from the child.
        /// </summary>
        public delegate void MenuContributionRequest(string jsonInput);
        public MenuContributionRequest MenuContributionRequestHandler;

        /// <summary>
        /// Called on the link-click reader thread for clicks flagged as menu clicks.
        /// </summary>
        public delegate void MenuClickActionHandler(WebLinkClickData input);
        public MenuClickActionHandler MenuClickHandler;
        /// <summary>
        /// Dirty and timestamp messages use this without a null check, so it must be set before the
        /// child sends them; CloseParentForm does nothing while it is null.
        /// </summary>
        public RtcEditViewController Controller { get; set; }

        private String defaultExe = "";

        /// <summary>
        /// Pipe names are built first because every later pipe step depends on pipeKey. The
        /// dispatcher is captured on the constructing thread, so the control needs to be created on
        /// the UI thread.
        /// </summary>
        public OutOfProcessWebBrowserControl()
        {
            // Passed to the child as its first argument or sent in the test handshake.
            processId = Process.GetCurrentProcess().Id.ToString();
            InitializePipes();
            InitializeComponent();
            uiThreadingDispatcher = Dispatcher.CurrentDispatcher;
            defaultExe = GetBrowserExeWithFullPath();
        }

        /// <summary>
        /// Test if the pipe connection is still active
        /// </summary>
        private void TestIfTestPipeConnectionIsUp()
        {
            // Connects to the handshake pipe on first use; a timeout there is rethrown to the
            // caller.
            if (pingPipeClient == null)
            {
                CreateTestPipeConnection();
            }
            if (pingReadWriteStream.IsConnected())
            {
                pingReadWriteStream.WriteString("ping");
            }
        }

        /// <summary>
        /// Initialize pipe names
        /// </summary>
        private void InitializePipes()
        {
            // Local time down to milliseconds, so names differ between controls created at
            // different moments.
            pipeKey = DateTime.Now.ToString("yyyyMMdd-HHmmssfff");
            pageActionEventsPipeName = "pageaction_events" + pipeKey;
            // Shares the "test_events" prefix with the handshake pipe, but uses pipeKey instead of
            // TEST_PIPE_KEY, so the two names differ.
            urlEventsPipeName = "test_events" + pipeKey;
            menuEventsPipeName = "contribute_menu" + pipeKey;
            pageDirtyEventsPipeName = "page_dirty" + pipeKey;
            documentClicksPipeName = "doc_clicks" + pipeKey;
            cookieEventsPipeName = "cookie_events" + pipeKey;
            customPipeName = "custom" + pipeKey;
            nativeSaveEventsPipeName = "native_save_event" + pipeKey;
            writeContributedMenuPipeName = "contributed_menuitems" + pipeKey;
            RTCTrace.Msg(TraceLevel.Verbose, "************ pipe key is: " + pipeKey);
        }

        /// <summary>
        /// Does all setup lazily on the first visibility change instead of in the constructor;
        /// later changes only reach the base class.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            try
            {
                // The Disposing check keeps a control being torn down from starting threads and a
                // child process.
                if (!isCreated && !Disposing)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "OutOfProcessWebBrowserControl: Entering OnVisibleChanged");
                    isCreated = true;
                    // Readers start before the child so their servers can be created while the
                    // child starts; each blocks in WaitForConnection until the child connects.
                    pageActionThread = new Thread(ReadPageActionOnPipeStream) { Name = "PageActionThread" };
                    pageActionThread.Start();
                    linkClickedThread = new Thread(ReadLinkClicksOnPipeStream) { Name = "LinkClickedThread" };
                    linkClickedThread.Start();
                    titleThread = new Thread(ReadMenuEventsOnPipeStream) { Name = "TitleChangeThread" };
                    titleThread.Start();
                    pageDirtyThread = new Thread(ReadPageDirtyOnPipeStream) { Name = "DirtyEventThread" };
                    pageDirtyThread.Start();
                    if (!testMode)
                    {
                        StartChildBrowserProcess();
                    }
                    else
                    {
                        ConnectToBrowserProcess();
                    }
                }
                base.OnVisibleChanged(e);
            }
            catch (Exception ex)
            {
                // A setup failure, such as the handshake timeout, closes the hosting form and
                // releases any pipes already created.
                RTCTrace.Msg(TraceLevel.Error, "Error in InVisibleChaged for OutOfProcessWebBrowserControl " + ex);
                CloseParentForm();
                ClosePipes();
            }
        }

        /// <summary>
        /// This is for testing - When the WinFormsBrowser process is started alone, it writes its process ID into the test events pipe.
        /// Its up to the WebUI to read this process ID and set it up for IPC communication.
        /// </summary>
        private void ConnectToBrowserProcess()
        {
            String winFormsBrowserProcessId = null;
            // Handshake: sends for example "processId=1234,pipeKey=<key>" and reads back the
            // browser's process id as a string.
            if (pingPipeClient == null)
            {
                CreateTestPipeConnection();
            }
            if (pingReadWriteStream.IsConnected())
            {
                pingReadWriteStream.WriteString("processId=" + processId + "" + COMMA + "pipeKey=" + pipeKey);
                winFormsBrowserProcessId = pingReadWriteStream.ReadString();
                // The handshake pipe is only needed for this single exchange.
                CloseTestPipeConnection();
            }
            if (winFormsBrowserProcessId != null)
            {
                // A reply that is not a number makes Int32.Parse throw, and OnVisibleChanged's
                // catch handles it.
                childBrowserProcess = Process.GetProcessById(Int32.Parse(winFormsBrowserProcessId));
                if (childBrowserProcess != null)
                {
                    SetUpWindowingInBrowserProcess();
                    childBrowserProcess.Exited += RaiseDocumentHelpControl_Exited;
                }
            }
        }

        private void StartChildBrowserProcess()
        {
            // A browser executable registered for "workItem" takes precedence over the default
            // path.
            String processName = BrowserFormsRegistry.DefaultInstance.GetBrowserForm("workItem") ?? defaultExe;
            String logFilePrefix = GetLogFilePrefix();
            String logLevel = Logger.DefaultInstance.LastKnownTraceSwitch.Level.ToString();
            // Space-separated arguments, e.g. process 1234, prefix "trace-x" and level Info give
            // "1234 <pipeKey> trace-x Info"; the child uses the key to name its pipes.
            String processArgs = processId + " " + pipeKey + " " + logFilePrefix + " " + logLevel;
            childBrowserProcess = Process.Start(processName, processArgs);
            if (childBrowserProcess != null)
            {
                // Waits until the child's message loop is idle, which is when its main window is
                // normally created.
                childBrowserProcess.WaitForInputIdle();
            }
            RTCTrace.Msg(TraceLevel.Info, "OutOfProcessWebBrowserControl: Created a WinFormsBrowserForm process");
            if (childBrowserProcess != null)
            {
                SetUpWindowingInBrowserProcess();
                childBrowserProcess.Exited += RaiseDocumentHelpControl_Exited;
            }
        }

        /// <summary>
        /// utility method used to get the log file prefix from the current log file
        /// name currently being used by workitem integration
        /// log file used in the currently running process.
        /// </summary>
        private String GetLogFilePrefix()
        {
            // Returns the current log file name without its extension, e.g. a log at
            // "C:\logs\trace-abc.log" gives "trace-abc", so the child logs under a matching name.
            try
            {
                var path = Logger.DefaultInstance.FilePath;
                var prefix = Path.GetFileNameWithoutExtension(path);
                if (prefix != null)
                {
                    return prefix;
                }
            }
            catch (Exception t)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to find the prefix to be used for log file for WinFormsBrowserProcess" + t);
            }
            // Fallback when no path is available or reading it fails: "trace-" plus the current
            // minute in yyyyMMdd-HHmm format and "-1".
            String timestamp = string.Format("{0}-{1}", DateTime.Now.ToString("yyyyMMdd-HHmm"), 1);
            return string.Format("trace-{0}", timestamp);
        }

        /// <summary>
        /// Once the WinFormsBrowser process is started, get the window handle, set the parent window and set up the 
        /// windowing system so that the "Webbrowser" control is properly nested into the "Editor" WPF control
        /// </summary>
        private void SetUpWindowingInBrowserProcess()
        {
            appWindow = IntPtr.Zero;
            // Spins on the calling thread until the child reports a main window; nothing in the
            // loop yields, so the caller stays blocked until then.
            do
            {
            } while (childBrowserProcess.MainWindowHandle == IntPtr.Zero);
            appWindow = (IntPtr)childBrowserProcess.MainWindowHandle;
            RTCTrace.Msg(TraceLevel.Info, "OutOfProcessWebBrowserControl: Got the input handle for the WinFormsBrowserForm process");
            // Reading Handle creates this control's window if needed; the child window becomes its
            // child window.
            SetParent(appWindow, Handle);
            SetWindowLong(appWindow, GWL_STYLE, WS_VISIBLE);
            // Fills the control's client area; OnResize repeats this on every size change.
            MoveWindow(appWindow, 0, 0, Width, Height, true);
        }

        /// <summary>
        /// Raised by Process, normally on a thread-pool thread, which is why CloseParentForm
        /// dispatches to the UI thread.
        /// </summary>
        private void RaiseDocumentHelpControl_Exited(object sender, System.EventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "Child process exited, closing form");
            CloseParentForm();
            RTCTrace.Msg(TraceLevel.Info, "Child process exited, closed form");
        }

        private void CloseParentForm()
        {
            // Does nothing until a Controller is set. Otherwise it runs synchronously at Send
            // priority on the UI dispatcher, so a reader thread waits here until the form and
            // editor are closed.
            if (Controller != null)
            {
                uiThreadingDispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(() =>
                {
                    // close the current dialog if it was used to host the edit form
                    var form = this.FindForm();
                    // The control may be hosted in a dialog; that form is closed first, then the
                    // editor.
                    if (form != null && !form.IsDisposed)
                    {
                        form.Close();
                    }
                    Controller.CloseEditor();
                }));
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Skipped until the child window has been reparented.
            if (appWindow != IntPtr.Zero)
            {
                MoveWindow(appWindow, 0, 0, Width, Height, true);
            }
            base.OnResize(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Clearing appWindow makes this run once and stops later resizes. Aborting raises
            // ThreadAbortException in each reader, whose catch block still logs and calls
            // CloseParentForm before the thread ends.
            if (appWindow != IntPtr.Zero)
            {
                appWindow = IntPtr.Zero;
                pageActionThread.Abort();
                titleThread.Abort();
                linkClickedThread.Abort();
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Reads menu contribution JSON from the child for as long as the pipe works; the loop has
        /// no exit, so it ends only when a read or the handler throws.
        /// </summary>
        private void ReadMenuEventsOnPipeStream()
        {
            try
            {
                // maxNumberOfServerInstances is 1, so only the one child can connect; this blocks
                // until it does.
                if (menuEventsPipeServer == null)
                {
                    menuEventsPipeServer = new NamedPipeServerStream(menuEventsPipeName, PipeDirection.InOut, 1);
                    menuEventsPipeServer.WaitForConnection();
                    menuEventReadStream = new RtcPipeStream(menuEventsPipeServer);
                }
                while (true)
                {
                    var jsonData = menuEventReadStream.ReadString();
                    RTCTrace.Msg(TraceLevel.Info, "OutOfProcessWebBrowserControl title changed to " + jsonData);
                    if (MenuContributionRequestHandler != null)
                    {
                        // The handler runs on this reader thread, so UI work inside it has to be
                        // marshalled by the handler.
                        MenuContributionRequestHandler(jsonData);
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error setting window title " + ex);
                RTCTrace.Exception(ex);
                CloseParentForm();
            }
        }

        /// <summary>
        /// Turns "isDirty=true/false" messages from the child into controller dirty and undirty
        /// events.
        /// </summary>
        private void ReadPageDirtyOnPipeStream()
        {
            try
            {
                // Checked without the lock here; CreatePageDirtyCommunicationPipe checks again
                // under dirtyLock.
                if (pageDirtyEventsPipeServer == null)
                {
                    CreatePageDirtyCommunicationPipe();
                }

                while (true)
                {
                    // Example message: "mode=edit,isDirty=true" is split on commas and each part
                    // is split at its first '='.
                    var msg = pageDirtyStream.ReadString();
                    RTCTrace.Msg(TraceLevel.Info, "OutOfProcessWebBrowserControl: Page dirty event " + msg);

                    if (!String.IsNullOrEmpty(msg))
                    {
                        var paramStr = msg.Split(COMMA);
                        if (paramStr.Length > 0)
                        {
                            bool? dirty = null;
                            foreach (var param in paramStr)
                            {
                                // Every part needs an '='; without one, IndexOf returns -1 and
                                // Substring throws, which ends this reader and closes the form.
                                var indexOfTheDelemeter = param.IndexOf(EQUALS);
                                var keyPart = param.Substring(0, indexOfTheDelemeter);
                                var valuePart = param.Substring(indexOfTheDelemeter + 1);
                                // The key comparison ignores case. The first isDirty entry
                                // decides: a value bool.TryParse rejects, such as "yes", leaves
                                // dirty null, so no event is raised.
                                if (PAGE_DIRTY.Equals(keyPart, StringComparison.OrdinalIgnoreCase))
                                {
                                    bool dirtyFlag;
                                    if (!bool.TryParse(valuePart, out dirtyFlag))
                                    {
                                        break;
                                    }
                                    dirty = dirtyFlag;
                                    break;
                                }
                            }

                            // Only state changes raise events: true while the editor is clean
                            // marks it dirty, and false while it is dirty clears it. Repeats of
                            // the current state do nothing.
                            if (dirty == true && Controller.IsEditorDirty == false)
                            {
                                Controller.RaisePageDirty(this, new EventArgs());
                            }
                            else if (dirty == false)
                            {
                                if (Controller.IsEditorDirty)
                                {
                                    Controller.RaisePageUndirty(this, new EventArgs());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error reading page dirty " + ex);
                RTCTrace.Exception(ex);
                CloseParentForm();
            }
        }

        //This is a notification to the seperate WinFormsBrowser process that a particular event has happened on Rich editor
        public void WriteEditorEventOnPipeStream(String message)
        {
            // Sends an editor event to the child over the native save pipe. Writing is skipped
            // once the child has exited, and any failure, including a null process, is only
            // logged.
            RTCTrace.Msg(TraceLevel.Verbose,"OutOfProcessWebBrowserControl.WriteEditorEventOnPipeStream: Writing to page dirty pipe: " + message);
            try
            {
                if (childBrowserProcess.HasExited)
                {
                    return;
                }
                // Connect() has no timeout, so the first write blocks until the child has created
                // its server end.
                if (nativeSaveEventsPipeClient == null)
                {
                    RTCTrace.Msg(TraceLevel.Info, "WinFormsBrowser.WriteEditorEventOnPipeStream: creating a nativeSave events pipe");
                    nativeSaveEventsPipeClient = new NamedPipeClientStream(".", nativeSaveEventsPipeName,
                        PipeDirection.InOut, PipeOptions.None,
                        TokenImpersonationLevel.Impersonation);
                    nativeSaveEventsPipeClient.Connect();
                    nativeSaveEventWriteStream = new RtcPipeStream(nativeSaveEventsPipeClient);
                }
                nativeSaveEventWriteStream.WriteString(message);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Could not write to Native Save events pipe " + ex);
            }
        }

        public void WriteContributedMenuOnPipeStream(String message)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "OutOfProcessWebBrowserControl.WriteContributedMenuOnPipeStream: Writing to contribute menu pipe: " + message);
            try
            {
                // Unlike WriteEditorEventOnPipeStream, this does not check whether the child has
                // exited first; failures are logged and not rethrown.
                if (writeContributedMenuPipeClient == null)
                {
                    RTCTrace.Msg(TraceLevel.Info, "WinFormsBrowser.WriteContributedMenuOnPipeStream: creating a WriteContributedMenu events pipe");
                    writeContributedMenuPipeClient = new NamedPipeClientStream(".", writeContributedMenuPipeName,
                        PipeDirection.InOut, PipeOptions.None,
                        TokenImpersonationLevel.Impersonation);
                    writeContributedMenuPipeClient.Connect();
                    writeContributedMenuPipeStream = new RtcPipeStream(writeContributedMenuPipeClient);
                }
                writeContributedMenuPipeStream.WriteString(message);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Could not write to WriteContributedMenu events pipe " + ex);
            }
        }

        /// <summary>
        /// Reads framed page actions from the child and acts on close, delete and timestamp
        /// messages.
        /// </summary>
        private void ReadPageActionOnPipeStream()
        {
            try
            {
                if (readPageActionPipeServer == null)
                {
                    // Single-instance server; blocks until the child connects.
                    readPageActionPipeServer = new NamedPipeServerStream(pageActionEventsPipeName, PipeDirection.InOut, 1);
                    readPageActionPipeServer.WaitForConnection();
                    readPageActionStream = new RtcPipeStream(readPageActionPipeServer);
                }

                while (true)
                {
                    // Strings other than START are dropped one at a time until a frame start is
                    // seen, so the reader can resynchronise on START.
                    var starting = readPageActionStream.ReadString();
                    if (START.Equals(starting))
                    {
                        var actionType = readPageActionStream.ReadString();
                        if (ACTION.Equals(actionType))
                        {
                            var action = readPageActionStream.ReadString();
                            // Consumes the END marker of the frame; its content is not checked.
                            readPageActionStream.ReadString();
                            HandlePageAction(action);
                        }
                        else if (TIMESTAMP.Equals(actionType))
                        {
                            var timestamp = readPageActionStream.ReadString();
                            readPageActionStream.ReadString();
                            // The child's timestamp becomes the caption of an untitled editor.
                            Controller.SetUntitledCaption(timestamp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error reading page action " + ex);
                RTCTrace.Exception(ex);
                CloseParentForm();
            }
        }

        /// <summary>
        /// Turns JSON click reports from the child into link navigation, action-hint or menu-click
        /// callbacks.
        /// </summary>
        private void ReadLinkClicksOnPipeStream()
        {
            try
            {
                if (documentClicksPipeServer == null)
                {
                    documentClicksPipeServer = new NamedPipeServerStream(documentClicksPipeName, PipeDirection.InOut, 1);
                    documentClicksPipeServer.WaitForConnection();
                    documentEventsReadStream = new RtcPipeStream(documentClicksPipeServer);
                }

                while (true)
                {
                    var json = documentEventsReadStream.ReadString();
                    if (!String.IsNullOrEmpty(json))
                    {
                        // Input that is not a WebLinkClickData fails the type check below and is
                        // ignored.
                        var wlData = Deserializer.ReadObject(json, typeof(WebLinkClickData));
                        if (wlData is WebLinkClickData)
                        {
                            var data = wlData as WebLinkClickData;
                            // Menu clicks go straight to MenuClickHandler. Other clicks are acted
                            // on only when both the repository URL and the link are non-empty.
                            if (!data.IsMenuClick)
                            {
                                if (!String.IsNullOrEmpty(data.RepoUrl))
                                {
                                    if (!String.IsNullOrEmpty(data.HrefLink))
                                    {
                                        // The action hint is reported first, whichever way the
                                        // navigation is handled.
                                        if (!String.IsNullOrEmpty(data.ActionHint) && ActionHintListener != null)
                                        {
                                            ActionHintListener(data.ActionHint, data.HrefLink);
                                        }
                                        if (!data.InPlaceNavigation)
                                        {
                                            // Normal navigation is raised on the UI thread through
                                            // the mediator, and this reader waits until it is
                                            // done.
                                            uiThreadingDispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(() =>
                                            {
                                                WebBrowserEventMediator.DefaultInstance.RaiseClickedEvent(this, data.RepoUrl, data.HrefLink);
                                            }));
                                        }
                                        else if (InPlaceNavigationHandler != null)
                                        {
                                            // In-place navigation is left to the handler, which
                                            // runs on this reader thread.
                                            InPlaceNavigationHandler(data);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (MenuClickHandler != null)
                                {
                                    MenuClickHandler(data);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error reading link click " + ex);
                RTCTrace.Exception(ex);
                CloseParentForm();
            }
        }

        /// <summary>
        /// Expects the flat list from SetSessionCookies, three entries per cookie: host part, name,
        /// value.
        /// </summary>
        private void WriteCookiesOnPipeStream(List<string> listCookies)
        {
            var i = 0;
            try
            {
                CreateCookiesPipeConnection();

                if (cookiesWriteStream.IsConnected())
                {
                    // The loop header and the two explicit increments advance i by three per pass;
                    // with 6 entries it writes items 0–2 and then 3–5, and stops at i = 6.
                    for (; i < listCookies.Count; i++)
                    {
                        cookiesWriteStream.WriteString(listCookies.ElementAt(i));
                        i++;
                        cookiesWriteStream.WriteString(listCookies.ElementAt(i));
                        i++;
                        cookiesWriteStream.WriteString(listCookies.ElementAt(i));
                    }
                    // "end" marks the end of the cookie list; it is also sent when the list is
                    // empty.
                    cookiesWriteStream.WriteString("end");
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending session cookies " + ex);
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Sends the URL for the child to load. Failures, including a failed connection, are logged
        /// and not rethrown.
        /// </summary>
        private void WriteUrlOnPipeStream(String url)
        {
            try
            {
                CreateUrlPipeConnection();

                if (urlWriteStream.IsConnected())
                {
                    urlWriteStream.WriteString(url);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error setting URL" + ex);
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Sends the log level as a framed "loglevel" message, e.g. START, "loglevel", "Verbose",
        /// END.
        /// </summary>
        public void CommunicateLogLevelToExternalProcess(TraceLevel level)
        {
            try
            {
                if (customPipeWriteStream == null)
                {
                    CreateCustomPipeConnection();
                }

                // CreateCustomPipeConnection logs its own failures without throwing, so the stream
                // may still be null here.
                if (customPipeWriteStream != null && customPipeWriteStream.IsConnected())
                {
                    customPipeWriteStream.WriteString(START);
                    customPipeWriteStream.WriteString("loglevel");
                    customPipeWriteStream.WriteString(level.ToString());
                    customPipeWriteStream.WriteString(END);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending custom notification " + ex);
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Sends an arbitrary tag/value pair, framed like the other custom-pipe messages; the
        /// identifier takes the tag's place.
        /// </summary>
        public void WriteArtifactItemIdOnPipe(String identifier, String value)
        {
            try
            {
                if (customPipeWriteStream == null)
                {
                    CreateCustomPipeConnection();
                }

                if (customPipeWriteStream != null && customPipeWriteStream.IsConnected())
                {
                    customPipeWriteStream.WriteString(START);
                    customPipeWriteStream.WriteString(identifier);
                    customPipeWriteStream.WriteString(value);
                    customPipeWriteStream.WriteString(END);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending identifier notification over custom notification channel " + ex);
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Exceptions are not caught here; WriteUrlOnPipeStream logs them.
        /// </summary>
        private void CreateUrlPipeConnection()
        {
            if (urlPipeClient == null)
            {
                urlPipeClient = new NamedPipeClientStream(".", urlEventsPipeName, PipeDirection.InOut,
                                                                       PipeOptions.None,
                                                                         TokenImpersonationLevel.Impersonation);
                urlPipeClient.Connect();
                urlWriteStream = new RtcPipeStream(urlPipeClient);
                RTCTrace.Msg(TraceLevel.Info, "OutOfProcessWebBrowserControl: RTC URL Pipe Connected");
            }
        }

        /// <summary>
        /// On a failed connection it closes the hosting form and leaves cookiesWriteStream null;
        /// the caller's catch then handles the null.
        /// </summary>
        private void CreateCookiesPipeConnection()
        {
            try
            {
                if (cookieEventsPipeClient == null)
                {
                    cookieEventsPipeClient = new NamedPipeClientStream(".", cookieEventsPipeName,
                        PipeDirection.InOut, PipeOptions.None,
                        TokenImpersonationLevel.Impersonation);
                    cookieEventsPipeClient.Connect();
                    cookiesWriteStream = new RtcPipeStream(cookieEventsPipeClient);
                    RTCTrace.Msg(TraceLevel.Info, "OutOfProcessWebBrowserControl: RTC Cookie Pipe Connected");
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error creating cookie events pipe " + ex);
                RTCTrace.Exception(ex);
                CloseParentForm();
            }
        }

        /// <summary>
        /// Connects to the handshake pipe of a separately started browser.
        /// </summary>
        private void CreateTestPipeConnection()
        {
            try
            {
                // Uses the fixed key so the standalone browser's pipe can be found before this
                // instance's key has been sent.
                pingEventsPipeName = "test_events" + TEST_PIPE_KEY;
                if (pingPipeClient == null)
                {
                    pingPipeClient = new NamedPipeClientStream(".", pingEventsPipeName, PipeDirection.InOut,
                                                                       PipeOptions.None,
                                                                         TokenImpersonationLevel.Impersonation);
                    // Waits at most 1000 ms for the standalone browser.
                    pingPipeClient.Connect(1000);
                    pingReadWriteStream = new RtcPipeStream(pingPipeClient);
                    RTCTrace.Msg(TraceLevel.Info, "OutOfProcessWebBrowserControl: RTC Test Pipe Connected");
                }
            }
            catch (TimeoutException ex)
            {
                // A timeout means no test browser is running: the user is told, and the exception
                // is rethrown up to OnVisibleChanged.
                System.Windows.Forms.MessageBox.Show(WebUtilsResources.TestBrowserNotRunning);
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error creating test events pipe " + ex);
                RTCTrace.Exception(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error creating test events pipe " + ex);
                RTCTrace.Exception(ex);
                // Other connection errors close the form and are not rethrown.
                CloseParentForm();
            }
        }

        /// <summary>
        /// Server pipes are disconnected before closing; client pipes are only closed and disposed.
        /// </summary>
        private void ClosePipes()
        {
            try
            {
                // Disconnect throws InvalidOperationException on a server whose client never
                // connected; the catch below handles that case.
                if (menuEventsPipeServer != null)
                {
                    menuEventsPipeServer.Disconnect();
                    menuEventsPipeServer.Close();
                    menuEventsPipeServer.Dispose();
                }
                if (pageDirtyEventsPipeServer != null)
                {
                    pageDirtyEventsPipeServer.Disconnect();
                    pageDirtyEventsPipeServer.Close();
                    pageDirtyEventsPipeServer.Dispose();
                }
                if (readPageActionPipeServer != null)
                {
                    readPageActionPipeServer.Disconnect();
                    readPageActionPipeServer.Close();
                    readPageActionPipeServer.Dispose();
                }
                if (documentClicksPipeServer != null)
                {
                    documentClicksPipeServer.Disconnect();
                    documentClicksPipeServer.Close();
                    documentClicksPipeServer.Dispose();
                }
                if (cookieEventsPipeClient != null)
                {
                    cookieEventsPipeClient.Close();
                    cookieEventsPipeClient.Dispose();
                }
                if (customPipeClient != null)
                {
                    customPipeClient.Close();
                    customPipeClient.Dispose();
                }
                if (urlPipeClient != null)
                {
                    urlPipeClient.Close();
                    urlPipeClient.Dispose();
                }
            }
            catch (InvalidOperationException ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error closing pipes " + ex);
                RTCTrace.Exception(ex);
            }
        }

        private void CloseTestPipeConnection()
        {
            // Releases the handshake pipe after ConnectToBrowserProcess's single exchange.
            if (pingPipeClient != null)
            {
                pingPipeClient.Close();
                pingPipeClient.Dispose();
            }
        }

        /// <summary>
        /// Sends the window title as a framed "titletext" message; a null title sends nothing,
        /// while an empty one is still sent.
        /// </summary>
        public void SetTitleText(String titleText)
        {
            if (titleText == null)
            {
                return;
            }
            try
            {
                CreateCustomPipeConnection();
                if (customPipeWriteStream.IsConnected())
                {
                    customPipeWriteStream.WriteString(START);
                    customPipeWriteStream.WriteString("titletext");
                    customPipeWriteStream.WriteString(titleText);
                    customPipeWriteStream.WriteString(END);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending title text " + ex);
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Only the exact, case-sensitive strings "delete" and "close" have an effect; other
        /// actions are ignored.
        /// </summary>
        private void HandlePageAction(String action)
        {
            if (ACTION_DELETE.Equals(action) || ACTION_CLOSE.Equals(action))
            {
                CloseParentForm();
            }
        }

        #region Browse support
        /// <summary>
        /// Returns the repository URI of the managed repository that owns the URL, or null when no
        /// managed repository does.
        /// </summary>
        private static String GetRepoURL(String url)
        {
            ITeamRepository repo;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repo))
            {
                return repo.ConnectionInfo.RepositoryURI;
            }
            return null;
        }
        #endregion

        public string CurrentUri
        {
            get { return localUrl; }
        }

        /// <summary>
        /// Before the first visibility change there are no readers and no child, so the URL is
        /// dropped instead of queued.
        /// </summary>
        public void SetWebUrl(String uri)
        {
            if (isCreated)
            {
                SetBrowserUrl(uri);
            }
        }

        #region URL support
        /// <summary>
        /// The certificate callback is process-wide through ServicePointManager, so it applies to
        /// every HTTPS request made in this process from then on.
        /// </summary>
        private void SetBrowserUrl(String uri)
        {
            try {
                ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
                com.ibm.team.repository.common.RepositoryUtils.SetSecurityProtocol();
                // The repository URL and the session cookies go to the child before the URL
                // itself; localUrl is updated only if those steps do not throw.
                SetRepositoryUrl(uri);
                SetSessionCookies(uri);
                localUrl = uri;
                WriteUrlOnPipeStream(localUrl);
            } catch (Exception e) {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
                // The original exception is logged as a warning only; callers get a generic
                // resource message.
                throw new Exception(WebUtilsResources.WebUI_SourceError);
            }
        }

        /// <summary>
        /// A URL outside every managed repository sends nothing.
        /// </summary>
        private void SetRepositoryUrl(String uri)
        {
            ITeamRepository repo = FindRepository(uri);
            if (repo == null)
            {
                return;
            }
            try
            {
                CreateCustomPipeConnection();
                if (customPipeWriteStream.IsConnected())
                {
                    customPipeWriteStream.WriteString(START);
                    customPipeWriteStream.WriteString("repourl");
                    customPipeWriteStream.WriteString(repo.ConnectionInfo.RepositoryURI);
                    customPipeWriteStream.WriteString(END);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error sending session cookies " + ex);
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Connects the shared custom pipe once; on failure it logs and closes the hosting form
        /// instead of throwing.
        /// </summary>
        private void CreateCustomPipeConnection()
        {
            try
            {
                if (customPipeClient == null)
                {
                    customPipeClient = new NamedPipeClientStream(".", customPipeName, PipeDirection.InOut,
                                                                       PipeOptions.None,
                                                                         TokenImpersonationLevel.Impersonation);
                    customPipeClient.Connect();
                    customPipeWriteStream = new RtcPipeStream(customPipeClient);
                    RTCTrace.Msg(TraceLevel.Info, "OutOfProcessWebBrowserControl: RTC Custom Pipe Connected");
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error creating custom message pipe " + ex);
                RTCTrace.Exception(ex);
                CloseParentForm();
            }
        }

        /// <summary>
        /// Retries once after authentication: it reauthenticates when the repository allows it,
        /// otherwise it shows a login. A failure on the second attempt reaches the caller.
        /// </summary>
        private static CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            try
            {
               return WebUIUtils.GetRepositorySessionCookies(repository);
            }
            catch (AuthenticationRequiredException)
            {
            }
            if (repository.CanReauthenticate())
            {
                repository.ReAuthenticate();
            }
            else
            {
                CommonLoginUtils.Login(null, repository);
            }
            return WebUIUtils.GetRepositorySessionCookies(repository);
        }

        /// <summary>
        /// Collects the repository's unexpired session cookies and sends them to the child for the
        /// repository's host.
        /// </summary>
        private  void SetSessionCookies(String url)
        {
            try
            {
                RTCTrace.Msg(TraceLevel.Info, "OutofProcessWebBrowserControl.SetSessionCookies url is " + url);
                ITeamRepository repository = FindRepository(url);
                if (repository == null)
                {
                    return;
                }
                var cookies = GetRepositorySessionCookies(repository);
                var count = 1;
                var listCookies = new List<String>();
                if (cookies != null)
                {
                    // Splitting the repository URI on its path keeps the part before it, e.g. for
                    // a URI whose path is "/app", everything before "/app"; that becomes the
                    // cookie host entry.
                    var uri = new Uri(repository.ConnectionInfo.RepositoryURI);
                    var deployCloud = repository.ConnectionInfo.RepositoryURI.Split(new[] { uri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (Cookie cookie in cookies)
                    {
                        // Expired cookies are skipped; each remaining cookie adds one host, name
                        // and value triple, matching what WriteCookiesOnPipeStream expects.
                        if (!cookie.Expired)
                        {
                            listCookies.Add(deployCloud[0]);
                            listCookies.Add(cookie.Name);
                            listCookies.Add(cookie.Value);
                            RTCTrace.Msg(TraceLevel.Info, "OutofProcessWebBrowserControl: Cookies " + repository.ConnectionInfo.RepositoryURI + " " + cookie.Name);
                        }
                        count++;
                    }
                    WriteCookiesOnPipeStream(listCookies);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Exception during evaluating and setting session cookies " + ex);
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Accepts a server certificate only when validation reported no policy errors.
        /// </summary>
        private static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Same lookup as GetRepoURL, but returns the repository itself or null.
        /// </summary>
        private static ITeamRepository FindRepository(string url)
        {
            ITeamRepository repo;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repo))
            {
                return repo;
            }
            return null;
        }

        #endregion

        private void KillBrowserProcess()
        {
            childBrowserProcess.Kill();
        }

        /// <summary>
        /// The lock is held across WaitForConnection, so another caller waits here until the child
        /// has connected.
        /// </summary>
        private void CreatePageDirtyCommunicationPipe()
        {
            var lockTaken = false;
            try
            {
                // The ref lockTaken form lets the finally block exit the monitor only if it was
                // actually entered.
                Monitor.Enter(dirtyLock, ref lockTaken);
                if (pageDirtyEventsPipeServer == null)
                {
                    pageDirtyEventsPipeServer = new NamedPipeServerStream(pageDirtyEventsPipeName, PipeDirection.InOut, 1);
                    pageDirtyEventsPipeServer.WaitForConnection();
                    pageDirtyStream = new RtcPipeStream(pageDirtyEventsPipeServer);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(dirtyLock);
                }
            }
        }

        /// <summary>
        /// Get path to the browser(WinFormBrowser.exe)
        /// </summary>
        private string GetBrowserExeWithFullPath()
        {
            //Find the 2 paths as it is done in "LinkExecuteAction" to provide absolute path to the process.
            var binPath = EnvironmentUtil.GetBinFolderLocation();
            // The parent of the third-party folder is the base for the development build path
            // checked next.
            var thirdPartyPath = EnvironmentUtil.Get3rdPartyFolderLocation();
            var parentFolder = Directory.GetParent(thirdPartyPath).FullName;

            //Use this set of code in development scenario... eg: if using the source code
            var relativePath = ResilientPath.Combine(parentFolder, WINFORMS_BROWSER_RELATIVE_PATH);
            // A development build of the browser takes precedence when its folder exists;
            // otherwise the executable is taken from the bin folder.
            if (Directory.Exists(relativePath))
            {
                return ResilientPath.Combine(relativePath, WINFORMS_BROWSER);
            }

            return ResilientPath.Combine(binPath, WINFORMS_BROWSER);
        }

        /// <summary>
        /// The pipes are closed and a running child process is killed when disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // On explicit disposal the pipes are closed before a still-running child is killed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                ClosePipes();
                if (childBrowserProcess != null && !childBrowserProcess.HasExited)
                {
                    KillBrowserProcess();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout; it sets font-based scaling and the control's name.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // OutOfProcessWebBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "OutOfProcControl";
            this.ResumeLayout(false);
        }
    }
}
