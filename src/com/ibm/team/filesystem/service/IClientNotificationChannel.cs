namespace com.ibm.team.filesystem.service
{
    using com.ibm.team.filesystem.service.fsdaemon;
    using System;


    /// <summary>
    /// This interface controls dispatching client notifications to the listeners.
    /// 
    /// A notification channel operated by polling the server.  The poll itself
    /// dispatches any notifications.  The notifications are then handed off to the
    /// channel which is responsible for dispatching them to the registered listeners.
    /// </summary>
    public interface IClientNotificationChannel
    {

        /// <summary>
        /// Adds a listener to the specified channel.
        /// </summary>
        /// <param name="key">The message type to register for, see <code>NotificationMessages</code></param>
        /// <param name="ev">The event to call when a notification of this type arrives</param>
        void AddListener(string key, EventHandler<NotificationEventArgs> ev);

        /// <summary>
        /// Removes a listener from the specified channel.
        /// </summary>
        /// <param name="key">The message type to remove, should exactly match the Add call.</param>
        /// <param name="value">The event to deregister.  Should exactly match the event registered with Add.</param>
        void RemoveListener(string key, EventHandler<NotificationEventArgs> value);
    }
}
