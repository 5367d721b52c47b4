/*
 * Hosts a borderless browser control and links it to the host process through named pipes. Init
 * must run first, on the UI thread: it captures the synchronization context, ties the window's
 * lifetime to the host process and starts one background thread per incoming pipe. Each reader
 * thread loops on its pipe and posts its work to the UI thread through RunOnUIThread, while
 * outgoing messages open their client pipes lazily in WriteToHost. Navigation events decide
 * whether a link loads here or goes to the host, and the virtual members at the end let a subclass
 * add page-specific saving, menus and link handling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using com.ibm.team.foundation.core.ipc;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.json;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.web {

    /// <summary>
    /// The window of a browser process that OutOfProcessWebBrowserControl starts and embeds. It
    /// talks to the host over named pipes whose names end in the pipe key of the command line: the
    /// host's servers take page actions, link clicks, menu requests and the dirty state; this
    /// process serves the URL, the session cookies, the custom notifications (repository URL,
    /// title, log level, artifact identifiers), the save events and the contributed menus. Every
    /// message is a string in RtcPipeStream framing. The process closes when the host exits.
    /// </summary>
    public class WinFormsBrowserForm : Form {

        /// <summary>
        /// START and END bracket each key/value group that goes to the page action pipe; a custom
        /// notification is read only after a START string.
        /// </summary>
        private const String START = "##start##";
        private const String END = "##end##";
        private const String ACTION = "action";
        private const String TIMESTAMP = "timestamp";
        private const String BLANK_PAGE = "about:blank";
        private const String JAVASCRIPT = "javascript:";
        private const String RICH_CLIENT_PARAMETER = "richclient=true";

        /// <summary>
        /// Dirty state for the host: editor type, repository, page URL, dirty flag.
        /// </summary>
        protected String handlePageDirtyMessage = "editortype={0},repository={1},uri={2},isDirty={3}";

        /// <summary>
        /// The URL of the page currently shown; OnNavigating updates it for navigations that are
        /// let through and passes it to the virtual decision methods.
        /// </summary>
        protected String localUrl;
        private String repositoryUrl;
        /// <summary>
        /// The last URL the host asked for, so that OnNavigating lets that navigation load instead
        /// of handing it back to the host.
        /// </summary>
        private String hostRequestedUrl;
        private bool eventsRegistered;
        private Process parentProcess;
        private SynchronizationContext uiContext;
        private readonly WebBrowser webBrowser;
        /// <summary>
        /// One client stream per host pipe name, shared by the UI thread and the reader threads, so
        /// it is only read or filled under its own lock.
        /// </summary>
        private readonly Dictionary<String, RtcPipeStream> hostStreams = new Dictionary<String, RtcPipeStream>();
        private String pageActionEventsPipeName;
        private String documentClicksPipeName;
        private String menuEventsPipeName;
        private String pageDirtyEventsPipeName;

        /// <summary>
        /// Writes into the WinINet cookie store, which the browser control uses, so the host's
        /// session cookies go with later page requests.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        /// <summary>
        /// Script error dialogs are suppressed, and the form has no border or taskbar entry because
        /// the window is embedded in the host.
        /// </summary>
        public WinFormsBrowserForm() {
            webBrowser = new WebBrowser();
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.ScriptErrorsSuppressed = true;
            Controls.Add(webBrowser);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Text = "WinFormsBrowserForm";
        }

        public WebBrowser WebBrowser {
            get { return webBrowser; }
        }

        /// <summary>
        /// Builds the pipe names from the key, follows the host process and starts serving the
        /// host's pipes. A host that is not running closes the window as soon as it shows.
        /// </summary>
        public virtual void Init(String parentProcessId, String pipeKey) {
            pageActionEventsPipeName = "pageaction_events" + pipeKey;
            documentClicksPipeName = "doc_clicks" + pipeKey;
            menuEventsPipeName = "contribute_menu" + pipeKey;
            pageDirtyEventsPipeName = "page_dirty" + pipeKey;
            // Without a current context, one created here on the calling thread is used, so Init
            // must be called on the thread that owns the form.
            uiContext = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
            try {
                // A malformed id makes Int32.Parse throw, and an exited host makes GetProcessById
                // throw; both end in the catch below.
                parentProcess = Process.GetProcessById(Int32.Parse(parentProcessId));
                parentProcess.EnableRaisingEvents = true;
                // Exited is raised on a thread-pool thread, so Close is posted to the UI thread.
                parentProcess.Exited += delegate { RunOnUIThread(Close); };
            } catch (Exception ex) {
                RTCTrace.Msg(TraceLevel.Error, "WinFormsBrowserForm.Init: host process " + parentProcessId + " is not running " + ex.Message);
                // Closing is deferred until the window is shown; no pipes are served and no
                // browser events are registered in this case.
                Shown += delegate { Close(); };
                return;
            }
            RegisterEvents();
            Serve("test_events" + pipeKey, ReadUrls);
            Serve("cookie_events" + pipeKey, ReadCookies);
            Serve("custom" + pipeKey, ReadCustomNotifications);
            Serve("native_save_event" + pipeKey, ReadSaveEvents);
            Serve("contributed_menuitems" + pipeKey, ReadContributedMenus);
        }

        #region Pipes

        /// <summary>
        /// Each pipe gets a single-instance server on its own background thread, so a blocked
        /// WaitForConnection or read never keeps the process alive. A reader returns only by
        /// throwing, which ends up logged here and leaves the pipe closed for good.
        /// </summary>
        private void Serve(String pipeName, Action<RtcPipeStream> reader) {
            Thread thread = new Thread(delegate() {
                try {
                    using (NamedPipeServerStream server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1)) {
                        server.WaitForConnection();
                        reader(new RtcPipeStream(server));
                    }
                } catch (Exception ex) {
                    RTCTrace.Msg(TraceLevel.Info, "WinFormsBrowserForm: pipe " + pipeName + " closed " + ex.Message);
                }
            });
            thread.IsBackground = true;
            thread.Name = pipeName;
            thread.Start();
        }

        /// <summary>
        /// Every string is a URL to load; there is no terminator, so the loop runs until a read
        /// throws.
        /// </summary>
        private void ReadUrls(RtcPipeStream stream) {
            while (true) {
                String url = stream.ReadString();
                RunOnUIThread(delegate { NavigateTo(url); });
            }
        }

        /// <summary>
        /// Cookies come as (site, name, value) triples, up to "end".
        /// </summary>
        private void ReadCookies(RtcPipeStream stream) {
            while (true) {
                String site = stream.ReadString();
                // An "end" string is skipped and reading goes on with the next site, so several
                // batches of triples can come over the same connection.
                if ("end".Equals(site)) {
                    continue;
                }
                String name = stream.ReadString();
                String value = stream.ReadString();
                try {
                    InternetSetCookie(site, name, value);
                } catch (Exception ex) {
                    RTCTrace.Msg(TraceLevel.Warning, "WinFormsBrowserForm: could not set cookie " + name + " " + ex.Message);
                }
            }
        }

        private void ReadCustomNotifications(RtcPipeStream stream) {
            while (true) {
                // Strings are dropped until a START marker, keeping the reader aligned with the
                // next group if the stream was out of step.
                if (!START.Equals(stream.ReadString())) {
                    continue;
                }
                String identifier = stream.ReadString();
                String value = stream.ReadString();
                // The string after the value is read and discarded so that the next loop begins at
                // the following group.
                stream.ReadString();
                if ("repourl".Equals(identifier)) {
                    repositoryUrl = value;
                } else if ("loglevel".Equals(identifier)) {
                    // The value must be a TraceLevel name such as "Verbose"; it changes the level
                    // of the shared logger for this process.
                    Logger.DefaultInstance.LastKnownTraceSwitch.Level = (TraceLevel)Enum.Parse(typeof(TraceLevel), value);
                } else if ("titletext".Equals(identifier)) {
                    RunOnUIThread(delegate { Text = value; });
                } else {
                    // Any identifier other than the three above is handed to the subclass as an
                    // artifact identifier.
                    RunOnUIThread(delegate { PreserveArtifactIdentifier(identifier, value); });
                }
            }
        }

        /// <summary>
        /// "save" saves the page, "refresh" refreshes it without reloading.
        /// </summary>
        private void ReadSaveEvents(RtcPipeStream stream) {
            while (true) {
                String message = stream.ReadString();
                // Other messages are ignored.
                if ("save".Equals(message)) {
                    RunOnUIThread(HandleSaveEvent);
                } else if ("refresh".Equals(message)) {
                    RunOnUIThread(HandleSoftRefreshEvent);
                }
            }
        }

        private void ReadContributedMenus(RtcPipeStream stream) {
            while (true) {
                String menuJson = stream.ReadString();
                RunOnUIThread(delegate { HandleContributeContextMenu(menuJson); });
            }
        }

        /// <summary>
        /// Writes to a pipe the host serves, connecting on first use.
        /// </summary>
        private void WriteToHost(String pipeName, params String[] messages) {
            // A failed connect or write is only logged; since the stream is cached only after
            // Connect succeeds, the next call tries to connect again.
            try {
                RtcPipeStream stream;
                lock (hostStreams) {
                    if (!hostStreams.TryGetValue(pipeName, out stream)) {
                        NamedPipeClientStream client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
                        // Waits up to 5000 milliseconds for the host's server before throwing a
                        // TimeoutException.
                        client.Connect(5000);
                        stream = new RtcPipeStream(client);
                        hostStreams[pipeName] = stream;
                    }
                }
                foreach (String message in messages) {
                    stream.WriteString(message);
                }
            } catch (Exception ex) {
                RTCTrace.Msg(TraceLevel.Error, "WinFormsBrowserForm: could not write to " + pipeName + " " + ex);
            }
        }

        /// <summary>
        /// Messages from the pipes may come before the window has its handle, so they go through
        /// the synchronization context of the thread that initialized the form.
        /// </summary>
        private void RunOnUIThread(MethodInvoker action) {
            uiContext.Post(delegate {
                // The form may have closed between posting and running, so queued work is dropped
                // once it is disposed.
                if (!IsDisposed) {
                    action();
                }
            }, null);
        }

        #endregion

        #region Messages to the host

        protected void HandleClose() {
            // Sent as four strings: START, "action", "close", END.
            WriteToHost(pageActionEventsPipeName, START, ACTION, "close", END);
        }

        protected void HandleDeleteAction() {
            WriteToHost(pageActionEventsPipeName, START, ACTION, "delete", END);
        }

        protected void UpdateTitleTimestamp(String timestamp) {
            // Same framing as the actions, but with the key "timestamp" and the given value.
            WriteToHost(pageActionEventsPipeName, START, TIMESTAMP, timestamp, END);
        }

        protected void HandlePageDirty(String body) {
            WriteToHost(pageDirtyEventsPipeName, body);
        }

        protected void HandleRequestContextMenu(String menuJson) {
            WriteToHost(menuEventsPipeName, menuJson);
        }

        protected void HandleLinkClick(String body) {
            WriteToHost(documentClicksPipeName, body);
        }

        /// <summary>
        /// A link for the host: opened there, or, navigating in place, only reported.
        /// </summary>
        protected void HandleUrlClick(String repoUrl, String hrefLink, bool inPlaceNavigation, bool isMenuClick, String actionHint) {
            JSONObject obj = new JSONObject();
            obj["repoUrl"] = repoUrl;
            obj["hrefLink"] = hrefLink;
            obj["actionHint"] = actionHint;
            obj["inPlaceNavigation"] = inPlaceNavigation;
            obj["isMenuClick"] = isMenuClick;
            HandleLinkClick(obj.ToString(false));
        }

        /// <summary>
        /// Builds the JSON only and sends nothing; a caller passes the result to HandleLinkClick.
        /// isMenuClick is always true here.
        /// </summary>
        protected String CreateMessageForMenuClick(String repoUrl, String documentUrl, String commandName, String[] selectedLinks, String linkType) {
            JSONArray links = new JSONArray();
            links.AddRange(selectedLinks);
            JSONObject obj = new JSONObject();
            obj["repoUrl"] = repoUrl;
            obj["hrefLink"] = documentUrl;
            obj["isMenuClick"] = true;
            obj["commandName"] = commandName;
            obj["selectedLinks"] = links;
            obj["linkType"] = linkType;
            return obj.ToString(false);
        }

        #endregion

        #region Page

        protected String GetRepoURL(String url) {
            if (url != null && repositoryUrl != null && url.StartsWith(repositoryUrl, StringComparison.OrdinalIgnoreCase)) {
                return repositoryUrl;
            }
            return null;
        }

        private void NavigateTo(String url) {
            if (ShouldInsertRichClientParameterInUri(url)) {
                UriBuilder builder = new UriBuilder(url);
                builder.Query = String.IsNullOrEmpty(builder.Query) ? RICH_CLIENT_PARAMETER : builder.Query.Substring(1) + "&" + RICH_CLIENT_PARAMETER;
                url = builder.Uri.ToString();
            }
            localUrl = url;
            // Both fields are set before Navigate, because OnNavigating runs during the call and
            // compares the target with hostRequestedUrl.
            hostRequestedUrl = url;
            webBrowser.Navigate(url);
        }

        protected void RegisterEvents() {
            // The flag keeps the handlers from being attached twice when RegisterEvents is called
            // more than once.
            if (!eventsRegistered) {
                eventsRegistered = true;
                webBrowser.Navigating += OnNavigating;
                webBrowser.DocumentCompleted += OnDocumentCompleted;
            }
        }

        protected void UnregisterEvents() {
            if (eventsRegistered) {
                eventsRegistered = false;
                webBrowser.Navigating -= OnNavigating;
                webBrowser.DocumentCompleted -= OnDocumentCompleted;
            }
        }

        /// <summary>
        /// The page that the host asked for loads; any other navigation goes to the custom
        /// handlers, and is then either cancelled and handed to the host, or let through with
        /// its action hint reported.
        /// </summary>
        private void OnNavigating(object sender, WebBrowserNavigatingEventArgs e) {
            String target = e.Url.ToString();
            // Blank pages, script URLs and the host's own request load with no further checks.
            if (target.Equals(BLANK_PAGE) || target.StartsWith(JAVASCRIPT) || target.Equals(hostRequestedUrl)) {
                return;
            }
            if (PassLinkThroughCustomHandlers(localUrl, target, e)) {
                return;
            }
            // The focused element, if any, is taken as the one that started the navigation; its id
            // feeds both the action hint and the cancel decision.
            HtmlElement activeElement = webBrowser.Document != null ? webBrowser.Document.ActiveElement : null;
            String actionElementId = activeElement != null ? activeElement.Id : null;
            String actionHint = GetActionHint(localUrl, target, actionElementId);
            if (ShouldCancelNavigation(localUrl, target, actionElementId, activeElement)) {
                e.Cancel = true;
                // The navigation is cancelled here and the host opens the target itself, with
                // inPlaceNavigation false.
                HandleUrlClick(GetRepoURL(target), target, false, false, actionHint);
            } else {
                // A navigation that goes on here is reported to the host only when the subclass
                // gives it a non-empty action hint.
                if (!String.IsNullOrEmpty(actionHint)) {
                    HandleUrlClick(GetRepoURL(target), target, true, false, actionHint);
                }
                localUrl = target;
            }
        }

        private void OnDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
            // DocumentCompleted also fires for frames; only the completion of the top-level
            // document, whose URL matches the control's, goes on.
            if (webBrowser.Document == null || !e.Url.Equals(webBrowser.Url)) {
                return;
            }
            // Removing before adding keeps one handler per document even when this runs more than
            // once for it.
            webBrowser.Document.ContextMenuShowing -= OnContextMenuShowing;
            webBrowser.Document.ContextMenuShowing += OnContextMenuShowing;
            PostLoad();
        }

        private void OnContextMenuShowing(object sender, HtmlElementEventArgs e) {
            // Setting ReturnValue to false suppresses the browser's own context menu, so only the
            // one built by the subclass appears.
            e.ReturnValue = false;
            HtmlElement element = webBrowser.Document.GetElementFromPoint(e.ClientMousePosition);
            CreateContextMenuOnDomElement(element != null ? element.DomElement : null);
        }

        /// <summary>
        /// Adds the script to the page's head, where it runs at once.
        /// </summary>
        protected void AddWindowScript(String script) {
            HtmlDocument doc = webBrowser.Document;
            if (doc == null) {
                return;
            }
            HtmlElement scriptElement = doc.CreateElement("script");
            // The script's text goes through IHTMLScriptElement when the element exposes it,
            // otherwise through InnerText.
            mshtml.IHTMLScriptElement domScript = scriptElement.DomElement as mshtml.IHTMLScriptElement;
            if (domScript != null) {
                domScript.text = script;
            } else {
                scriptElement.InnerText = script;
            }
            HtmlElementCollection heads = doc.GetElementsByTagName("head");
            (heads.Count > 0 ? heads[0] : doc.Body).AppendChild(scriptElement);
        }

        protected void InjectJavascript(String functionName, String script) {
            // The script is added first so that the function it defines exists when InvokeScript
            // calls it.
            AddWindowScript(script);
            if (webBrowser.Document != null) {
                webBrowser.Document.InvokeScript(functionName);
            }
        }

        #endregion

        #region Page specific behaviour

        protected virtual void PostLoad() {
        }

        protected virtual HtmlElement FindSaveButton() {
            return null;
        }

        protected virtual void HandleSaveEvent() {
            // With no button from the subclass, a save request does nothing.
            HtmlElement saveButton = FindSaveButton();
            if (saveButton != null) {
                saveButton.InvokeMember("click");
            }
        }

        protected virtual void HandleSoftRefreshEvent() {
            // Refresh reloads the current page in the control without going through NavigateTo, so
            // no rich-client parameter is added and hostRequestedUrl stays as it was.
            webBrowser.Refresh();
        }

        protected virtual void CreateContextMenuOnDomElement(Object domElement) {
        }

        protected virtual bool ShouldInsertRichClientParameterInUri(String uri) {
            return false;
        }

        protected virtual String GetActionHint(String currentUri, String navigatingUri, String actionElementId) {
            return String.Empty;
        }

        /// <summary>
        /// By default every navigation away from the page is the host's to open.
        /// </summary>
        protected virtual bool ShouldCancelNavigation(String currentUri, String navigatingUri, String actionElementId, HtmlElement activeElement) {
            // Every navigation is cancelled once a page URL is known; localUrl is null only before
            // the host's first URL has been handled.
            return currentUri != null;
        }

        protected virtual bool PassLinkThroughCustomHandlers(String currentUrl, String navigatingToUrl, WebBrowserNavigatingEventArgs e) {
            // Returning true ends OnNavigating at once, so the subclass must cancel or report the
            // navigation itself.
            return false;
        }

        protected virtual void PreserveArtifactIdentifier(String identifier, String value) {
        }

        protected virtual void HandleContributeContextMenu(String menuAsJson) {
        }

        #endregion
    }
}
