/*
 * Event data carrying a nullable flag for enabling notifications; it stays null until a caller
 * sets it.
 */
namespace com.ibm.team.foundation.preference.args
{
    public class EnableNotificationEventArgs : System.EventArgs
    {
        private bool? isNotificationEnabled;

        public bool? IsNotificationEnabled
        {
            get { return isNotificationEnabled; }
            set { isNotificationEnabled = value; }
        }
    }
}
