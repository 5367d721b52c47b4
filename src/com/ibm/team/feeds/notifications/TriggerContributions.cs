/*
 * Registers two notification triggers with the shared NotificationManager, both tied to the same
 * incoming-news event type and the same alert notifier. The two triggers differ only in their ids
 * and display names.
 */
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.feeds.resources;

namespace com.ibm.team.feeds.notifications
{
    class TriggerContributions
    {
        public static void ContributeNewsitemTriggers()
        {

            // Minimum priority 4 combined with the info, warning and error flags decides which
            // news events fire the alert. Contributed marks the trigger as supplied by this code
            // rather than by a user.
            NotificationTrigger trigger = new NotificationTrigger("com.ibm.team.feed.core.NewsTrigger", "com.ibm.team.feed.core.NewsEvents", "com.ibm.team.feed.core.IncomingNews", "com.ibm.team.jface.AlertNotifier")
            {
                Name = FeedsResources.TriggerName_EventAlert,
                MinPriority = 4,
                Enabled = true,
                ShowInfo = true,
                ShowWarning = true,
                ShowError = true,
                Contributed = true
            };

            NotificationManager.Instance.AddTrigger(trigger);

            // This second trigger uses the same event ids, notifier and settings as the first one
            // and is labelled for highlighting items. Calling this method twice adds both triggers
            // again.
            NotificationTrigger highPrioLabelTrigger = new NotificationTrigger("com.ibm.team.feed.core.HighPrioLabelTrigger", "com.ibm.team.feed.core.NewsEvents", "com.ibm.team.feed.core.IncomingNews", "com.ibm.team.jface.AlertNotifier")
            {
                Name = FeedsResources.TriggerName_HighlightItem,
                MinPriority = 4,
                Enabled = true,
                ShowInfo = true,
                ShowWarning = true,
                ShowError = true,
                Contributed = true
            };

            NotificationManager.Instance.AddTrigger(highPrioLabelTrigger);
        }
    }
}
