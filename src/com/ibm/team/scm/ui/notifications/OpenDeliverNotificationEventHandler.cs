/*
 * Opens the artifacts behind a delivery notification, which arrives as an untyped object expected
 * to be a list of news items. The first item's category picks the path. Change-set deliveries
 * collect item IDs from every change-set item in the list and open them together. Baseline
 * deliveries open only the first item's baseline. The one-argument entry point takes the
 * repository from the first item's channel and hands off to the two-argument one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.feeds;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.feeds;

namespace com.ibm.team.scm.ui.notifications
{
    class OpenDeliverNotificationEventHandler : IOpenNotificationEventHandler
    {
        public enum Context { ChangeSet, Baseline, Default}; 

        public void OpenNotification(object notification)
        {
            // Anything that is not an IList<NewsItem>, null included, is ignored. An empty list
            // also returns before item 0 is read.
            if (notification is IList<NewsItem>)
            {
                IList<NewsItem> newsItems = notification as IList<NewsItem>;

                if (newsItems.Count < 1)
                {
                    return;
                }

                NewsItem newsItem = newsItems[0];
                String repositoryUri = newsItem.getChannel().Info.RepositoryId;
                OpenNotification(notification, repositoryUri);
            }
        }

        public void OpenNotification(object notification, string repositoryUri)
        {
            if (notification is IList<NewsItem>)
            {
                IList<NewsItem> newsItems = notification as IList<NewsItem>;

                if (newsItems.Count < 1)
                {
                    return;
                }

                NewsItem newsItem = newsItems[0];
                // Only the first item decides the context. A Default context matches no case, so
                // nothing is opened.
                switch (GetContext(newsItem))
                {
                    case OpenDeliverNotificationEventHandler.Context.ChangeSet:
                        OpenChangesetNotification(newsItems, repositoryUri);
                        break;

                    case OpenDeliverNotificationEventHandler.Context.Baseline:
                        OpenScmEventUtils.OpenBaselineNotification(newsItem, repositoryUri);
                        break;
                }
            }
        }

        private void OpenChangesetNotification(IList<NewsItem> newsItems, string repositoryUri)
        {
            IList<string> changeSetIds = new List<string>(newsItems.Count);
            
            foreach (NewsItem newsItem in newsItems)
            {
                // Mixed lists are tolerated: items of any other category are skipped rather than
                // stopping the whole open.
                if (GetContext(newsItem) != OpenDeliverNotificationEventHandler.Context.ChangeSet)
                {
                    continue;
                }
                
                // Each item links directly to a change set and the change set's ID can be extracted from the custom item ID attribute
                string changeSetId = newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_ITEM_ID);
                if (!string.IsNullOrEmpty(changeSetId)) {
                    changeSetIds.Add(changeSetId);
                }
            }

            // If every item was skipped or had an empty ID, OpenChangeSets is not called at all.
            if (changeSetIds.Count > 0)
            {
                OpenScmEventUtils.OpenChangeSets(repositoryUri, changeSetIds.ToArray());
            }
        }

        /// <summary>
        /// Maps a news item's category string to a context by exact match. Delivery gives
        /// ChangeSet, baseline delivery gives Baseline, and anything else gives Default.
        /// </summary>
        public static OpenDeliverNotificationEventHandler.Context GetContext(NewsItem item)
        {
            if (item.getCategory().Equals(com.ibm.team.scm.common.events.ScmEventConstants.EVENT_CATEGORY_DELIVERY))
            {
                return OpenDeliverNotificationEventHandler.Context.ChangeSet;
            }
            else if (item.getCategory().Equals(com.ibm.team.scm.common.events.ScmEventConstants.EVENT_CATEGORY_BASELINEDELIVERY))
            {
                return OpenDeliverNotificationEventHandler.Context.Baseline;
            }
            else
            {
                return OpenDeliverNotificationEventHandler.Context.Default;
            }
        }
    }
}
