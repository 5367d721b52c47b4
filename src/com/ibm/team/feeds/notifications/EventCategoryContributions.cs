/*
 * Registers a news notification category with the notification manager. The category holds one
 * event type for a single incoming news item and one for multiple incoming items, and both ids
 * match those that NewsEventNotifier sends under.
 */
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.notificationframework.internalimpl;


namespace com.ibm.team.feeds.notifications
{
    class EventCategoryContributions
    {
        public static void ContributeNewsEventCategory()
        {
            EventCategory category = new EventCategory("com.ibm.team.feed.core.NewsEvents", FeedsResources.CategoryName_Feeds);
            category.addEventType(new EventType(category, "com.ibm.team.feed.core.IncomingNews", FeedsResources.CategoryName_IncomingNews));
            category.addEventType(new EventType(category, "com.ibm.team.feed.core.IncomingMultiNews", FeedsResources.CategoryName_IncomingMultiNews));
            NotificationManager.Instance.AddEventCategory(category);
        }
    }
}
