/*
 * Fallback notification sink that accepts notification data and discards it.
 */
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.foundation.core.client
{
    class DefaultNotificationProvider : INotificationProvider
    {
        public void SetNotification(NotificationData data)
        {
            
        }
    }
}
