using System;
using System.Collections.Generic;
using System.Drawing;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;

namespace com.ibm.team.feeds.impl
{
    /// <summary>
    /// A subscribed feed: its address and settings, where it belongs (Info), the news items read
    /// from it and the state of loading them. The news items are also kept aggregated (one bin per
    /// link and category) for the views, and the filtered bins are the ones the views show.
    /// </summary>
    public class ChannelImpl : Channel, IDisposable
    {
        private readonly object itemsLock = new object();
        private List<NewsItem> items = new List<NewsItem>();

        private String title;
        private String homepage;
        private String url;
        private String description;
        private String category;
        private int updateInterval;
        private String lastError;
        private String lastModified;
        private Color color = Color.Empty;
        private bool forceDownload;
        private long ageLimit;
        private int itemLimit;
        private bool loading;
        private int unreadCount;
        private String previousURL;
        private bool explicitRefresh;

        private ChannelInfo info = new ChannelInfo();
        private List<NewsitemAggregationBin> filteredItems = new List<NewsitemAggregationBin>();
        private AggregatedNewsitemProvider aggregatedNewsItems;
        private FeedFilterManager filterManager;

        public ChannelImpl()
        {
            FeedType = FeedTypes.UNKNOWN;
            aggregatedNewsItems = new AggregatedNewsitemProvider(this);
            filterManager = new FeedFilterManager(this);
        }

        #region Settings

        public String getTitle() { return title; }

        public void setTitle(String value) { title = value; }

        public String getHomepage() { return homepage; }

        public void setHomepage(String value) { homepage = value; }

        public String getUrl() { return url; }

        public void setUrl(String value) { url = value; }

        public String getDescription() { return description; }

        public void setDescription(String value) { description = value; }

        public String getCategory() { return category; }

        public void setCategory(String value) { category = value; }

        /// <summary>
        /// Minutes between two loads when positive, seconds when negative, no reload when zero.
        /// </summary>
        public int getUpdateInterval() { return updateInterval; }

        public void setUpdateInterval(int value) { updateInterval = value; }

        public String getLastError() { return lastError; }

        public void setLastError(String value) { lastError = value; }

        public String getLastModified() { return lastModified; }

        public void setLastModified(String value) { lastModified = value; }

        public Color getColor() { return color; }

        public void setColor(Color value) { color = value; }

        public bool isForceDownload() { return forceDownload; }

        public void setForceDownload(bool value) { forceDownload = value; }

        public long getAgeLimit() { return ageLimit; }

        public void setAgeLimit(long value) { ageLimit = value; }

        public int getItemLimit() { return itemLimit; }

        public void setItemLimit(int value) { itemLimit = value; }

        public bool ExternalAuthenticationNeeded { get; set; }

        public String Username { get; set; }

        public String Password { get; set; }

        public bool IsExternalFeed { get; set; }

        public bool ReloadAll { get; set; }

        public bool IsAutoUpdate { get; set; }

        public bool IsLoadOnStartup { get; set; }

        public bool IsLimitItem { get; set; }

        public bool IsLimitAge { get; set; }

        public ChannelInfo Info
        {
            get { return info; }
            set { info = value; }
        }

        public FeedTypes FeedType { get; set; }

        /// <summary>
        /// The icon the views show for the news items of this feed.
        /// </summary>
        public Uri ChildIcon { get; set; }

        #endregion

        #region Loading state

        public bool isLoading() { return loading; }

        public void setIsLoading(bool loading) { this.loading = loading; }

        public String getPreviousURL() { return previousURL; }

        public void setPreviousURL(String previousURL) { this.previousURL = previousURL; }

        public bool isExplicitRefresh() { return explicitRefresh; }

        public void setExplicitRefresh(bool isExplicit) { explicitRefresh = isExplicit; }

        public int getUnreadCount() { return unreadCount; }

        public void setUnreadCount(int count) { unreadCount = count; }

        /// <summary>
        /// Changes the unread count by delta (negative when items were read); it never goes below
        /// zero.
        /// </summary>
        public void increaseUnreadCount(int delta)
        {
            unreadCount = Math.Max(0, unreadCount + delta);
        }

        #endregion

        #region News items

        public List<NewsitemAggregationBin> FilteredItems
        {
            get { return filteredItems; }
            set { filteredItems = value; }
        }

        public AggregatedNewsitemProvider AggregatedNewsItems
        {
            get { return aggregatedNewsItems; }
        }

        public FeedFilterManager FilterManager
        {
            get { return filterManager; }
        }

        /// <summary>
        /// The items that are neither deleted nor hidden.
        /// </summary>
        public NewsItem[] getItems()
        {
            lock (itemsLock)
            {
                return items.FindAll(i => !i.isDeleted() && i.isIsVisible()).ToArray();
            }
        }

        /// <summary>
        /// Every item the channel holds.
        /// </summary>
        public NewsItem[] getAllItems()
        {
            lock (itemsLock)
            {
                return items.ToArray();
            }
        }

        public bool contains(NewsItem item)
        {
            lock (itemsLock)
            {
                return items.Exists(i => i.equals(item));
            }
        }

        /// <summary>
        /// The other items about the same thing (the same link).
        /// </summary>
        public NewsItem[] getRelated(NewsItem item)
        {
            String link = item.getLink();
            lock (itemsLock)
            {
                return items.FindAll(i => !i.equals(item) && link != null && link.Equals(i.getLink())).ToArray();
            }
        }

        public void addNewsItem(NewsItem item)
        {
            lock (itemsLock)
            {
                items.Add(item);
            }
        }

        public bool removeNewsItem(NewsItem item)
        {
            lock (itemsLock)
            {
                int index = items.FindIndex(i => i.equals(item));
                if (index < 0)
                {
                    return false;
                }
                items.RemoveAt(index);
                return true;
            }
        }

        public void setInternalContents(List<NewsItem> contents)
        {
            lock (itemsLock)
            {
                items = contents ?? new List<NewsItem>();
            }
        }

        /// <summary>
        /// The live list of items.
        /// </summary>
        public List<NewsItem> getInternalContents()
        {
            return items;
        }

        /// <summary>
        /// Drops every item, the aggregated bins and the shown bins; the unread count goes to
        /// zero.
        /// </summary>
        public void clearNewsItems()
        {
            lock (itemsLock)
            {
                items.Clear();
                aggregatedNewsItems.Dispose();
                filteredItems.Clear();
                unreadCount = 0;
            }
        }

        #endregion

        /// <summary>
        /// A copy of the settings and the Info (the copy's Info can change on its own); the news
        /// items are shared with this channel.
        /// </summary>
        public object Clone()
        {
            ChannelImpl copy = (ChannelImpl)MemberwiseClone();
            copy.info = info != null ? info.Clone() : null;
            return copy;
        }

        /// <summary>
        /// Frees the news items of a channel that is no longer loaded.
        /// </summary>
        public void Dispose()
        {
            clearNewsItems();
        }

        public override String ToString()
        {
            return (title ?? String.Empty) + " <" + url + ">";
        }
    }
}
