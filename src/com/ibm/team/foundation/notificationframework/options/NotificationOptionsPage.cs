using System;
using System.Runtime.InteropServices;

using com.ibm.team.foundation.notificationframework.view;
using com.ibm.team.foundation.preference.pages;

namespace com.ibm.team.foundation.notificationframework.options {
    /// <summary>
    /// Class used to show a preference tab to define behaviour of IBM RTC
    /// for showing alerts
    /// </summary>
    [Guid("BEE71F94-9BCC-42e5-9551-A47AC633CF5A"), ClassInterface(ClassInterfaceType.AutoDual)]
    public class NotificationOptionsPage : TeamConcertOptionPage {

        /// <summary>
        /// Constructor
        /// </summary>
        public NotificationOptionsPage()
            : base(typeof(NotificationOptionsPageView)) {
        }

        /// <summary>
        /// Dispose(true) runs before the base close handling, so the page's resources are released
        /// each time the options dialog closes.
        /// </summary>
        protected override void OnClosed(EventArgs e) {
            this.Dispose(true);
            base.OnClosed(e);
        }
    }
}
