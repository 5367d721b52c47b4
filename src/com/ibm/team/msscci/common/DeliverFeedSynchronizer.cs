using System;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.common.@internal
{
    /// <summary>
    /// Keeps the pending changes of the provider's sandbox in step with the deliveries the feeds
    /// announce: when delivery news arrives and the preference to sync pending changes with feed
    /// deliver events is on, the sync view of the current sandbox is refreshed.
    /// </summary>
    public class DeliverFeedSynchronizer
    {
        private static readonly object s_lockObject = new object();
        private static DeliverFeedSynchronizer s_instance;

        /// <summary>
        /// The one synchronizer; creating it subscribes it to the feeds for the rest of the session.
        /// </summary>
        public static DeliverFeedSynchronizer DefaultInstance
        {
            get
            {
                lock (s_lockObject)
                {
                    if (s_instance == null)
                    {
                        s_instance = new DeliverFeedSynchronizer();
                    }
                    return s_instance;
                }
            }
        }

        private DeliverFeedSynchronizer()
        {
            FeedsEventMediator.DefaultInstance.NewsStatusChanged += OnNewsStatusChanged;
        }

        private void OnNewsStatusChanged(object sender, NewsEventArgs args)
        {
            string sandboxPath = FilesystemClient.DefaultInstance.CurrentSandbox;
            if (args.AddedNews == null || String.IsNullOrEmpty(sandboxPath) || !ScmPreferences.Instance.SyncPCWithFeedsDeliverEvents)
            {
                return;
            }
            foreach (NewsItem item in args.AddedNews)
            {
                string category = item.getCategory();
                if (ScmEventConstants.EVENT_CATEGORY_DELIVERY.Equals(category) || ScmEventConstants.EVENT_CATEGORY_BASELINEDELIVERY.Equals(category))
                {
                    try
                    {
                        FilesystemClient.DefaultInstance.GetRefreshSyncView(sandboxPath, null);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Exception(e);
                    }
                    return;
                }
            }
        }
    }
}
