using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// The news engine of the feeds library. It subscribes to channels (kept by the FeedModel,
    /// which stores them in the preferences), loads their news in the background through the
    /// LoadManager (which reloads a channel at its update interval), merges the loaded news into
    /// the channel, and tells the listeners through the FeedsEventMediator.
    /// </summary>
    public class FeedManager
    {
        private static FeedManager instance;
        private static readonly object lockInstance = new object();

        private readonly LoadManager loadManager;
        private readonly object newsLock = new object();
        private readonly HashSet<String> skipItemCategories = new HashSet<String>();
        private readonly Dictionary<FeedTypes, IItemViewerLabelProvider> labelProviders = new Dictionary<FeedTypes, IItemViewerLabelProvider>();
        private readonly FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;

        private FeedManager()
        {
            loadManager = new LoadManager(this);
            mediator.RefreshFeeds += new EventHandler<EventArgs>(RefreshAllFeeds);
        }

        /// <summary>
        /// The one feed manager of the process.
        /// </summary>
        public static FeedManager getDefault()
        {
            lock (lockInstance)
            {
                if (instance == null)
                {
                    instance = new FeedManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The dispatcher of the UI thread the feeds are shown on; news events carry it, so that
        /// listeners can show what they make of the news there. Null without a UI.
        /// </summary>
        public Dispatcher Dispatcher { get; set; }

        #region Categories and label providers

        /// <summary>
        /// The event categories whose news items can't be opened.
        /// </summary>
        public HashSet<String> SkipItemCategories
        {
            get { return skipItemCategories; }
        }

        public void AddSkipItemCategory(String category)
        {
            lock (skipItemCategories)
            {
                skipItemCategories.Add(category);
            }
        }

        /// <summary>
        /// A comment can be written on a news item about a work item (the comment is added to the
        /// work item).
        /// </summary>
        public bool CanCreateInlineComment(String category)
        {
            return category != null && category.StartsWith("com.ibm.team.workitem", StringComparison.Ordinal);
        }

        /// <summary>
        /// Registers the label provider of the news of one type of feed; an earlier one is only
        /// replaced when replace is set.
        /// </summary>
        public void AddLabelProvider(FeedTypes feedType, IItemViewerLabelProvider provider, bool replace)
        {
            lock (labelProviders)
            {
                if (replace || !labelProviders.ContainsKey(feedType))
                {
                    labelProviders[feedType] = provider;
                }
            }
        }

        /// <summary>
        /// The label provider registered for the type of feed, or null.
        /// </summary>
        public IItemViewerLabelProvider GetLabelProvider(FeedTypes feedType)
        {
            lock (labelProviders)
            {
                IItemViewerLabelProvider provider;
                return labelProviders.TryGetValue(feedType, out provider) ? provider : null;
            }
        }

        #endregion

        #region Channels

        /// <summary>
        /// The subscribed channel with this URL, or null.
        /// </summary>
        public Channel getChannel(String url)
        {
            return FeedModel.DefaultInstance.GetChannel(url);
        }

        /// <summary>
        /// Subscribes to the channel; the feed model stores it in the preferences. A channel whose
        /// URL is subscribed already is left out.
        /// </summary>
        public void addChannel(Channel channel)
        {
            FeedModel model = FeedModel.DefaultInstance;
            if (model.GetChannel(channel.getUrl()) != null)
            {
                return;
            }
            model.AddChannel(channel, new HashSet<String>(), false);
            mediator.OnChannelAdded(new ChannelEventArgs(channel, true));
        }

        /// <summary>
        /// Subscribes to a feed of the repository (its URI is the channel's repository id) and
        /// loads its news when the repository is logged in.
        /// </summary>
        public void AddFeedToRepository(ITeamRepository repository, Channel channel)
        {
            if (String.IsNullOrEmpty(channel.Info.RepositoryId))
            {
                channel.Info.RepositoryId = repository.ConnectionInfo.RepositoryURI;
                channel.Info.RepositoryName = repository.ConnectionInfo.Name;
            }
            addChannel(channel);
            if (repository.State == TeamRepositoryState.LOGGED_IN)
            {
                loadNews(channel);
            }
        }

        /// <summary>
        /// Unsubscribes: loading stops, the news of the channel is dropped, and the feed model
        /// removes it from the preferences.
        /// </summary>
        public void removeChannel(Channel channel)
        {
            loadManager.CancelChannel(channel);
            FeedModel.DefaultInstance.RemoveChannel(channel, false);
            mediator.OnChannelRemoved(new ChannelEventArgs(channel, true));
        }

        /// <summary>
        /// Stores the changed settings of a subscribed channel.
        /// </summary>
        public void editChannel(Channel channel)
        {
            if (channel == null)
            {
                return;
            }
            FeedModel.DefaultInstance.EditChannel(channel, true);
            mediator.OnChannelEdited(new ChannelEventArgs(channel, true));
        }

        /// <summary>
        /// Loads the news of the channel in the background; while it loads, isLoading is true.
        /// The channel then reloads at its update interval.
        /// </summary>
        public void loadNews(Channel channel)
        {
            if (channel == null)
            {
                return;
            }
            OperationRunner<Channel, object> runner = new OperationRunner<Channel, object>(new HiddenProgressViewer());
            runner.Run(delegate(Channel c, IProgressMonitor monitor)
                {
                    loadManager.LoadChannel(c, monitor);
                    return null;
                },
                channel,
                delegate(Channel c, object result, bool isCancelled, Exception error)
                {
                    if (error != null)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "FeedManager: loading " + c.getUrl() + " failed: " + error);
                    }
                    c.setIsLoading(false);
                    fireChannelStatusChangedEvent(new ChannelEventArgs(c, false));
                });
        }

        /// <summary>
        /// Stops reloading the channel at its update interval (a load running now still ends).
        /// </summary>
        public void unscheduleChannel(Channel channel)
        {
            loadManager.unschedule(channel);
        }

        private void RefreshAllFeeds(object sender, EventArgs args)
        {
            foreach (Channel channel in FeedModel.DefaultInstance.GetChannels().GetInternalContents().ToArray())
            {
                channel.setExplicitRefresh(true);
                loadNews(channel);
            }
        }

        #endregion

        #region News

        /// <summary>
        /// Merges the news just read from the channel's feed into the channel: an entry it holds
        /// unchanged is left out, a changed one replaces the old one. New items are read when their
        /// id is among the read items of the repository (or of the channel, for an external feed).
        /// The item and age limits of the channel then drop the oldest items, the filters are
        /// applied again, and the listeners are told what was added and removed.
        /// </summary>
        public void AddNews(Channel channel, List<NewsItem> news)
        {
            List<NewsItem> added = new List<NewsItem>();
            List<NewsItem> removed = new List<NewsItem>();
            lock (newsLock)
            {
                HashSet<String> readItems = channel.IsExternalFeed || String.IsNullOrEmpty(channel.Info.RepositoryId)
                    ? FeedModel.DefaultInstance.GetReadItems(channel)
                    : FeedModel.DefaultInstance.GetReadItemsTable(channel.Info.RepositoryId);

                foreach (NewsItem item in news)
                {
                    NewsItem existing = channel.getAllItems().FirstOrDefault(i => i.getId() != null && i.getId() == item.getId());
                    if (existing != null)
                    {
                        if (existing.sameContent(item))
                        {
                            continue;
                        }
                        channel.removeNewsItem(existing);
                        removed.Add(existing);
                    }
                    item.setChannel(channel);
                    item.setIsRead(item.getId() != null && readItems.Contains(item.getId()));
                    channel.addNewsItem(item);
                    added.Add(item);
                    if (!String.IsNullOrEmpty(item.getCategory()))
                    {
                        FeedsFilterRegistry.INSTANCE.AddToKnownCategories(item.getCategory());
                    }
                }

                foreach (NewsItem old in ItemsBeyondLimits(channel))
                {
                    channel.removeNewsItem(old);
                    if (added.Remove(old))
                    {
                        continue;
                    }
                    removed.Add(old);
                }

                channel.AggregatedNewsItems.RemoveNewsFromBin(removed.Select(i => Wrap(i)).ToList());
                channel.AggregatedNewsItems.AddNewsToBin(added.Select(i => Wrap(i)).ToList());
                channel.setUnreadCount(channel.getAllItems().Count(i => !i.isIsRead()));
                channel.FilterManager.ApplyFilter();
            }

            if (added.Count > 0 || removed.Count > 0)
            {
                NewsEventArgs args = new NewsEventArgs(channel);
                args.AddedNews = added.ToArray();
                args.RemovedNews = removed.ToArray();
                args.Dispatcher = Dispatcher;
                fireNewsStatusChangedEvent(args);
            }
        }

        private static NewsItemWrapper Wrap(NewsItem item)
        {
            return new NewsItemWrapper(null, item.getTitle(), NewsItemType.NEWSITEM, null, item, true);
        }

        /// <summary>
        /// The items the channel's limits drop: those older than the age limit (milliseconds),
        /// and those past the item limit, newest kept.
        /// </summary>
        private static List<NewsItem> ItemsBeyondLimits(Channel channel)
        {
            List<NewsItem> newestFirst = channel.getAllItems().OrderByDescending(i => i.LastUpdatedDate).ToList();
            List<NewsItem> beyond = new List<NewsItem>();
            if (channel.IsLimitAge && channel.getAgeLimit() > 0)
            {
                DateTimeOffset oldest = DateTimeOffset.Now - TimeSpan.FromMilliseconds(channel.getAgeLimit());
                beyond.AddRange(newestFirst.Where(i => i.LastUpdatedDate < oldest));
            }
            if (channel.IsLimitItem && channel.getItemLimit() > 0)
            {
                beyond.AddRange(newestFirst.Skip(channel.getItemLimit()).Where(i => !beyond.Contains(i)));
            }
            return beyond;
        }

        /// <summary>
        /// Tells the listeners that news of a channel arrived, went away, or was marked read or
        /// unread; the feed model keeps the read items of each repository in the preferences.
        /// </summary>
        public void fireNewsStatusChangedEvent(NewsEventArgs args)
        {
            if (args.Dispatcher == null)
            {
                args.Dispatcher = Dispatcher;
            }
            mediator.OnNewsStatusChanged(args);
            if (args.IsMarkedAllRead)
            {
                mediator.OnAllNewsReadStateChanged(args);
            }
        }

        public void fireChannelEditedEvent(ChannelEventArgs args)
        {
            mediator.OnChannelEdited(args);
        }

        public void fireChannelStatusChangedEvent(ChannelEventArgs args)
        {
            mediator.OnChannelStatusChanged(args);
        }

        /// <summary>
        /// Asks the views that show the channel to draw it again.
        /// </summary>
        public void fireRefreshFeedEvent(Channel channel)
        {
            mediator.OnRefreshFeedsView(new FeedsEventArgs(channel));
        }

        #endregion
    }
}
