/*
 * Opens links clicked in embedded web browsers as artifacts. The constructor looks up the web UI
 * provider service and registers a click listener with the shared browser event mediator. Each
 * click's href is parsed into a URI, and its absolute form is passed to OpenArtifactUtil. Parse
 * and open failures are logged as warnings instead of being thrown.
 */
namespace com.ibm.team.process.ui.teamartifacts.web
{
    using com.ibm.team.process.ui.web;
    using com.ibm.team.process.ui.utils;
    using System;
    using com.ibm.team.process.ui.events;
    using com.ibm.team.RTC.NET.diagnostic;

    public class DefaultWebEventsHandler
    {
        private IVisualStudioWebUIProvider webUIProvider;

        public DefaultWebEventsHandler()
        {
            // The `as` cast leaves the field null if the service is missing or of another type.
            this.webUIProvider = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SWebUIProvider)) as IVisualStudioWebUIProvider;
            // Every new instance adds another listener; clicks reach it only when the
            // DefaultKeyMatcher accepts them.
            WebBrowserEventMediator.DefaultInstance.AddClickListener(this.WebBrowserProcessLinkClicked, new DefaultKeyMatcher());
        }

        private void WebBrowserProcessLinkClicked(object sender, WebBrowserEventArgument e)
        {
            Uri webUrl;
            try
            {
                // A relative href such as "page.html", or a null one, throws here, so the click is
                // logged and dropped.
                webUrl = new Uri(e.Href);
            }
            catch (System.Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "DefaultWebEventsHandler::WebBrowserProcessLinkClicked : error - " + ex);
                return;
            }
            this.OpenWebURL(webUrl);
        }

        public void OpenWebURL(Uri webUrl)
        {
            try
            {

                String strUrl = webUrl.AbsoluteUri;
                OpenArtifactUtil.OpenArtifact(null, strUrl);
            }
            catch (System.Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "DefaultWebEventsHandler::OpenWebURL : error - " + ex);
            }
        }
    }
}
