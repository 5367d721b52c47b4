/*
 * Hosts a WinForms WebBrowser that shows a repository's graphical baselines page and connects it
 * to the rich client. SetController must be called before SetInput, because SetInput asks the
 * controller for the URL to load. SetInput exposes a ScriptingMediatorObject to page script as
 * window.external, and when that object finishes an async call, the result is passed back to a
 * named JavaScript callback. Before each load, the repository's session cookies are copied into
 * the WinINet cookie store the browser reads. The Navigating handler opens any page other than the
 * graphical baselines one as an artifact and cancels it, and the Navigated handler injects the
 * bridge script and reports URL changes to the controller.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

using com.ibm.team.scm.ui.editors;
using com.ibm.team.scm.ui.editors.graphicalbaseline;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.usercontrols
{
    public partial class GraphicalBaselineWebUIControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Both this blank page and javascript: URLs are skipped by the two navigation handlers, so
        /// they are never intercepted or reported.
        /// </summary>
        const string BLANK_PAGE = "about:blank";
        const string JAVASCRIPT = "javascript:";

        /// <summary>
        /// Holds the last URL passed to controller.UpdateHistoryGraph, so reloading the same URL
        /// does not report it again.
        /// </summary>
        private string localUrl;

        public GraphicalBaselineInput Input { get; private set; }
        private GraphicalBaselineEditViewController controller;

        public GraphicalBaselineWebUIControl()
        {
            InitializeComponent();

            // Enables the control to be disposed when the form is disposed
            if (components == null)
                components = new Container();
            // Dispose disposes components, so adding the browser here releases it along with the
            // control.
            components.Add(webBrowser);

            // With shortcuts and the context menu off, the user cannot use the browser's own keys
            // or menu to reload or navigate the page.
            webBrowser.WebBrowserShortcutsEnabled = false;
            webBrowser.IsWebBrowserContextMenuEnabled = false;
        } //CTOR

        public void SetController(GraphicalBaselineEditViewController editViewontroller)
        {
            controller = editViewontroller;
        }

        public WebBrowser WebBrowser
        {
            get { return webBrowser; }
        }

        public Uri CurrentUri
        {
            get
            {
                if (WebBrowser != null && !WebBrowser.IsDisposed)
                {
                    // Uses the loaded document's URL when there is one, otherwise the control's
                    // Url; returns null once the browser is disposed.
                    return WebBrowser.Document != null ? WebBrowser.Document.Url : WebBrowser.Url;
                }

                return null;
            }
        }

        /// <summary>
        /// Requires SetController first, because controller.FormURL is dereferenced below.
        /// </summary>
        public void SetInput(GraphicalBaselineInput newInput)
        {
            Input = newInput;

            // This may have been called before. In that case, we want to remove our event and
            // re-create the scriptingmediator because it's tied to the input.
            ScriptingMediatorObject ogScriptingInterface = webBrowser.ObjectForScripting as ScriptingMediatorObject;
            // Unhooks the previous mediator, so an object tied to the old input can no longer run
            // callbacks in this page.
            if (null != ogScriptingInterface)
                ogScriptingInterface.AsyncCallCompleted -= scriptingHelper_AsyncCallCompleted;

            // Now, we create the scriptingmediator and attach our handler.
            ScriptingMediatorObject scriptingInterface = new ScriptingMediatorObject(Input, webBrowser, Dispatcher.CurrentDispatcher);
            // Page script reaches this object as window.external; it gets the dispatcher of the
            // thread calling SetInput.
            webBrowser.ObjectForScripting = scriptingInterface;
            scriptingInterface.AsyncCallCompleted += scriptingHelper_AsyncCallCompleted;

            string url = controller.FormURL(newInput, false);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "History Graph navigating to : " + url);
            SetWebUrl(url);
        }

        /// <summary>
        /// Builds a call of the form method('arg') and runs it in the page; for callBackMethod
        /// "done" and arg "it's", it runs done('it\'s'). A null arg becomes an empty string through
        /// Convert.ToString. Event args that are not CallBackArg are ignored, and any failure, such
        /// as having no document, is only logged.
        /// </summary>
        void scriptingHelper_AsyncCallCompleted(object sender, EventArgs e)
        {
            CallBackArg callBackArgs = e as CallBackArg;
            if (null == callBackArgs)
                return;
            try
            {
                HtmlDocument doc = webBrowser.Document;
                HtmlWindow wndw = doc.Window;
                mshtml.IHTMLWindow2 htmlWindow = wndw.DomWindow as mshtml.IHTMLWindow2;
                string code = callBackArgs.callBackMethod+"('"+EscapeScriptString(Convert.ToString(callBackArgs.arg))+"')";
                htmlWindow.execScript(code, "JScript");
            }
            catch (Exception)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("GraphicalBaselineWebUIControl::scriptingHelper_AsyncCallCompleted: Error calling the javascript callback {0}",callBackArgs.callBackMethod ));
            }
        }

        /// <summary>
        /// Escapes a value so that it can be placed inside a single quoted JavaScript string.
        /// </summary>
        private static string EscapeScriptString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            // Backslashes are doubled first; if they were doubled after quotes, the \' made from a
            // quote would become \\' and end the string early.
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        /// <summary>
        /// Handler called when a page being browsed starts navigating any new URL including forward and
        /// back. If the URL is the graphical baselines page of the repository, the navigation is allowed.
        /// Otherwise the URL is opened as an artifact and the navigation is cancelled.
        /// </summary>
        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Lets through the blank page that SetBrowserUrl loads first, as well as script URLs.
            string urlString = e.Url.AbsoluteUri;
            if (urlString.Equals(BLANK_PAGE) || urlString.StartsWith(JAVASCRIPT))
                return;

            const string historyPath = "ShowGraphicalBaselines";

            string prefix = Input.Repository.ConnectionInfo.RepositoryURI;
            // This is a plain prefix test, so the graphical baselines page with any extra path or
            // query string is also allowed to load.
            string expectedURI = prefix + historyPath;
            if (urlString.StartsWith(expectedURI))
                return;

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "History Graph navigation requested to : " + urlString);

            // If the user is not logged in, only a message is shown; in both cases the browser
            // itself does not leave the page.
            if (!DisplayMessageIfNotLoggedIn())
            {
                OpenArtifactUtil.OpenArtifact(sender as System.Windows.DependencyObject, urlString);
            }

            // stop the web UI WFWebBrowser from navigating to another, undesired location
            e.Cancel = true;
        }

        /// <summary>
        /// This event handler is invoked when browser navigation has been completed.
        /// </summary>
        private void WFWebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Skips blank and javascript: URLs, so the first Navigate call in SetBrowserUrl is not
            // reported.
            string url = e.Url.ToString();

            if (url.Equals(BLANK_PAGE) || url.StartsWith(JAVASCRIPT))
                return;

            // only add the script when a repository URL is navigated
            if (url.StartsWith(Input.Repository.ConnectionInfo.RepositoryURI))
                AddWindowScript();

            // localUrl is null on the first load, so the first real page always reaches the
            // controller.
            if (string.IsNullOrEmpty(localUrl) || !localUrl.Equals(url))
            {
                localUrl = url;
                controller.UpdateHistoryGraph(localUrl);
            }
        }

        private void SetWebUrl(string uri)
        {
            // Does nothing once the control is disposed, so SetInput called after disposal loads
            // nothing.
            if (null != WebBrowser && !WebBrowser.IsDisposed)
            {
                SetBrowserUrl(uri);
            }
        }

        /// <summary>
        /// The certificate callback is set on ServicePointManager, which applies to the whole
        /// process, not just this browser. Cookies are written before Navigate, so the first
        /// request already carries the session.
        /// </summary>
        private void SetBrowserUrl(string uri)
        {
            // Validate server certificates
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);
            RepositoryUtils.SetSecurityProtocol();

            SetSessionCookies(uri.ToString());
            // First navigate to a blank page to ensure that no previously rendered
            // document stays on the WebBrowser 
            WebBrowser.Navigate(BLANK_PAGE); 
            // Navigating to the blank page first clears the old document before the new URL loads.
            WebBrowser.Navigate(uri);

            //Handle WFWebBrowser related Events
            WebBrowser.Navigating -= webBrowser_Navigating;
            // Removing each handler before adding it keeps exactly one subscription, even though
            // this runs on every SetInput.
            WebBrowser.Navigating += webBrowser_Navigating;
            WebBrowser.Navigated -= WFWebBrowser_Navigated;
            WebBrowser.Navigated += WFWebBrowser_Navigated;
        }
        
        /// <summary>
        /// Runs the bridge script in the current document's window through IHTMLWindow2.execScript;
        /// this is called after each load of a repository URL.
        /// </summary>
        private void AddWindowScript()
        {
            HtmlDocument doc = WebBrowser.Document;
            HtmlWindow wndw = doc.Window;
            mshtml.IHTMLWindow2 htmlWindow = wndw.DomWindow as mshtml.IHTMLWindow2;
            string code = GetWindowScript();
            htmlWindow.execScript(code, "JScript");
        }
        
        /// <summary>Generate the window.external script.
        /// </summary>
        private string GetWindowScript()
        {
            // The script defines window._richClientEntryPoint to call
            // window.external.RichClientEntryPoint and copies it into each frame, skipping frames
            // that throw when accessed. It sends console.error, warn, info and log to
            // RichClientLog with levels error, warn, info and verbose. Entries the page queued in
            // _consoleStack and _errorStack are replayed and the queues emptied, and
            // window.onerror is routed to console.error.
            return "\r\n\r\n" +
                   "            // Hook the rich client entry point global function to the callback\r\n" +
                   "            window._richClientEntryPoint = function _richClientEntryPoint(op)\r\n" +
                   "            {\r\n" +
                   "                var result = window.external.RichClientEntryPoint(op);\r\n" +
                   "                return result;\r\n" +
                   "            };\r\n\r\n" +
                   "            // Hook in the same global function to the callback on each iFrame in the window\r\n" +
                   "            for (var i = 0; i < frames.length; i++)\r\n" +
                   "            {\r\n" +
                   "                try\r\n" +
                   "                {\r\n" +
                   "                    frames[i]._richClientEntryPoint = window._richClientEntryPoint;\r\n" +
                   "                }\r\n" +
                   "                catch (e) {}\r\n" +
                   "            }\r\n\r\n" +
                   "            // Hook in the console\r\n" +
                   "            console.error = function() { window.external.RichClientLog('error', JSON.stringify(arguments)); }\r\n" +
                   "            console.warn = function() { window.external.RichClientLog('warn', JSON.stringify(arguments)); }\r\n" +
                   "            console.info = function() { window.external.RichClientLog('info', JSON.stringify(arguments)); }\r\n" +
                   "            console.log = function() { window.external.RichClientLog('verbose', JSON.stringify(arguments)); }\r\n\r\n" +
                   "            if ('_consoleStack' in window) {\r\n" +
                   "                // Playback any console information that the page kept for us before we were called to register the callbacks\r\n" +
                   "                for (var idx = 0; idx < _consoleStack.length; idx++) {\r\n" +
                   "                     var consoleItem = _consoleStack[idx];\r\n" +
                   "                     console[consoleItem[0]].apply(console, consoleItem[1]);\r\n" +
                   "                }\r\n" +
                   "                _consoleStack = [];\r\n" +
                   "            }\r\n\r\n" +
                   "            // Hook into the window's error handler and playback any errors that happened already\r\n" +
                   "            window.onerror = function() {\r\n" +
                   "                console.error.apply(console, arguments);\r\n" +
                   "            }\r\n\r\n" +
                   "            if ('_errorStack' in window) {\r\n" +
                   "                for (var idx=0; idx < _errorStack.length; idx++) {\r\n" +
                   "                   window.onerror.apply(window, _errorStack[idx]);\r\n" +
                   "                }\r\n" +
                   "                _errorStack = [];\r\n" +
                   "            }\r\n\r\n" +
                   "            ";
        }

        private static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when no SSL policy error was reported.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// If the first attempt needs authentication, it reauthenticates silently when it can,
        /// otherwise it shows the login prompt, then tries once more. An exception on the retry
        /// goes to the caller, where SetSessionCookies logs it.
        /// </summary>
        private CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            try
            {
                CookieCollection cookies = WebUIUtils.GetRepositorySessionCookies(repository);
                return cookies;
            }
            catch (AuthenticationRequiredException)
            {
                // Swallow.  Fall through.
            }

            // Try to authenticate
            if (repository.CanReauthenticate())
                repository.ReAuthenticate();
            else
            {
                // Prompt login
                com.ibm.team.process.ui.authentication.CommonLoginUtils.Login((System.Windows.DependencyObject)null, repository);
            }

            return WebUIUtils.GetRepositorySessionCookies(repository);
        }
        
        /// <summary>
        /// Writes a cookie into the WinINet store that the WebBrowser control shares.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        /// <summary>
        /// Find the repository of an item.
        /// </summary>
        /// <param name="url">The item URL</param>
        /// <returns>The repository or null</returns>
        private static ITeamRepository FindRepository(string url)
        {
            ITeamRepository repository;
            // Gives null when the URL does not belong to any managed repository.
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repository))
                return repository;
            return null;
        }

        /// <summary>
        /// Evaluate session cookies for the given URL and modify the Internet Explorer's cookie store
        /// </summary>
        /// <param name="url">The URL to evaluate the cookies for</param>
        private void SetSessionCookies(string url)
        {
            try
            {
                // A URL outside every managed repository gets no cookies, but the navigation still
                // goes ahead.
                ITeamRepository repository = FindRepository(url);
                if (repository == null)
                    return;

                CookieCollection cookies = GetRepositorySessionCookies(repository);
                if (cookies != null)
                {
                    foreach(Cookie cookie in cookies)
                    {
                        // Only cookies that have not expired are copied, each under its own name
                        // and value.
                        if (!cookie.Expired)
                        {
                            // Set the cookies at the level of the trailing slash
                            //      These can then be inherited by each of the sub-applications.
                            InternetSetCookie(
                                repository.ConnectionInfo.RepositoryURI,
                                cookie.Name,
                                cookie.Value);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Errors are logged and not rethrown, so SetBrowserUrl still navigates, only
                // without the session cookies.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "GraphicalBaselineWebUIControl::SetSessionCookies() - Exception during evaluating and setting session cookies");
                RTCTrace.Exception(e);
            }
        }

        private bool DisplayMessageIfNotLoggedIn()
        {
            // A true result makes the Navigating handler skip opening the artifact.
            return EditorUtil.DisplayMessageIfNotLoggedIn(null, Input.Repository);
        }
    }
}
