/*
 * Contract with a single method that initializes notifications.
 */
namespace com.ibm.team.feeds.notifications
{
    public interface INotificationsManager
    {
        void InitializeNotifications();
    }
}
