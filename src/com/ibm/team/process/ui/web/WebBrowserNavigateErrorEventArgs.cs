using System;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// Data of ExtendedWebBrowser.NavigateError: the address that failed, the frame it was meant
    /// for, the status code the browser reported, and whether the browser's own error page is to
    /// be cancelled.
    /// </summary>
    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        public WebBrowserNavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
        {
            Url = url;
            Frame = frame;
            StatusCode = statusCode;
            Cancel = cancel;
        }

        public string Url { get; private set; }

        public string Frame { get; private set; }

        public int StatusCode { get; private set; }

        public bool Cancel { get; set; }
    }
}
