/*
 * Registers build notifications with the shared NotificationManager. It first adds a Build event
 * category with two event types, BuildFinished and BuildAbandoned. It then adds one alert trigger
 * for each event type. The category and event type id strings here are the same ones
 * BuildNotification uses when it sends, which is what links a sent notification to these triggers.
 */
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.foundation.notificationframework.internalimpl;

namespace com.ibm.team.build.notifications
{
    internal class NotificationContributions
    {
        /// <summary>
        /// Adds the category before the triggers, because the triggers name the category and event
        /// type ids registered first.
        /// </summary>
        public static void Contribute()
        {
            ContributeCategories();
            ContributeTriggers();
        }

        private static void ContributeCategories()
        {
            // The id must stay equal to BuildNotification.EVENT_CATEGORY_BUILD. The display name
            // comes from the localized resources.
            EventCategory buildTypes = new EventCategory(
                "com.ibm.team.build.eventcategory.Build",
                com.ibm.team.build.resources.BuildUIResources.NotificationCategoryBuild);
            // Each EventType is constructed with its owning category and then added to that
            // category, so the category holds both types before it is registered.
            buildTypes.addEventType(
                new EventType(buildTypes,
                              "com.ibm.team.build.eventtype.BuildFinished",
                              com.ibm.team.build.resources.BuildUIResources.NotificationBuildFinishedEvent));
            buildTypes.addEventType(
                new EventType(buildTypes,
                              "com.ibm.team.build.eventtype.BuildAbandoned",
                              com.ibm.team.build.resources.BuildUIResources.NotificationBuildAbandonedEvent));

            // Registers the category with the shared NotificationManager.Instance, after both
            // event types have been added.
            NotificationManager.Instance.AddEventCategory(buildTypes);
        }

        private static void ContributeTriggers()
        {
            // The four constructor arguments are the trigger id, category id, event type id and
            // notifier id. This trigger routes BuildFinished events to the notifier named by the
            // fourth argument.
            NotificationTrigger trigger = new NotificationTrigger("com.ibm.team.build.trigger.BuildFinishedAlert", // triggerId
                                                                  "com.ibm.team.build.eventcategory.Build", //eventCategoryId
                                                                  "com.ibm.team.build.eventtype.BuildFinished", //eventTypeId
                                                                  "com.ibm.team.jface.AlertNotifier") {
                                                                                                      Name =
                                                                                                          com.ibm.team.build.resources.BuildUIResources.NotificationBuildTrigger,//nameOrKey
                                                                                                      Enabled = true, //enabled
                                                                                                      MinPriority =
                                                                                                          3, //minPriority
                                                                                                      ShowInfo = true, //showInfo
                                                                                                      ShowWarning = true, //showWarning
                                                                                                      ShowError = true, //showError
                                                                                                      Contributed = true //contributed
                                                                                                  };
            // Each trigger is registered as soon as it is built.
            NotificationManager.Instance.AddTrigger(trigger);


            // The abandoned trigger mirrors the finished one except for its trigger and event type
            // ids. It reuses the same localized Name resource, so both triggers show the same
            // name.
            NotificationTrigger trigger2 = new NotificationTrigger("com.ibm.team.build.trigger.BuildAbandonedAlert", // triggerId
                                                                   "com.ibm.team.build.eventcategory.Build", //eventCategoryId
                                                                   "com.ibm.team.build.eventtype.BuildAbandoned", //eventTypeId
                                                                   "com.ibm.team.jface.AlertNotifier") {
                                                                                                       Name =
                                                                                                           com.ibm.team.build.resources.BuildUIResources.NotificationBuildTrigger,//nameOrKey
                                                                                                       Enabled = true, //enabled
                                                                                                       MinPriority =
                                                                                                           3, //minPriority
                                                                                                       ShowInfo = true, //showInfo
                                                                                                       ShowWarning = true, //showWarning
                                                                                                       ShowError = true, //showError
                                                                                                       Contributed = true //contributed
                                                                                                   };
            // After this call, both build event types have a trigger registered.
            NotificationManager.Instance.AddTrigger(trigger2);
        }
    }
}
