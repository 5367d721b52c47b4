/*
 * Opens web addresses either in the default browser or in a web UI tool window inside the package,
 * depending on the user's UseExternalBrowser preference. Tool windows are found by scanning ids
 * from 0 up to the package's count of created windows, skipping any that are missing, frameless or
 * disposed. If such a window already shows the URL, that window is reused; otherwise the package
 * allocates a new index and creates one. The chosen window is then loaded with the URL and shown.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.process.ui.web;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio.Shell;
using Trace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;
using com.ibm.team.process.ui.teamartifacts.resources;

namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
    /// <summary>
    /// Defines interfaces for services and extensions to use.
    /// </summary>
    public class WebUIProvider : IVisualStudioWebUIProvider, IWebClientUIProvider, SWebUIProvider
    {
        private readonly TeamArtifactPackage package;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="package"></param>
        public WebUIProvider(TeamArtifactPackage package)
        {
            this.package = package;
        }

        /// <summary>
        /// Open the WebUI in a tool window or an external browser (if so specified in the user preferences)
        /// </summary>
        /// <param name="webUrl">the web URL in string</param>
        public void OpenWebURL(string webUrl)
        {
            if (ClientEnvironment.CurrentPreferenceProvider.UseExternalBrowser)
            {
                BrowserUtil.OpenInDefaultBrowser(webUrl);
            }
            else
            {
                CreateNewToolWindow(webUrl);
            }
        }

        /// <summary>
        /// Takes the same browser-or-tool-window path as the single-argument overload.
        /// </summary>
        public void OpenWebURL(string webUrl, bool testMode)
        {
            if (ClientEnvironment.CurrentPreferenceProvider.UseExternalBrowser)
            {
                BrowserUtil.OpenInDefaultBrowser(webUrl);
            }
            else
            {
                CreateNewToolWindow(webUrl);
            }
        }

        public void OpenWebURL (string webUrl, string title, string key)
        {
            if (ClientEnvironment.CurrentPreferenceProvider.UseExternalBrowser)
            {
                BrowserUtil.OpenInDefaultBrowser(webUrl);
            }
            else
            {
                // The title and key are set only on the tool window path. The external browser
                // path does not use them, and a null window skips them.
                WebUIToolWindow tw = CreateNewToolWindow(webUrl);
                if (tw != null)
                {
                    tw.Title = title;
                    tw.Key = key;
                }
            }
        }

        public ToolWindowPane[] GetWebUIToolWindows()
        {
            List<ToolWindowPane> windowList = new List<ToolWindowPane>();
            // Because create is false, this sees only windows that already exist. For example,
            // with three created and window 1 disposed, the result holds windows 0 and 2.
            for (int i=0; i < package.NumWebUIToolWindowsCreated; i++)
            {
                WebUIToolWindow webUIToolWindow = package.FindToolWindow(typeof(WebUIToolWindow), i, false) as WebUIToolWindow;
                if (webUIToolWindow != null && webUIToolWindow.Frame != null && !webUIToolWindow.IsDisposed)
                {
                    windowList.Add(webUIToolWindow);
                }
            }
            return windowList.ToArray();
        }

        public WebUIToolWindow FindWebUIToolWindows(string webUrl)
        {
            WebUIToolWindow foundWindow = null;
            for (int i = 0; i < package.NumWebUIToolWindowsCreated; i++)
            {
                WebUIToolWindow webUIToolWindow = package.FindToolWindow(typeof(WebUIToolWindow), i, false) as WebUIToolWindow;
                if (webUIToolWindow != null && webUIToolWindow.Frame != null && !webUIToolWindow.IsDisposed)
                {
                    WebUIWFControl webUIControl = webUIToolWindow.Window as WebUIWFControl;
                    // Matches by exact string equality with the control's local URL, so the first
                    // live window showing that address wins. If none matches, the method returns
                    // null.
                    if (webUIControl != null && webUIControl.GetLocalUrl() == webUrl )
                    {
                        foundWindow = webUIToolWindow;
                        break;
                    }
                }
            }
            return foundWindow;
        }

        private WebUIToolWindow CreateNewToolWindow(string webUrl)
        {
            WebUIToolWindow tw = FindWebUIToolWindows(webUrl);
            if (tw == null)
            {
                int index = package.GetNewWebUIToolWindowIndex();
                tw = package.CreateNewWebUIToolWindow(index);
            }
            // A window without a frame is returned to the caller but is neither loaded nor shown.
            if ((tw != null) && (tw.Frame != null))
            {
                WebUIToolWindow webUIToolWindow = tw;
                webUIToolWindow.UpdateElementHost(webUrl);
                package.ShowToolWindow(webUIToolWindow);
            }
            return tw;
        }
    }
}
