/*
 * Wraps an ExtendedWebBrowser in a WinForms control that loads repository web pages with the
 * user's session. Before each navigation, SetBroswerUrl finds the repository that owns the
 * address, gets its session cookies (re-authenticating when needed) and writes them into the
 * WinINet cookie store that the browser reads. After a page loads, a click handler is attached to
 * its document so that anchor clicks are offered to WebBrowserEventMediator, which can cancel
 * them. A navigation error puts the control into a one-shot retry mode that reloads the last
 * address with script errors shown.
 */
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;
using mshtml;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Windows.Forms;
using System.Windows.Interop;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.service;
using System.Net.Cache;
using System.Net.Sockets;

namespace com.ibm.team.process.ui.web
{
    public class WebUIWFControl : UserControl
    {
        private string localUrl;
        private System.ComponentModel.IContainer components;
        private ExtendedWebBrowser webBrowser1;

        #region Overwritten
        /// <summary>
        /// The browser is added to components in the constructor, so disposing components also
        /// disposes the browser.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            this.webBrowser1 = new com.ibm.team.process.ui.web.ExtendedWebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(150, 150);
            this.webBrowser1.TabIndex = 0;
            // 
            // WebUIWFControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser1);
            this.Name = "WebUIWFControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Writes a cookie into the WinINet store that the WebBrowser control uses. A cookie
        /// written without an expiry lasts only for the session.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName,
                                                     string lpszCookieData);

        private HtmlDocument clickEventDocument;

        public WebUIWFControl()
        {
            this.InitializeComponent();
            // InitializeComponent does not create the container, so it is created here to own the
            // browser.
            if (components == null)
                components = new Container();

            components.Add(webBrowser1);
            this.Controls.Add(WebBrowser);
            WebBrowser.ScriptErrorsSuppressed = true;
            WebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
            WebBrowser.NavigateError += WebBrowser_NavigateError;
            
        }

        /// <summary>
        /// Returns the last address passed to SetBroswerUrl, or null if no address has been loaded
        /// yet.
        /// </summary>
        public string GetLocalUrl()
        {
            return this.localUrl;
        }

        /// <summary>
        /// ScriptErrorsSuppressed works as a mode flag. While it is true, the first error stops
        /// loading and swaps in the error handler for the next DocumentCompleted. Later errors in
        /// the same cycle do nothing until a normal completion sets the flag back to true.
        /// </summary>
        private void WebBrowser_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            if ( WebBrowser.ScriptErrorsSuppressed)
            {
                // Removing a new delegate instance works because delegates compare equal by target
                // and method.
                WebBrowser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
                WebBrowser.ScriptErrorsSuppressed = false;
                WebBrowser.Stop();
                WebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted_Error);
            }
        }

        /// <summary>
        /// Runs once after an error. It restores the normal handler, then reloads localUrl with
        /// script errors now visible.
        /// </summary>
        private void WebBrowser_DocumentCompleted_Error(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted_Error);
            WebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
            WebBrowser.Navigate(HttpUtility.UrlPathEncode(localUrl));
            PostDocumentCompleted();
        }

        void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowser.ScriptErrorsSuppressed = true;
            PostDocumentCompleted();
        }

        private void PostDocumentCompleted()
        {
            // Returns early when no document is available.
            var doc = WebBrowser.Document;
            // clickEventDocument makes the click handler attach at most once per loaded document.
            if (doc != null && doc != clickEventDocument)
            {
                clickEventDocument = doc;
                doc.Click += new HtmlElementEventHandler(doc_Click);
            }
        }

        /// <summary>
        /// Uses the document's active element, not the event's element, to find the anchor. The
        /// repository URL is null when the page is not in a managed repository.
        /// </summary>
        private void doc_Click(object sender, HtmlElementEventArgs e)
        {
            var doc = sender as HtmlDocument;
            var pageUri = doc.Url.OriginalString;
            var activeElement = doc.ActiveElement;
            if (activeElement != null)
            {
                var anchor = activeElement.DomElement as HTMLAnchorElement;
                if (anchor != null && !string.IsNullOrEmpty(anchor.href) && !string.IsNullOrEmpty(pageUri))
                {
                    var eventHandled = WebBrowserEventMediator.DefaultInstance.RaiseToolWinFormClickedEvent(activeElement,
                        GetRepoURL(pageUri), anchor.href);
                    // Setting ReturnValue to false cancels the browser's default handling of the
                    // click, such as following the link.
                    if (eventHandled)
                        e.ReturnValue = false;
                }
            }
        }

        private static string GetRepoURL(string url)
        {
            ITeamRepository repo;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repo))
            {
                return repo.ConnectionInfo.RepositoryURI;
            }
            return null;
        }
        public ExtendedWebBrowser WebBrowser
        {
            get { return webBrowser1; }
        }

        public Uri CurrentUri
        {
            // Prefers the document's URL, which reflects the loaded page, over the browser's Url.
            // Returns null once the browser is disposed.
            get
            {
                if (WebBrowser != null && !WebBrowser.IsDisposed)
                {
                    if (WebBrowser.Document != null)
                        return WebBrowser.Document.Url;
                    else
                        return WebBrowser.Url;
                }
                return null;
            }
        }

        public void SetWebUrl(string uri)
        {
            if (WebBrowser != null && !WebBrowser.IsDisposed)
            {
                SetBroswerUrl(uri);
            }

        }

        /// <summary>
        /// The order matters: cookies must be in the WinINet store before the real navigation so
        /// the request carries the session. localUrl is set before navigating because the error
        /// retry reloads it. Any failure is traced and rethrown with a generic resource message.
        /// </summary>
        public void SetBroswerUrl(string uri)
        {
            try
            {
                // ServicePointManager is process-wide, so this replaces the validation callback
                // for every HTTP request in the process.
                ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
                RepositoryUtils.SetSecurityProtocol();
                SetSessionCookies(uri.ToString());
                WebBrowser.Navigate("about:blank");
                this.localUrl = uri;
                WebBrowser.Navigate(HttpUtility.UrlPathEncode(this.localUrl));
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                throw new Exception(WebUtilsResources.WebUI_SourceError);
            }
        }

        private static bool ServerCertificateValidationCallback(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when validation reported no policy errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Tries once to read the cookies. On AuthenticationRequiredException it re-authenticates,
        /// or shows the login dialog when it cannot, and then reads again. A second failure
        /// propagates to the caller.
        /// </summary>
        private CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            try
            {
                var cookies = WebUIUtils.GetRepositorySessionCookies(repository);
                return cookies;
            }
            catch (AuthenticationRequiredException)
            {
                //ignore the exception - we'll try reauthenticating to get it
            }

            if (repository.CanReauthenticate())
                repository.ReAuthenticate();
            else
                CommonLoginUtils.Login(null, repository);

            return WebUIUtils.GetRepositorySessionCookies(repository);
        }

        private static ITeamRepository FindRepository(string url)
        {
            ITeamRepository repo;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repo))
            {
                return repo;
            }
            return null;
        }

        public static ITeamRepository GetRepository(string artifactUri)
        {
            ITeamRepository[] allConnectedRepositories = TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories();

            if (!string.IsNullOrEmpty(artifactUri))
            {
                foreach (ITeamRepository repo in allConnectedRepositories)
                {
                    Uri myUri = new Uri(repo.ConnectionInfo.RepositoryURI);
                    string[] Hosts = repo.ConnectionInfo.RepositoryURI.Split(new string[] { myUri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
                    if (artifactUri.StartsWith(Hosts[0]))
                        return repo;
                }
            }
            return null;
        }

        /// <summary>
        /// Tries the managed-repository lookup first and then the host-prefix match. When neither
        /// finds a repository, no cookies are set. In the fallback, the cookie URL is the
        /// repository URI with its trailing slash trimmed. Expired cookies are skipped. Any
        /// exception is only traced, so navigation still proceeds without the cookies.
        /// </summary>
        private void SetSessionCookies(string url)
        {
            try
            {
                ITeamRepository repository = FindRepository(url);
                string cookieHost = string.Empty;
                if (repository == null)
                {
                    repository = GetRepository(url);
                    if (repository == null)
                        return;
                    Uri myUri = new Uri(repository.ConnectionInfo.RepositoryURI);
                    cookieHost = myUri.AbsoluteUri.TrimEnd(new char[] { '/' });
                }
                else
                {
                    cookieHost = repository.ConnectionInfo.RepositoryURI;
                }
                CookieCollection cookies = GetRepositorySessionCookies(repository);
                if (cookies != null)
                {
                    foreach (Cookie cookie in cookies)
                    {
                        if (!cookie.Expired)
                            InternetSetCookie(cookieHost, cookie.Name, cookie.Value);
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Exception during evaluating and setting session cookies");
                RTCTrace.Exception(e);
            }
        }

    }
}
