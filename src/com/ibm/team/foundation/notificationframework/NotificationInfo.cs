using System;
using System.Linq;
using System.Windows.Threading;
using com.ibm.team.foundation.notificationframework.resources;

namespace com.ibm.team.foundation.notificationframework {
    /// <summary>
    /// Base for notification payloads. Subclasses decide through IsSameTo when two notifications
    /// count as the same.
    /// </summary>
    public abstract class NotificationInfo {
        /// <summary>
        /// Constants to define what kind of notification is being sent.
        /// </summary>
        public const int PRIORITY_HIGHEST = 5;
        /// <summary>
        /// A higher number means a higher priority, from 1 to 5. TriggerFilterViewModel maps these
        /// to list positions as PRIORITY_HIGHEST minus the value, so the range must stay
        /// contiguous. New instances start at PRIORITY_LOWEST.
        /// </summary>
        public const int PRIORITY_HIGH    = 4;
        public const int PRIORITY_NORMAL  = 3;
        public const int PRIORITY_LOW     = 2;
        public const int PRIORITY_LOWEST  = 1;
        private int fPriority = PRIORITY_LOWEST;

        /// <summary>
        /// The priorities by the attention a notification asks for, from a message that stays out
        /// of the way to one the user has to confirm.
        /// </summary>
        public static class NotificationPriority {
            public const int NON_MODAL           = PRIORITY_LOW;
            public const int POP_UP_AUTO_DISMISS = PRIORITY_NORMAL;
            public const int PROMPT_FOR_ACK      = PRIORITY_HIGH;
            public const int QUICK_CONFIRM       = PRIORITY_HIGHEST;
        }

        /// <summary>
        /// Constants to define how much user attention should be taken by
        /// the notification.
        /// </summary>
        public const int ERROR   = 0;
        /// <summary>
        /// Severity runs the other way: 0 is the most severe. New instances start at INFO.
        /// </summary>
        public const int WARNING = 1;
        public const int INFO    = 2;
        private int fSeverity = INFO;
        
        public abstract bool IsSameTo(NotificationInfo e);

        /// <summary>
        /// URL to the image for notification.
        /// </summary>
        public Uri ImageUrl {
            get;
            set;
        }

        /// <summary>
        /// Message Title
        /// </summary>
        public string Title {
            get;
            set;
        }

        /// <summary>
        /// Sets the message of the notification.
        /// </summary>
        public string Message {
            get;
            set;
        }

        /// <summary>
        /// Sets the category attributed to the notification.
        /// </summary>
        public string Category {
            get;
            set;
        }

        /// <summary>
        /// Sets details added to be transmitted to the client about the given part of the notification.
        /// Such data may be WIs to propose.
        /// </summary>
        public object Detail {
            get;
            set;
        }

        /// <summary>
        /// Sets the severity of the notification
        /// </summary>
        public int Severity {
            // The value is stored as given, without checking it against the constants above.
            get {
                return fSeverity;
            }
            set {
                fSeverity = value;
            }
        }

        /// <summary>
        /// States whether the notification is in relation to an User Action or caused by events outside of IBM RTC
        /// </summary>
        public bool TriggeredByUser {
            get;
            set;
        }

        /// <summary>
        /// Sets the priority of the notification.
        /// </summary>
        public int Priority {
            get {
                return fPriority;
            }
            // The value is stored as given, without checking it against the priority range.
            set {
                fPriority = value;
            }
        }

        /// <summary>
        /// The handler informed when the notification is to be opened
        /// </summary>
        public IOpenNotificationEventHandler OpenNotificationEventHandler {
            get;
            set;
        }

        /// <summary>
        /// Dispatcher used to ensure that the Notification primitive created by NotificationInfo is
        /// only accessed from one thread.
        /// </summary>
        public Dispatcher Dispatcher {
            get;
            set;
        }

        /// <summary>
        /// creates the <code>NotificationInfo</code>
        /// </summary>
        public NotificationInfo() : this(null, null) {
        }

        /// <summary>
        /// creates the <code>NotificationInfo</code> with the given message and no title
        /// </summary>
        /// <param name="message">the content of the notification message</param>
        public NotificationInfo(string message) : this(null, message) {
        }

        /// <summary>
        /// creates the <code>NotificationInfo</code>
        /// generates the complete message from the two given parameters
        /// </summary>
        /// <param name="title">the subject of the notification message</param>
        /// <param name="message">the content of the notification message</param>
        public NotificationInfo(String title, String message) {
            // Either argument may be null. The parameterless constructor passes null for both.
            Title = title;
            Message = message;
        }
    }
}
