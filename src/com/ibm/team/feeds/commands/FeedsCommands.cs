/*
 * Holds the static RoutedUICommand instances for the feeds tree. Each has a localized display text
 * from FeedsResources, a command name, and FeedsCommands as owner type. The instances are created
 * once at type initialization and exposed through read-only properties. Every binding and input
 * source that uses a property therefore gets the same object, which is what WPF matches when
 * routing a command to its binding.
 */
using System.Windows.Input;
using com.ibm.team.feeds.resources;

namespace com.ibm.team.feeds.commands
{
    class FeedsCommands
    {
        private static readonly RoutedUICommand newTeamSubscription =
            new RoutedUICommand(FeedsResources.New_Team_Event_Subscription, "NewTeamEventSubscription", typeof(FeedsCommands));

        private static readonly RoutedUICommand refreshFeedsFolder =
            new RoutedUICommand(FeedsResources.Title_Refresh, "Refresh", typeof(FeedsCommands));

        private static readonly RoutedUICommand openFeed =
            new RoutedUICommand(FeedsResources.Open_Feed, "Open", typeof(FeedsCommands));

        /// <summary>
        /// Same text and name as refreshFeedsFolder but a distinct object, so a binding for one
        /// does not handle the other.
        /// </summary>
        private static readonly RoutedUICommand refreshFeed =
            new RoutedUICommand(FeedsResources.Title_Refresh, "Refresh", typeof(FeedsCommands));

        private static readonly RoutedUICommand deleteFeed =
            new RoutedUICommand(FeedsResources.Delete_Feed, "Delete", typeof(FeedsCommands));

        private static readonly RoutedUICommand markFeedRead =
           new RoutedUICommand(FeedsResources.Mark_Read, "MarkRead", typeof(FeedsCommands));

        private static readonly RoutedUICommand openFeedProperties =
            new RoutedUICommand(FeedsResources.PROPERTIES, "Properties", typeof(FeedsCommands));

        private static readonly RoutedUICommand newFeedSubscription =
            new RoutedUICommand(FeedsResources.NewFeedSubscription, "NewFeedSubscription", typeof(FeedsCommands));

        public static RoutedUICommand NewTeamEventSubscription
        {
            get { return newTeamSubscription; }
        }

        public static RoutedUICommand RefreshFeedsFolder
        {
            get { return refreshFeedsFolder; }
        }

        public static RoutedUICommand OpenFeed
        {
            get { return openFeed; }
        }

        public static RoutedUICommand MarkFeedRead
        {
            get { return markFeedRead; }
        }

        public static RoutedUICommand DeleteFeed
        {
            get { return deleteFeed; }
        }

        public static RoutedUICommand RefreshFeed
        {
            get { return refreshFeed; }
        }

        public static RoutedUICommand OpenFeedProperties
        {
            get { return openFeedProperties; }
        }

        public static RoutedUICommand AddNewFeedSubscription
        {
            get { return newFeedSubscription; }
        }
    }
}
