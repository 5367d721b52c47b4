namespace com.ibm.team.process.ui
{
    using com.ibm.team.foundation.core.utils;
    
    /// <summary>
    /// A default implementation of <see cref="IWebClientUIProvider"/> that opens urls in the default browser
    /// </summary>
    public class DefaultWebClientUIProvider : IWebClientUIProvider
    {
        /// <inheritdoc />
        public void OpenWebURL(string webUrl)
        {
            // The title and key arguments of the other overloads, and the test mode flag, are
            // ignored; every overload opens the same address in the default browser.
            BrowserUtil.OpenInDefaultBrowser(webUrl);
        }

        /// <inheritdoc />
        public void OpenWebURL(string webUrl, bool testMode)
        {
            BrowserUtil.OpenInDefaultBrowser(webUrl);
        }

        /// <inheritdoc />
        public void OpenWebURL(string webUrl, string title, string key)
        {
            BrowserUtil.OpenInDefaultBrowser(webUrl);
        }
    }
}
