/*
 * Hosts a Windows Forms WebBrowser that shows repository web pages inside the rich client and
 * connects them to native code. Before navigating, it copies the matching repository's session
 * cookies into the WinINet cookie store so the page opens already signed in. Login and
 * connection-change events from the platform refresh those cookies for RepositoryURL. After a page
 * under RepositoryURL loads, it injects a script that routes the page's _richClientEntryPoint
 * calls, console output, alerts and errors to the ObjectForScripting set by SetScriptingMediator.
 * That object's completed asynchronous calls come back as a call to the named JavaScript callback.
 * Navigating and Navigated are re-raised for users of the control, with blank and javascript: URLs
 * filtered out.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Web;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows;
using com.ibm.team.scm.ui.embeddedwebui;

namespace com.ibm.team.scm.ui.usercontrols
{
    public class EmbeddedWebUIControl : UserControl
    {
        // Internet function that needed for seting cookie into other process memory scope
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Boolean InternetSetCookie(String lpszUrlName,
        String lbszCookieName,
        String lpszCookieData);

        private const string BLANK_PAGE = "about:blank";
        private const string JAVASCRIPT = "javascript:";

        /// <summary>
        /// Compared for equality with a repository's URI in UpdateSessionCookies and used as a URL
        /// prefix in WFWebBrowser_Navigated to decide where the script is injected.
        /// </summary>
        public string RepositoryURL { get; set; }

        public event WebBrowserNavigatingEventHandler Navigating;
        public event WebBrowserNavigatedEventHandler Navigated;

        /// <summary>
        /// Last URL reported through Navigated; a repeated Navigated for the same URL is not
        /// re-raised.
        /// </summary>
        private string localUrl;

        public EmbeddedWebUIControl()
        {
            InitializeComponent();

            // Disable all context menu commands that would allow users to navigate
            // away from the currently displaying page.
            // container.Add ensures all resources are disposed when associated container is disposed.
            if (components == null )
            {
                components = new System.ComponentModel.Container();
            }
            // Adding the browser to components makes Dispose(true) dispose it together with the
            // container.
            components.Add(this.WebBrowser);
            WebBrowser.WebBrowserShortcutsEnabled = false;
            WebBrowser.IsWebBrowserContextMenuEnabled = false;

            // The platform mediator is shared, so these subscriptions keep this control reachable
            // until disposing() removes them.
            ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
            mediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(UpdateSessionCookies);
            mediator.RepositoryConnectionPropertiesChanged += new EventHandler<RepositoryOperationEventArgs>(UpdateSessionCookies);
        }

        public WebBrowser WebBrowser { get { return this.webBrowser; } }

        /// <summary>
        /// Prefers the loaded document's URL and uses the browser's Url only while no document
        /// exists; returns null once the browser is disposed.
        /// </summary>
        public Uri CurrentUri
        {
            get
            {
                if (WebBrowser != null && !WebBrowser.IsDisposed)
                {
                    // Fall back to the browser url while no document is loaded
                    if (WebBrowser.Document == null)
                    {
                        return this.WebBrowser.Url;
                    }
                    return this.WebBrowser.Document.Url;
                }
                return null;
            }
        }

        public void SetWebUrl(String uri)
        {
            if (WebBrowser != null && !WebBrowser.IsDisposed)
            {
                SetBrowserUrl(uri);
            }
        }
        /// <summary>
        /// Cookies are refreshed before Refresh so the reloaded page is sent with a current
        /// session. Each call subscribes webBrowser_FileDownload again, and that handler removes
        /// one subscription once the script has been injected.
        /// </summary>
        public void RefreshBrowser()
        {
            if (WebBrowser != null && !WebBrowser.IsDisposed)
            {
                SetSessionCookies(RepositoryURL);
                WebBrowser.FileDownload += new EventHandler(webBrowser_FileDownload);
                WebBrowser.Refresh();
            }
        }

        /// <summary>
        /// Handlers are detached from the previous mediator first so it can no longer trigger
        /// callbacks into this page; newScriptingHelper is dereferenced and must not be null.
        /// </summary>
        public void SetScriptingMediator(EmbeddedScriptingMediator newScriptingHelper)
        {
            EmbeddedScriptingMediator oldScriptingHelper = WebBrowser.ObjectForScripting as EmbeddedScriptingMediator;
            if (oldScriptingHelper != null)
            {
                oldScriptingHelper.AsyncCallCompleted -= new EventHandler(scriptingHelper_AsyncCallCompleted);
                oldScriptingHelper.AddScripts -= new EventHandler(scriptingHelper_AddScripts);
            }
            WebBrowser.ObjectForScripting = newScriptingHelper;
            newScriptingHelper.AsyncCallCompleted += new EventHandler(scriptingHelper_AsyncCallCompleted);
            newScriptingHelper.AddScripts += new EventHandler(scriptingHelper_AddScripts);
        }
        private void scriptingHelper_AsyncCallCompleted(Object sender, EventArgs e)
        {
            CallBackArg cbArg = e as CallBackArg;
            if (cbArg == null)
                return;

            try
            {
                HtmlDocument doc = WebBrowser.Document;
                HtmlWindow window = doc.Window;
                mshtml.IHTMLWindow2 scriptWindow = window.DomWindow as mshtml.IHTMLWindow2;

                // Builds a call such as cb('it\'s ok') for callBackMethod cb and arg "it's ok";
                // the argument is JavaScript-escaped inside single quotes, and a null arg becomes
                // an empty string through Convert.ToString.
                String method = cbArg.callBackMethod + "('" + HttpUtility.JavaScriptStringEncode(Convert.ToString(cbArg.arg)) + "')";

                // Any failure here, such as a missing document or script error, is logged with the
                // callback name and swallowed, so the page simply gets no callback.
                scriptWindow.execScript(method, "JScript");
            }
            catch (Exception)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("EmbeddedWebUIControl::scriptingHelper_AsyncCallCompleted: Error calling the javascript callback {0}", cbArg.callBackMethod));
            }
        }

        private void scriptingHelper_AddScripts(Object sender, EventArgs e)
        {
            AddWindowScript();
        }

        /// <summary>
        /// Blank-page and javascript: navigations are internal, such as the about:blank step in
        /// SetBrowserUrl, and are not forwarded to subscribers.
        /// </summary>
        private void webBrowser_Navigating(Object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            String url = e.Url.AbsoluteUri;
            if (url.Equals(BLANK_PAGE) || url.StartsWith(JAVASCRIPT))
                return;

            if (Navigating != null)
                Navigating(sender, e);
        }
        private void WFWebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            String url = e.Url.ToString();
            if (BLANK_PAGE.Equals(url) || url.StartsWith(JAVASCRIPT))
                return;

            // A new document starts without the injected globals, so each repository page load
            // re-runs the script; the script's own guard makes a second run in the same document
            // return early.
            if (url.StartsWith(RepositoryURL))
            {
                AddWindowScript();
            }

            // Example: two Navigated events for the same URL raise Navigated only once, while a
            // different URL updates localUrl and raises it again.
            if (String.IsNullOrEmpty(localUrl) || !localUrl.Equals(url))
            {
                localUrl = url;

                if (Navigated != null)
                    Navigated(sender, e);
            }
        }
        /// <summary>
        /// Retries script injection whenever a download starts and unsubscribes itself only after
        /// injection succeeded, so it stays attached while no script window is available.
        /// </summary>
        public void webBrowser_FileDownload(Object sender, EventArgs e)
        {
            if (AddWindowScript())
            {
                WebBrowser.FileDownload -= new EventHandler(webBrowser_FileDownload);
            }
        }

        /// <summary>
        /// Called from Dispose(true); removing the handlers stops the shared mediator from calling
        /// UpdateSessionCookies on a disposed control.
        /// </summary>
        protected void disposing()
        {
            ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
            mediator.RepositoryLoggedIn -= new EventHandler<RepositoryOperationEventArgs>(UpdateSessionCookies);
            mediator.RepositoryConnectionPropertiesChanged -= new EventHandler<RepositoryOperationEventArgs>(UpdateSessionCookies);
        }

        #region HOST PRIVATE ****************************************************************

        private void SetBrowserUrl(string uri)
        {
            // ServicePointManager is static, so this callback applies to every .NET web request in
            // the application domain, including the cookie requests below.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);
            RepositoryUtils.SetSecurityProtocol();

            // cookie
            SetSessionCookies(uri.ToString());

            // Loading about:blank first clears the current document; the Navigating and Navigated
            // handlers ignore that intermediate page.
            WebBrowser.Navigate(EmbeddedWebUIControl.BLANK_PAGE);
            WebBrowser.Navigate(uri);
            // Removing before adding keeps exactly one subscription of each handler however often
            // SetBrowserUrl runs, because delegates for the same method and target compare equal.
            WebBrowser.Navigating -= new WebBrowserNavigatingEventHandler(webBrowser_Navigating);
            WebBrowser.Navigating += new WebBrowserNavigatingEventHandler(webBrowser_Navigating);

            WebBrowser.Navigated -= new WebBrowserNavigatedEventHandler(WFWebBrowser_Navigated);
            WebBrowser.Navigated += new WebBrowserNavigatedEventHandler(WFWebBrowser_Navigated);
        }

        /// <summary>
        /// Reacts only when the event's repository URI equals RepositoryURL and that repository is
        /// ACTIVE, so events from other repositories leave the cookies alone.
        /// </summary>
        private void UpdateSessionCookies(object sender, RepositoryOperationEventArgs args)
        {
            if (RepositoryURL != null && WebBrowser != null && !WebBrowser.IsDisposed)
            {
                ITeamRepository repository = args.repository;
                if (RepositoryURL.Equals(repository.ConnectionInfo.RepositoryURI) && repository.State == TeamRepositoryState.ACTIVE)
                {
                    SetSessionCookies(RepositoryURL);
                }
            }
        }

        /// <summary>
        /// Walks document, window and DOM window and returns false if any is missing, which lets
        /// webBrowser_FileDownload keep retrying; returns true once the script has run.
        /// </summary>
        private bool AddWindowScript()
        {
            HtmlDocument doc = WebBrowser.Document;
            HtmlWindow window = doc != null ? doc.Window : null;
            mshtml.IHTMLWindow2 scriptWindow = window != null ? window.DomWindow as mshtml.IHTMLWindow2 : null;

            if (scriptWindow != null)
            {
                String script = GetWindowScript();
                scriptWindow.execScript(script, "JScript");
                return true;
            }
            return false;
        }

        private String GetWindowScript()
        {
            // Script run in the page's global scope: it exits if _richClientEntryPoint already
            // exists, and otherwise forwards that function to window.external on the window and
            // each reachable frame. It redirects console methods and alert to RichClientLog and
            // replays and then empties _consoleStack and _errorStack.
            String jsScript = @"
            (function() {
                if ('_richClientEntryPoint' in window)
                {
                    return;
                }

                // Hook the rich client entry point global function to the callback
                window._richClientEntryPoint = function _richClientEntryPoint(op)
                {
                    var result = window.external.RichClientEntryPoint(op);
                    return result;
                };

                // Hook in the same global function to the callback on each iFrame in the window
                for (var i = 0; i < frames.length; i++)
                {
                    try
                    {
                        frames[i]._richClientEntryPoint = window._richClientEntryPoint;
                    }
                    catch (e) {}
                }

                if (!window.console) 
                    console = {log: function() {}};
                if (console) {
                    // Hook in the console
                    console.error = function() { window.external.RichClientLog('error', JSON.stringify(arguments)); }
                    console.warn = function() { window.external.RichClientLog('warn', JSON.stringify(arguments)); }
                    console.info = function() { window.external.RichClientLog('info', JSON.stringify(arguments)); }
                    console.log = function() { window.external.RichClientLog('verbose', JSON.stringify(arguments)); }

                    //suppress alert dialogs, log an error instead
                    window.alert = console.error;

                    if ('_consoleStack' in window) {
                        // Playback any console information that the page kept for us before we were called to register the callbacks
                        for (var idx = 0; idx < _consoleStack.length; idx++) {
                             var consoleItem = _consoleStack[idx];
                             console[consoleItem[0]].apply(console, consoleItem[1]);
                        }
                        _consoleStack = [];
                    }

                    // Hook into the window's error handler and playback any errors that happened already
                    window.onerror = function() {
                        console.error.apply(console, arguments);
                    }

                    if ('_errorStack' in window) {
                        for (var idx=0; idx < _errorStack.length; idx++) {
                           window.onerror.apply(window, _errorStack[idx]);
                        }
                        _errorStack = [];
                    }
                }
            })();
            ";
            return jsScript;
        }

        /// <summary>
        /// Accepts a server certificate only when the standard chain and name checks reported no
        /// errors.
        /// </summary>
        private static Boolean ServerCertificateValidationCallback(
            Object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Accept only certificates that pass the standard validation.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Tries the cached session cookies first. If none are found or authentication is required,
        /// it reauthenticates or shows a login and then asks once more. An exception from that
        /// second request propagates to SetSessionCookies.
        /// </summary>
        private System.Net.CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            // see CommonRestClient::obtainCookies
            CookieCollection cookies;
            try
            {
                cookies = WebUIUtils.GetRepositorySessionCookies(repository);
                if (cookies != null)
                {
                    return cookies;
                }
            }
            catch (AuthenticationRequiredException)
            {
                // ignore this and try to login below
            }

            // need to reauth or log in
            if (repository.CanReauthenticate())
            {
                repository.ReAuthenticate();
            }
            else
            {
                CommonLoginUtils.Login(null, repository);
            }

            // should be able to get cookies now
            return WebUIUtils.GetRepositorySessionCookies(repository);
        }

        /// <summary>
        /// Returns the managed repository that the URL belongs to, or null when the URL matches
        /// none.
        /// </summary>
        private static ITeamRepository FindRepository(string url)
        {
            ITeamRepository repository;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repository))
            {
                return repository;
            }
            return null;
        }

        /// <summary>
        /// URLs outside any managed repository set no cookies. Every exception, including a failed
        /// login, is logged and swallowed, so navigation continues without cookies.
        /// </summary>
        private void SetSessionCookies(string url)
        {
            // need to grab existing session cookies in order to display the page
            try
            {
                ITeamRepository repository = FindRepository(url);
                if (repository == null)
                {
                    return;
                }
                CookieCollection cookies = GetRepositorySessionCookies(repository);
                if (cookies != null)
                {
                    foreach (Cookie cookie in cookies)
                    {
                        if (!cookie.Expired)
                        {
                            // Expired cookies are skipped, and each remaining one is stored
                            // against the repository's own URI rather than the page URL passed in;
                            // the return value of InternetSetCookie is not checked.
                            InternetSetCookie(repository.ConnectionInfo.RepositoryURI, cookie.Name, cookie.Value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "GraphicalBaselineWebUIControl::SetSessionCookies() - Exception during evaluating and setting session cookies");
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(e);
            }
        }

        #endregion HOST PRIVATE

        #region Code generated by the Windows Forms Designer

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unhooks the platform mediator events after the components, including the browser,
            // have been disposed.
            if (disposing)
            {
                this.disposing();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser1";
            this.webBrowser.Size = new System.Drawing.Size(150, 150);
            this.webBrowser.TabIndex = 0;
            // 
            // WebUIWFControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.Name = "WebUIWFControl";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.WebBrowser webBrowser;

        #endregion
    }
}
