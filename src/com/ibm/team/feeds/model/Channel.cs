using System;
using System.Collections.Generic;
using System.Drawing;
using com.ibm.team.feeds.utils;
using com.ibm.team.feeds.impl;

namespace com.ibm.team.feeds.model
{
    /// <summary>
    /// A feed channel with its settings, news items, filters and loading state.
    /// </summary>
    public interface Channel
    {
        List<com.ibm.team.feeds.aggregator.NewsitemAggregationBin> FilteredItems { get; set; }
        com.ibm.team.feeds.aggregator.AggregatedNewsitemProvider AggregatedNewsItems { get;}
        /// <returns> the title
        /// </returns>
        String getTitle();

        /// <param name="value">the title to set
        /// </param>
        void setTitle(String value);

        /// <returns> the homepage
        /// </returns>
        String getHomepage();

        /// <param name="value">the homepage to set
        /// </param>
        void setHomepage(String value);

        /// <returns> the url
        /// </returns>
        String getUrl();

        /// <param name="value">the url to set
        /// </param>
        void setUrl(String value);

        /// <returns> the description
        /// </returns>
        String getDescription();

        /// <param name="value">the description to set
        /// </param>
        void setDescription(String value);

        /// <returns> the category
        /// </returns>
        String getCategory();

        /// <param name="value">the category to set
        /// </param>
        void setCategory(String value);

        /// <returns> the updateInterval
        /// </returns>
        int getUpdateInterval();

        /// <param name="value">the updateInterval to set
        /// </param>
        void setUpdateInterval(int value);

        /// <returns> the lastError
        /// </returns>
        String getLastError();

        /// <param name="value">the lastError to set
        /// </param>
        void setLastError(String value);

        /// <returns> the lastModified
        /// </returns>
        String getLastModified();

        /// <param name="value">the lastModified to set
        /// </param>
        void setLastModified(String value);

        /// <returns> the color
        /// </returns>
        Color getColor();

        /// <param name="value">the color to set
        /// </param>
        void setColor(Color value);

        /// <returns> the forceDownload
        /// </returns>
        bool isForceDownload();

        /// <param name="value">the forceDownload to set
        /// </param>
        void setForceDownload(bool value);

        /// <returns> the agelimit in milliseconds. 3600000 is equal to one hour
        /// </returns>
        long getAgeLimit();

        /// <param name="value">the agelimit to set in milliseconds. 3600000 is equal to one hour
        /// </param>
        void setAgeLimit(long value);

        /// <returns> the itemlimit
        /// </returns>
        int getItemLimit();

        /// <param name="value">the itemLimit to set
        /// </param>
        void setItemLimit(int value);

        bool ExternalAuthenticationNeeded { get; set; }

        String Username { get; set; }

        String Password { get; set; }

        bool IsExternalFeed { get; set; }
        
        /// <returns> the items
        /// </returns>
        NewsItem[] getItems();

        FeedFilterManager FilterManager { get; }
      /// <summary>
      /// Returns whether the channel contains the news item provided.
      /// Containment is identified by reference rather than by content.
      /// </summary>
      /// <param name="item"></param>
      /// <returns></returns>
        bool contains(NewsItem item);

        NewsItem[] getRelated(NewsItem item);

        bool isLoading();

        void setIsLoading(bool loading);

        /// <summary>
        /// Kept by setUnreadCount and not worked out from the items by this contract.
        /// </summary>
        int getUnreadCount();

        void setUnreadCount(int count);

        String getPreviousURL();

        void setPreviousURL(String previousURL);

        void addNewsItem(NewsItem item);

        bool removeNewsItem(NewsItem item);

        void setInternalContents(List<NewsItem> contents);

        List<NewsItem> getInternalContents();

        NewsItem[] getAllItems();

        void clearNewsItems();

        bool isExplicitRefresh();

        void setExplicitRefresh(bool isExplicit);

        bool ReloadAll { get; set; }

        bool IsAutoUpdate { get; set; }

        bool IsLoadOnStartup { get; set; }

        bool IsLimitItem { get; set; }

        bool IsLimitAge { get; set; }

        ChannelInfo Info { get; set; }

        FeedTypes FeedType { get; set; }
    }
}
