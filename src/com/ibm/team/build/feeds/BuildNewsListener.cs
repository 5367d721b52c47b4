/*
 * Turns incoming build feed news into pop-up notifications and editor update hints. The singleton
 * subscribes to the feeds mediator's NewsStatusChanged event. For channels whose URL marks them as
 * build provider feeds, it keeps only build-result-changed items, sorts them oldest first, and
 * reduces them to the newest item per build result UUID. Each remaining item gets a pop-up unless
 * it predates the channel's last download time, and each open build result editor for those UUIDs
 * is told, through the dispatcher, to show an update hint.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using System.Windows.Threading;


using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.utils;

using com.ibm.team.RTC.NET.diagnostic;
using SystemTimeSpan = global::System.TimeSpan;

using com.ibm.team.build.notifications;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.foundation.ui.editors;

namespace com.ibm.team.build.feeds
{
    public class BuildNewsListener
    {
        private readonly List<string> BuildChannelUrls;
        private static BuildNewsListener instance;

        private readonly object lockinstance = new object();

        private BuildNewsListener()
        {
            BuildChannelUrls = new List<string>();

            FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
            mediator.NewsStatusChanged += new EventHandler<NewsEventArgs>(OnNewsStatusChanged);
        }

        /// <summary>
        /// Creates the listener on first access; InitBuildNewsListener does the same without
        /// returning it.
        /// </summary>
        public static BuildNewsListener Instance
        {
            get { return instance ?? (instance = new BuildNewsListener()); }
        }

        public static void InitBuildNewsListener()
        {
            if (instance == null)
            {
                instance = new BuildNewsListener();
            }
        }

        #region methods

        private void OnNewsStatusChanged(object sender, NewsEventArgs args)
        {
            if (IsNewsItemFromBuildProvider(args.Channel))
            {
                var sortedBuildNews = CollectBuildNews(args.AddedNews);
                ProcessBuildNews(sortedBuildNews, args.Dispatcher);
            }
        }

        /// <summary>
        /// A plain substring test on the channel URL; the per-definition URLs built by
        /// BuildFeedConfigurer contain provider=build.
        /// </summary>
        private bool IsNewsItemFromBuildProvider(Channel channel)
        {
            string channelUrl = channel.getUrl();
            string providerKey = "provider=build";
            if (channelUrl.Contains(providerKey))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Null input yields an empty list. Sorting by LastUpdatedDate ascending lets
        /// ProcessBuildNews keep the latest item per build simply by overwriting.
        /// </summary>
        private List<NewsItem> CollectBuildNews(NewsItem[] newsItems)
        {
            var sortedBuildNews = new List<NewsItem>();

            if (newsItems != null)
            {
                foreach (NewsItem tempNewsItem in newsItems)
                {
                    if (BuildFeedConstants.BUILD_RESULT_CHANGED_EVENT_CATEGORY.Equals(tempNewsItem.getCategory()))
                    {
                        sortedBuildNews.Add(tempNewsItem);
                    }
                }

                sortedBuildNews.Sort(
                                (n1, n2) => n1.LastUpdatedDate.CompareTo(n2.LastUpdatedDate)
                    );
            }

            return sortedBuildNews;
        }

        /// <summary>
        /// Items without an itemId attribute are dropped. Because the input is oldest first, a
        /// later item for the same UUID replaces the earlier one. For A(t1, X), C(t2, Y) and B(t3,
        /// X), X maps to B and Y maps to C, giving one pop-up and one hint per build result.
        /// Nothing is shown when no item has a UUID.
        /// </summary>
        private void ProcessBuildNews(IEnumerable<NewsItem> sortedBuildNews, Dispatcher dispatcher)
        {
            var buildUpdateNews = new Dictionary<string, NewsItem>();

            foreach (NewsItem newsItem in sortedBuildNews)
            {
                string resultUUID = newsItem.getCustomAttribute(BuildFeedConstants.NS_URI, BuildFeedConstants.ITEMID);
                if (resultUUID != null)
                {
                    if (buildUpdateNews.ContainsKey(resultUUID))
                    {
                        buildUpdateNews[resultUUID] = newsItem;
                    }
                    else
                    {
                        buildUpdateNews.Add(resultUUID, newsItem);
                    }
                }
            }


            if (buildUpdateNews.Count > 0)
            {
                DisplayPopup(buildUpdateNews.Values, dispatcher);

                DisplayUpdateHintInEditors(buildUpdateNews.Keys, dispatcher);
            }
        }


       
        /// <summary>
        /// Only editors whose controller is a BuildResultEditViewController are touched.
        /// DisplayUpdateHint is queued on the given dispatcher at Background priority rather than
        /// called here, with the controller passed as the delegate's argument.
        /// </summary>
        private void DisplayUpdateHintInEditors(ICollection<string> resultUUIDs, Dispatcher dispatcher)
        {
            foreach (string resultUUID in resultUUIDs)
            {
                RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(resultUUID);
                if (controller is BuildResultEditViewController)
                {
                    BuildResultEditViewController resultController = controller as BuildResultEditViewController;
                    dispatcher.BeginInvoke(new ParameterizedThreadStart(delegate(object args)
                    {
                        if (args == null)
                        {
                            return;
                        }
                        BuildResultEditViewController editController = args as BuildResultEditViewController;
                        editController.DisplayUpdateHint();
                    }), DispatcherPriority.Background, new object[] { resultController });
                }
            }
        }

        /// <summary>
        /// The last download time is looked up once, for the channel and current user of the first
        /// item, and reused for the rest. firstNews is cleared only after that lookup succeeds, so
        /// a failed lookup is retried with the next item. Items last updated strictly before that
        /// time are skipped, and items at or after it get a pop-up. A failure on one item is traced
        /// and the loop continues.
        /// </summary>
        private void DisplayPopup(IEnumerable<NewsItem> newsItems, Dispatcher dispatcher)
        {
            bool firstNews = true;
            DateTime lastDownloadTime = new DateTime(0);

            if (newsItems == null)
            {
                return;
            }

            foreach (NewsItem newsItem in newsItems)
            {
                try
                {
                    if (firstNews)
                    {
                        string currUserId =
                           ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(newsItem.getChannel().Info.RepositoryId);
                        lastDownloadTime =
                            FeedTimeStampManager.Instance.GetLastDownloadTime(newsItem.getChannel().getUrl(),
                                                                              currUserId).ToUniversalTime();
                        firstNews = false;
                    }

                    if (lastDownloadTime.CompareTo(newsItem.LastUpdatedDate.UtcDateTime) > 0)
                    {
                        continue;
                    }
                    BuildNotification notify = new BuildNotification(newsItem, dispatcher);
                    notify.DisplayPopup();
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                                 "Failed to show pop-up notification for Build Event" + e);
                }
            }
        }

        #endregion methods
    }
}
