using System;

using com.ibm.team.feeds.model;
using com.ibm.team.process.ui;

namespace com.ibm.team.feeds
{
    public  class VisualStudioFeedsUtils
    {
        /// <summary>
        /// A null news item is ignored.
        /// </summary>
        public static void OpenItem(NewsItem newsItem, string repositoryUri)
        {
            if (newsItem == null)
                return;

            //For UI update events that are associated with URIs pertaining to the repository in question.
            if (!String.IsNullOrEmpty(repositoryUri))
            {
                // Listeners get the first chance to open the item in an editor; the browser is the
                // fallback when none handles it or no repository URI is given.
                bool updatedOK = OpenNewsItemInEditor(newsItem, repositoryUri);
                if (updatedOK)
                    return; //For dashboard, work items and build links, we already have a repo client to us and we can make updates to UI.
            }

            OpeItemInWebBrowser(newsItem.getLink());
        }

        public static void OpeItemInWebBrowser(string uri)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(uri);
        }

        private static bool OpenNewsItemInEditor(NewsItem newsItem, string repositoryUri)
        {
            return FeedsListenerRegistry.DefaultInstance.NotifyListeners(newsItem, repositoryUri);
        }

        /// <summary>
        /// Opens the URL directly in the web browser, with no editor lookup.
        /// </summary>
        public static void OpenItem(string url)
        {
            OpeItemInWebBrowser(url);
        }
    }
}
