/*
 * COM-visible bridge that passes id and value calls through to the news items page's item viewer.
 */
using com.ibm.team.feeds.view.javascript;
using System;
using System.Runtime.InteropServices;
namespace com.ibm.team.feeds.view.helper
{
    [ComVisible(true)]
    public class ScriptingMediatorObject
    {
        private NewsItemsViewPage newsItemsView;

        public ScriptingMediatorObject(NewsItemsViewPage newsItemsView)
        {
            this.newsItemsView = newsItemsView;
        }

        public void CommunicateToCHash(String id, String value)
        {
            // Forwards both strings unchanged to ItemViewer.OnCallBack on the page given to the
            // constructor.
            newsItemsView.ItemViewer.OnCallBack(id, value);
        }
    }
}
