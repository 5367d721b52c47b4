using com.ibm.team.foundation.core.data;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The client-specific sink that shows notifications built by the core layer.
    /// </summary>
    public interface INotificationProvider
    {
        /// <summary>
        /// Sets the notification in a UI or client specific manner.
        /// </summary>
        /// <param name="data">The Data containing the notification information being passed to the client.</param>
        void SetNotification(NotificationData data);
    }
}
