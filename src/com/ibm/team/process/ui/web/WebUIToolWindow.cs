/*
 * Hosts a web page inside a Visual Studio tool window and keeps the window caption in step with
 * the page being shown. The constructor builds a WebUIWFControl, exposes it as the pane's window
 * and listens to its navigation and document-completed events, each of which recomputes the
 * caption. Callers load pages through UpdateElementHost and read the current address or the
 * disposal state, and all of these calls pass straight through to the hosted control.
 */
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using mshtml;
using System;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace com.ibm.team.process.ui.web
{
    [Guid("4DAC1893-E4A5-48A9-A74D-B048DEAA746A")]
    public class WebUIToolWindow : WpfToolWindowPane
    {
        private readonly WebUIWFControl webControl;
        public string Title { get; set; }
        public string Key { get; set; }

        /// <summary>
        /// The caption starts as the resource default, and with Title and Key null the first update
        /// uses the page's own title.
        /// </summary>
        public WebUIToolWindow() : base(null)
        {
            Caption = global::com.ibm.team.process.ui.resources.WebUtilsResources.WebUIToolWindowTitle;
            this.BitmapResourceID = 301;
            this.BitmapIndex = 5;
            webControl = new com.ibm.team.process.ui.web.WebUIWFControl();
            Title = null;
            Key = null;
            // Navigated fires before the page finishes loading and DocumentCompleted fires
            // afterwards, so the caption changes early and then settles on the final title.
            webControl.WebBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
            webControl.WebBrowser.Navigated += WebBrowser_Navigated;
        }

        void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            UpdateDocumentTitle();
        }

        void WebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            UpdateDocumentTitle();
        }

        public override IWin32Window Window
        {
            get { return webControl; }
        }

        /// <summary>
        /// Title is used only when both Title and Key are set and the current address contains Key.
        /// For example, Key "dashboards" with a URL ending in /dashboards/12 shows Title. Otherwise
        /// the page title is used, and an empty page title falls back to the resource default.
        /// Nothing changes once the browser is disposed.
        /// </summary>
        private void UpdateDocumentTitle()
        {
            if (webControl != null && webControl.WebBrowser != null && !webControl.WebBrowser.IsDisposed)
            {
                if (!string.IsNullOrEmpty(Title) &&
                     !string.IsNullOrEmpty(Key) &&
                    !string.IsNullOrEmpty(webControl.WebBrowser.Url.AbsoluteUri) &&
                     webControl.WebBrowser.Url.AbsoluteUri.Contains(Key))
                {
                    Caption = this.Title;
                }
                else
                {
                    // The title on the document object is preferred, and DocumentTitle is read
                    // only when no document object exists yet.
                    if (webControl.WebBrowser.Document != null)
                    {
                        Caption = webControl.WebBrowser.Document.Title != string.Empty ? webControl.WebBrowser.Document.Title : WebUtilsResources.WebUIToolWindowTitle;
                    }
                    else
                    {
                        Caption = webControl.WebBrowser.DocumentTitle != string.Empty ? webControl.WebBrowser.DocumentTitle : WebUtilsResources.WebUIToolWindowTitle;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the given address into the hosted browser with repository session cookies, and
        /// does nothing if the browser is already disposed.
        /// </summary>
        public void UpdateElementHost(string webUrl)
        {
            webControl.SetWebUrl(webUrl);
        }

        public Uri GetCurrentUriDisplayed()
        {
            return webControl.CurrentUri;
        }

        public bool IsDisposed
        {
            get { return webControl.WebBrowser.IsDisposed; }
        }
    }
}
