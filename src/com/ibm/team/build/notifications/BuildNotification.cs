/*
 * Turns a feed NewsItem about a build result into a desktop notification. The constructor reads
 * the build state, previous state, status, definition id and label from custom attributes, and
 * DisplayPopup then decides whether a state change warrants sending. Only a transition into the
 * completed state or the incomplete state produces a notification, sent under the finished or
 * abandoned event type ids. Title, severity and priority are derived from the state and status.
 */
using System;
using System.Windows;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.feeds;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.feeds.notifications;

namespace com.ibm.team.build.notifications
{
    internal class BuildNotification
    {
        /// <summary>
        /// These three ids have to match the category and event type strings registered in
        /// NotificationContributions, because Notification.send is keyed by the event type id.
        /// </summary>
        public const string EVENT_CATEGORY_BUILD = "com.ibm.team.build.eventcategory.Build";
        public const string EVENT_TYPE_BUILD_FINISHED = "com.ibm.team.build.eventtype.BuildFinished";
        public const string EVENT_TYPE_BUILD_ABANDONED = "com.ibm.team.build.eventtype.BuildAbandoned";

        private readonly string fBuildState;
        private readonly string fOldBuildState;
        private readonly BuildStatus fBuildStatus;
        private readonly string fBuildLabel;
        private readonly string fBuildDefinitionId;
        /// <summary>
        /// Set once in the constructor to the builds icon URI and copied into every
        /// NotificationInfo.
        /// </summary>
        private Uri fImageUrl;
        private readonly System.Windows.Threading.Dispatcher fDispatcher;
        private readonly NewsItem fNewsItem;

        /// <summary>
        /// The member names must match the status attribute text exactly, because GetBuildStatus
        /// converts the text with Enum.Parse.
        /// </summary>
        private enum BuildStatus
        {
            OK,
            INFO,
            WARNING,
            ERROR,
            UNKNOWN
        };

        /// <summary>
        /// Throws ArgumentException when the news item has no build definition id, so callers must
        /// be ready for construction to fail on items that are not about a build.
        /// </summary>
        public BuildNotification(NewsItem newsItem, System.Windows.Threading.Dispatcher dispatcher)
        {
            fDispatcher = dispatcher;

            fNewsItem = newsItem;
            fBuildState = GetBuildState(newsItem);
            fOldBuildState = GetOldBuildState(newsItem);
            fBuildStatus = GetBuildStatus(newsItem);
            fBuildDefinitionId = GetBuildDefinitionId(newsItem);
            if (String.IsNullOrEmpty(fBuildDefinitionId))
                throw new ArgumentException(BuildUIResources.BuildNotification_NO_BUILD_DEFINITION);

            fImageUrl = BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON);

            string buildLabel = GetBuildLabel(newsItem);
            // An empty or missing label is replaced by the localized Unlabeled text, so the
            // message always has something in the label slot.
            fBuildLabel = !String.IsNullOrEmpty(buildLabel) ? buildLabel : BuildUIResources.Unlabeled;
        }

        public void DisplayPopup()
        {
            String eventTypeId = null;
            NotificationInfo info = null;

            // A missing old state (null) or an unchanged state sends nothing. For example, an old
            // state of "IN_PROGRESS" with a new state of completed qualifies, while completed to
            // completed does not.
            if (fOldBuildState != null && fOldBuildState != fBuildState)
            {
                if (fBuildState == BuildResultWrapper.STATE_COMPLETED)
                {
                    eventTypeId = EVENT_TYPE_BUILD_FINISHED;
                    info = GetNotificationInfo();
                }
                else if (fBuildState == BuildResultWrapper.STATE_INCOMPLETE)
                {
                    eventTypeId = EVENT_TYPE_BUILD_ABANDONED;
                    info = GetNotificationInfo();
                }
            }

            // Any new state other than completed or incomplete leaves info null, so the method
            // returns without sending.
            if (info != null)
                SendNotification(eventTypeId, info);
        }

        /// <summary>
        /// Protected, so a subclass can override how the notification is dispatched.
        /// </summary>
        protected void SendNotification(string eventTypeId, NotificationInfo notificationInfo)
        {
            Notification.send(eventTypeId, notificationInfo);
        }

        /// <summary>
        /// Defaults are severity 2 and priority 3. Completed with ERROR gives severity 0 and
        /// priority 4. Completed with WARNING gives severity 1 and priority 3. Incomplete gives the
        /// abandoned title with severity 1 and priority 3.
        /// </summary>
        private NotificationInfo GetNotificationInfo()
        {
            NotificationInfo info = new BuildNotificationInfo();

            int severity = 2;
            int priority = 3;
            string title = null;

            if (fBuildState == BuildResultWrapper.STATE_COMPLETED)
            {
                title = GetBuildFinishedTitle(fBuildStatus);
                severity = GetBuildFinishedSeverity(fBuildStatus);
                if (fBuildStatus == BuildStatus.ERROR)
                {
                    priority = 4;
                }
            }
            else if (fBuildState == BuildResultWrapper.STATE_INCOMPLETE)
            {
                title = BuildUIResources.BuildNotification_ABANDONED;
                severity = 1;
                priority = 3;
            }

            // The message is formatted from the definition id and the label, in that order,
            // through the localized format string.
            string message = string.Format(BuildUIResources.BuildNotification_DEFINITION_LABEL, fBuildDefinitionId, fBuildLabel);

            info.Title = title;
            info.Severity = severity;
            info.Priority = priority;
            info.Message = message;
            info.Dispatcher = fDispatcher;
            info.ImageUrl = fImageUrl;
            // The original news item is attached as the detail, and
            // OpenNotificationEventHandler.Instance handles opening it.
            info.Detail = fNewsItem;
            info.OpenNotificationEventHandler = OpenNotificationEventHandler.Instance;

            return info;
        }

        private string GetBuildState(NewsItem newsItem)
        {
            // All build attributes are read from the same syndication namespace, each under a
            // "build.IBuildResult." key.
            String buildState = newsItem.getCustomAttribute("http://www.ibm.com/jazz/0.1.0/syndication",
                                                            "build.IBuildResult.state");
            return buildState;
        }

        private string GetOldBuildState(NewsItem newsItem)
        {
            String oldBuildState = newsItem.getCustomAttribute("http://www.ibm.com/jazz/0.1.0/syndication",
                                                            "build.IBuildResult.state.old");
            return oldBuildState;
        }

        private BuildStatus GetBuildStatus(NewsItem newsItem)
        {
            string status = newsItem.getCustomAttribute("http://www.ibm.com/jazz/0.1.0/syndication",
                                                        "build.IBuildResult.status");
            // A missing or empty status attribute maps to UNKNOWN without attempting to parse.
            if (String.IsNullOrEmpty(status))
                return BuildStatus.UNKNOWN;

            try
            {
                // Enum.Parse is case-sensitive here, so "ERROR" yields ERROR while "error" or an
                // unrecognized word throws. The catch then falls through to UNKNOWN.
                return (BuildStatus)Enum.Parse(typeof(BuildStatus), status);
            }
            catch (Exception)
            {
            }

            return BuildStatus.UNKNOWN;
        }

        private string GetBuildDefinitionId(NewsItem newsItem)
        {
            return newsItem.getCustomAttribute("http://www.ibm.com/jazz/0.1.0/syndication",
                                               "build.IBuildResult.buildDefinitionId");
        }

        private string GetBuildLabel(NewsItem newsItem)
        {
            return newsItem.getCustomAttribute("http://www.ibm.com/jazz/0.1.0/syndication", "build.IBuildResult.label");
        }

        /// <summary>
        /// INFO and UNKNOWN get the generic completed title.
        /// </summary>
        private string GetBuildFinishedTitle(BuildStatus buildStatus)
        {
            if (buildStatus == BuildStatus.ERROR)
                return BuildUIResources.BuildNotification_COMPLETE_ERRORS;

            if (buildStatus == BuildStatus.WARNING)
                return BuildUIResources.BuildNotification_COMPLETE_WARNINGS;

            if (buildStatus == BuildStatus.OK)
                return BuildUIResources.BuildNotification_COMPLETE_SUCCESS;

            return BuildUIResources.BuildNotification_COMPLETE;
        }

        /// <summary>
        /// ERROR maps to 0, WARNING to 1, and OK, INFO and UNKNOWN to 2.
        /// </summary>
        private int GetBuildFinishedSeverity(BuildStatus buildStatus)
        {
            if (buildStatus == BuildStatus.ERROR)
                return 0;

            if (buildStatus == BuildStatus.WARNING)
                return 1;

            if (buildStatus == BuildStatus.OK)
                return 2;

            return 2;
        }

        /// <summary>
        /// IsSameTo reports every other NotificationInfo as equal to this one.
        /// </summary>
        private class BuildNotificationInfo : NotificationInfo
        {
            public override bool IsSameTo(NotificationInfo e)
            {
                return true;
            }
        }
    }
}
