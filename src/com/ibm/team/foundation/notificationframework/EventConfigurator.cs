using System;
using System.Runtime.CompilerServices;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.notificationframework.model;
using System.Windows;

namespace com.ibm.team.foundation.notificationframework
{
    /// <summary>
    /// Notifies a listener of new notification events.
    /// </summary>
    public interface IInfoPopChangeListener
    {
        /// <summary>
        /// A new event is available for display.
        /// </summary>
        void EventAdded();
        
    }

    /// <summary>
    /// Handles a request to open a notification, given as an untyped object.
    /// </summary>
    public interface IOpenNotificationEventHandler {
        void OpenNotification(Object notification);
        
        /// <summary>
        /// This overload also carries the repository URI with the notification.
        /// </summary>
        void OpenNotification(Object notification, string repositoryUri);
    }
}
