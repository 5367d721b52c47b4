/*
 * Registers the SCM delivery notification with the notification manager. Contribute first adds a
 * deliver event category holding one change-set-delivered event type. It then adds a trigger that
 * refers to that category and event type by their string IDs and routes matches to the alert
 * notifier.
 */
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.notifications
{
    public class NotificationContributions
    {
        public static void Contribute()
        {
            ContributeCategories();
            // The trigger names the category and event type IDs that ContributeCategories
            // registers, so those literal strings must stay identical in both methods.
            ContributeTriggers();
        }

        private static void ContributeCategories()
        {
            EventCategory deliverCategory = new EventCategory("com.ibm.team.filesystem.notificationCategory.deliver", ScmUIResources.NotificationCategoryDeliver);
            deliverCategory.addEventType(new EventType(deliverCategory, "com.ibm.team.scm.eventCategory.delivery", ScmUIResources.NotificationEventChangeSetDelivered));

            NotificationManager manager = NotificationManager.Instance;
            manager.AddEventCategory(deliverCategory);
        }

        private static void ContributeTriggers()
        {
            NotificationTrigger deliverTrigger = new NotificationTrigger("com.ibm.team.filesystem.notification.trigger", "com.ibm.team.filesystem.notificationCategory.deliver",
                "com.ibm.team.scm.eventCategory.delivery", "com.ibm.team.jface.AlertNotifier")
            {
                Name = ScmUIResources.NOTIFICATION_DELIVER_TRIGGER,
                Enabled = true,
                MinPriority = 3,
                ShowInfo = true,
                ShowWarning = true,
                ShowError = true,
                Contributed = true
            };

            NotificationManager manager = NotificationManager.Instance;
            manager.AddTrigger(deliverTrigger);
        }
    }
}
