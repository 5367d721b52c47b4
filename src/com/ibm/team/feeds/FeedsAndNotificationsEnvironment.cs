/*
 * Keeps one static notifications manager, creating a default one on first read unless a caller has
 * set one before.
 */
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.notifications;

namespace com.ibm.team.feeds
{
    public class FeedsAndNotificationsEnvironment
    {        
        private static INotificationsManager manager;

        public static INotificationsManager CurrentNotificationsManager
        {
            get
            {
                if (manager == null)
                    manager = new DefaultNotificationsManager();
                return manager;
            }
            // Setting null makes the next read create a new default.
            set { manager = value; }
        }
    }
}
