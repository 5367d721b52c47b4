using System;

namespace com.ibm.team.foundation.core.preferences.args
{
    /// <summary>
    /// Holds the state pertaining to enabling notifications
    /// </summary>
    public class EnableNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// if true, we need to show notifications.
        /// </summary>
        public bool? IsNotificationEnabled { get; set; }
    }
}
