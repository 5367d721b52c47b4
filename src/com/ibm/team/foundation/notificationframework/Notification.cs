using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.foundation.notificationframework {
    /// <summary>
    /// This is the central Notification generator
    /// </summary>
    public class Notification {
        /// <summary>
        /// Not instantiable. Notifications go out only through the static send.
        /// </summary>
        private Notification() {
        }

        /// <summary>
        /// Sends out a notification. In average scenarios all that is to be done is to use this call
        /// after the appropriate event has been catched
        /// </summary>
        /// <param name="eventTypeId">the type of event</param>
        /// <param name="info">data to be transported in addition to the Notification itself.</param>
        public static void send(string eventTypeId, NotificationInfo info) {
            // Read on every call, so switching notifications off takes effect for the next send.
            // While off, the notification is dropped rather than queued.
            bool enableNotification = ClientEnvironment.CurrentPreferenceProvider.EnableNotification;
            if (!enableNotification) {
                return;
            }
            NotificationManager.Instance.SendNotification(eventTypeId, info);
        }
    }
}
