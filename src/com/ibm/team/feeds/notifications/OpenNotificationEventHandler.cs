/*
 * Opens a news item that was delivered as a notification, passing it to
 * VisualStudioFeedsUtils.OpenItem along with a repository URI; any other object is ignored.
 */
using System;
using com.ibm.team.feeds;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.notificationframework;

namespace com.ibm.team.feeds.notifications
{
    public class OpenNotificationEventHandler : IOpenNotificationEventHandler
    {
        private static OpenNotificationEventHandler instance;
        /// <summary>
        /// The single instance is created on first access and reused after that; the private
        /// constructor stops other code from making more.
        /// </summary>
        public static OpenNotificationEventHandler Instance { get { return instance == null ? instance = new OpenNotificationEventHandler() : instance; } }
        private OpenNotificationEventHandler()
        {
        }

        public void OpenNotification(Object notification)
        {
            if (notification is NewsItem)
            {
                NewsItem singleItem = (NewsItem)notification;
                // The repository id of the item's own channel serves as the URI, so callers do not
                // need to supply one.
                string uri = singleItem.getChannel().Info.RepositoryId;
                OpenNotification(notification, uri);
            }
        }

        public void OpenNotification(Object notification, string repositoryUri)
        {
            // Null and non-news objects fall through without any action, so this overload is also
            // safe for callers that pass a URI themselves.
            if (notification != null && notification is NewsItem)
            {
                VisualStudioFeedsUtils.OpenItem((NewsItem)notification, repositoryUri);
            }
        }
    }
}
