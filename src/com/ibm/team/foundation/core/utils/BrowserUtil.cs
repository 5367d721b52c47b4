using System;
using System.Diagnostics;
using System.Web;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// Opens links with the shell's default handler for the URL.
    /// </summary>
    public class BrowserUtil
    {
        /// <summary>
        /// Opens specified URL in default browser
        /// </summary>
        /// <param name="url">URL to be opened in the default browser</param>
        /// <returns>System.Diagnostics.Process</returns>
        public static Process OpenInDefaultBrowser(String url)
        {
            try
            {
                // encoding the URL not touching the already encoded URL
                return Process.Start(HttpUtility.UrlPathEncode(url));
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Unable to open the specified url");
                RTCTrace.Msg(TraceLevel.Warning, exception.Message);
            }
            // The method returns null when start fails, and also when the shell reuses a browser
            // process that is already running.
            return null;
        }
        public static Process OpenInDefaultBrowser(Uri url)
        {
            return OpenInDefaultBrowser(url.ToString());
        }
    }
}
