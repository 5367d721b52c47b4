/*
 * Turns news-status changes from the feeds event mediator into desktop notifications. Once
 * RegisterNewsEventNotifier subscribes the handler, every change that adds news is forwarded to
 * sendNotification, but only when notifications are enabled in client preferences. That method
 * sends one notification for each item newer than the channel's last download time, with a
 * priority taken from the item's severity attribute. It then sends one summary notification for
 * the whole batch, using the highest severity found. Items count as triggered by the user when
 * their modifier attribute matches a contributor logged in to an available repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.text;
using com.ibm.team.feeds.utils;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.feeds.resources;
using NewsEventArgs = com.ibm.team.feeds.NewsEventArgs;
using System.Windows.Documents;

namespace com.ibm.team.feeds.notifications
{
    class NewsEventNotifier
    {

        /// <summary>
        /// These two ids must equal the event type ids registered by EventCategoryContributions.
        /// </summary>
        private const String SINGLE_NEWS_NOTIFICATION_ID = "com.ibm.team.feed.core.IncomingNews";
        private const String MULTI_NEWS_NOTIFICATION_ID = "com.ibm.team.feed.core.IncomingMultiNews";

        /// <summary>
        /// Calling this more than once subscribes the handler again, and every notification would
        /// then be sent once per subscription.
        /// </summary>
        public static void RegisterNewsEventNotifier()
        {
            FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
            mediator.NewsStatusChanged += NewsStatusChanged;
        }

        /// <summary>
        /// Items in these categories get no single notification, but they still count toward the
        /// summary notification.
        /// </summary>
        private static readonly HashSet<String> CATEGORIES_TO_SKIP = new HashSet<String> { "com.ibm.team.feeds.messagesAtMe" };

        static void NewsStatusChanged(object sender, NewsEventArgs e)
        {
            // Null or empty AddedNews is ignored, which also means sendNotification always
            // receives at least one item.
            if (!(e.AddedNews == null || e.AddedNews.Length == 0))
            {
                var prefs = ClientEnvironment.CurrentPreferenceProvider;
                if (prefs.EnableNotification)
                {
                    sendNotification(e.AddedNews, e);
                }
            }
        }

        private static void sendNotification(NewsItem[] items, NewsEventArgs e)
        {
            List<NewsItem> triggeredByUserList = GetItemsTriggeredByUser(items);
            IOpenNotificationEventHandler openNotificationEventHandler = OpenNotificationEventHandler.Instance;
            NotificationInfo notificationInfo;
            String message;
            String duration;
            // A tick value of zero is the earliest DateTime, so every item would pass the time
            // check if this value were never replaced.
            DateTime latestDownloadTime = new DateTime(0);
            if (items.Length > 0)
            {
                NewsItem item = items[0];
                // The download time comes from the first item's channel and that repository's
                // current user, and it is applied to every item in the batch.
                String currentUser = ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(item.getChannel().Info.RepositoryId);
                latestDownloadTime = FeedTimeStampManager.Instance.GetLastDownloadTime(item.getChannel().getUrl(), currentUser).ToUniversalTime();
            }
            foreach (NewsItem item in items)
            {
                // An item qualifies when it was updated at or after the last download time, so
                // equal times count as new.
                if (latestDownloadTime.CompareTo(item.LastUpdatedDate.UtcDateTime) <= 0 && !ShouldSkipThisCategory(item.getCategory()))
                {
                    notificationInfo = new NewsItemNotificationInfo();
                    duration = null;
                    message = XMLString.createFromXMLText(item.Title).getPlainText();
                    // Example: the plain text "Fixed bug\n5 min" has its break at index 9, so the
                    // title becomes "Fixed bug" and the message "5 min". A break at index 0 or as
                    // the last character leaves the text unsplit with a null message.
                    int lineBreakIndex = message.IndexOf('\n');
                    if (lineBreakIndex > 0 && lineBreakIndex < (message.Length - 1))
                    {
                        duration = message.Substring(lineBreakIndex + 1);
                        message = message.Substring(0, lineBreakIndex);
                    }
                    notificationInfo.Title = message;
                    notificationInfo.Message = duration;
                    notificationInfo.Detail = item;
                    notificationInfo.Category = item.getCategory() ?? "Unknown";
                    notificationInfo.Dispatcher = e.Dispatcher;
                    // Falls back to the generic feed title icon when the item's category has no
                    // registered image.
                    notificationInfo.ImageUrl = FeedsIconRegistry.INSTANCE.GetImageUri(item.getCategory()) ?? FeedImagePool.GetImageUri(FeedImagePool.FEED_TITLE_ICON);

                    String severity = item.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_SEVERITY);
                    // Severity matching ignores case; an absent or unknown severity sets no
                    // Priority here at all.
                    if (FeedsConstants.SEVERITY_BLOCKER.Equals(severity, StringComparison.InvariantCultureIgnoreCase) ||
                        FeedsConstants.SEVERITY_CRITICAL.Equals(severity, StringComparison.InvariantCultureIgnoreCase))
                    {
                        notificationInfo.Priority = NotificationInfo.NotificationPriority.QUICK_CONFIRM;
                    }
                    else if (FeedsConstants.SEVERITY_MAJOR.Equals(severity, StringComparison.InvariantCultureIgnoreCase))
                    {
                        notificationInfo.Priority = NotificationInfo.NotificationPriority.PROMPT_FOR_ACK;
                    }
                    else if (FeedsConstants.SEVERITY_NORMAL.Equals(severity, StringComparison.InvariantCultureIgnoreCase))
                    {
                        notificationInfo.Priority = NotificationInfo.NotificationPriority.POP_UP_AUTO_DISMISS;
                    }
                    else if (FeedsConstants.SEVERITY_MINOR.Equals(severity, StringComparison.InvariantCultureIgnoreCase))
                    {
                        notificationInfo.Priority = NotificationInfo.NotificationPriority.NON_MODAL;
                    }

                    // Contains compares against items taken from the same array, so a match means
                    // this exact item had a matching modifier.
                    notificationInfo.TriggeredByUser = triggeredByUserList.Contains(item);
                    notificationInfo.OpenNotificationEventHandler = openNotificationEventHandler;
                    Notification.send(SINGLE_NEWS_NOTIFICATION_ID, notificationInfo);
                }
            }

            // Summary notification covering all received news
            notificationInfo = new NewsItemNotificationInfo();
            // The value starts at 1 and only rises, because each severity replaces it only when
            // the current value is lower. A blocker or critical item sets QUICK_CONFIRM and ends
            // the scan. Unlike the single notifications, this scan covers every item, including
            // skipped categories and older items.
            int priority = 1;
            foreach (NewsItem item in items)
            {
                String severity = item.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_SEVERITY);
                if (FeedsConstants.SEVERITY_BLOCKER.Equals(severity, StringComparison.InvariantCultureIgnoreCase) ||
                    FeedsConstants.SEVERITY_CRITICAL.Equals(severity, StringComparison.InvariantCultureIgnoreCase))
                {
                    priority = NotificationInfo.NotificationPriority.QUICK_CONFIRM;
                    break;
                }
                if (FeedsConstants.SEVERITY_MAJOR.Equals(severity, StringComparison.InvariantCultureIgnoreCase) && priority < NotificationInfo.NotificationPriority.PROMPT_FOR_ACK)
                {
                    priority = NotificationInfo.NotificationPriority.PROMPT_FOR_ACK;
                }
                else if (FeedsConstants.SEVERITY_NORMAL.Equals(severity, StringComparison.InvariantCultureIgnoreCase) && priority < NotificationInfo.NotificationPriority.POP_UP_AUTO_DISMISS)
                {
                    priority = NotificationInfo.NotificationPriority.POP_UP_AUTO_DISMISS;
                }
                else if (FeedsConstants.SEVERITY_MINOR.Equals(severity, StringComparison.InvariantCultureIgnoreCase) && priority < NotificationInfo.NotificationPriority.NON_MODAL)
                {
                    priority = NotificationInfo.NotificationPriority.NON_MODAL;
                }
            }
            notificationInfo.Priority = priority;

            // items[0] exists because the caller passes only non-empty arrays; the message shows
            // that item's channel title and the total item count.
            Channel channel = items[0].getChannel();
            notificationInfo.Message = String.Format(FeedsResources.FeedManager_HAS_NEW_NEWS, channel.getTitle(), items.Length);
            // Detail carries the whole array here, whereas single notifications carry one
            // NewsItem.
            notificationInfo.Detail = items;

            HashSet<String> categories = new HashSet<String>();
            foreach (NewsItem item in items)
            {
                if (item.getCategory() != null)
                {
                    categories.Add(item.getCategory());
                }
            }
            // Null categories are ignored. Example: "a", "a", null give one category "a"; two
            // different categories, or none at all, give "Unknown".
            if (categories.Count == 1)
            {
                notificationInfo.Category = categories.First();
            }
            else
            {
                notificationInfo.Category = "Unknown";
            }
            // The summary counts as user-triggered only when the matched count equals the batch
            // size.
            notificationInfo.TriggeredByUser = triggeredByUserList.Count == items.Length;
            Notification.send(MULTI_NEWS_NOTIFICATION_ID, notificationInfo);
        }

        private static List<NewsItem> GetItemsTriggeredByUser(NewsItem[] items)
        {
            List<NewsItem> newsReceivedList = new List<NewsItem>();
            // The repository list is read once per batch, and only repositories in the AVAILABLE
            // state are checked below.
            ITeamRepository[] teamRepositories = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories(); 

            // Get contributors ids for each Work Item in the feeds.
            foreach (NewsItem item in items)
            {
                string contributorId = item.getCustomAttribute(FeedsConstants.FEED_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_MODIFIER);
                // Check whether we have a modifier ID for the news item. If not,
                // this news items can not be matched to the current user and will be skipped silently
                if (!String.IsNullOrEmpty(contributorId))
                {
                    foreach (ITeamRepository repo in teamRepositories)
                    {
                        if (repo.State == TeamRepositoryState.AVAILABLE)
                        {
                            // The contributor is looked up for each item and repository pair, so n
                            // items over r available repositories make n×r lookups.
                            var contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repo);
                            if (contributor != null && contributor.ItemId.Equals(contributorId))
                            {
                                // An item is added once for each repository whose logged-in
                                // contributor matches.
                                newsReceivedList.Add(item);
                            }
                        }
                    }
                }
            }

            return newsReceivedList;
        }

        /// <summary>
        /// This is an exact, case-sensitive match with the default HashSet comparer, and a null
        /// category is never skipped.
        /// </summary>
        private static bool ShouldSkipThisCategory(String category)
        {
            return CATEGORIES_TO_SKIP.Contains(category);
        }
    }
}
