using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// The Windows Forms browser control plus the NavigateError event of the browser's
    /// DWebBrowserEvents2 connection point, which the base control does not surface.
    /// </summary>
    public class ExtendedWebBrowser : WebBrowser
    {
        private AxHost.ConnectionPointCookie cookie;
        private BrowserEventSink sink;

        /// <summary>
        /// Raised when a navigation fails (for example an HTTP error or an unreachable server).
        /// </summary>
        public event WebBrowserNavigateErrorEventHandler NavigateError;

        /// <summary>
        /// Connects the event sink to the browser once its ActiveX instance exists.
        /// </summary>
        protected override void CreateSink()
        {
            base.CreateSink();
            sink = new BrowserEventSink(this);
            cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, sink, typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (cookie != null)
            {
                cookie.Disconnect();
                cookie = null;
            }
            sink = null;
            base.DetachSink();
        }

        protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e)
        {
            WebBrowserNavigateErrorEventHandler handler = NavigateError;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Receives the browser's DWebBrowserEvents2 calls and passes them to the control.
        /// </summary>
        private class BrowserEventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly ExtendedWebBrowser browser;

            public BrowserEventSink(ExtendedWebBrowser browser)
            {
                this.browser = browser;
            }

            public void NavigateError(object pDisp, ref object URL, ref object frame, ref object statusCode, ref bool cancel)
            {
                WebBrowserNavigateErrorEventArgs e = new WebBrowserNavigateErrorEventArgs(
                    Convert.ToString(URL), Convert.ToString(frame), Convert.ToInt32(statusCode), cancel);
                browser.OnNavigateError(e);
                cancel = e.Cancel;
            }
        }
    }
}
