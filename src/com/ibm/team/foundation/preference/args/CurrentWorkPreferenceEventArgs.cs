/*
 * Event data carrying a nullable flag for the current-work preference; it stays null until a
 * caller sets it.
 */
namespace com.ibm.team.foundation.preference.args
{
    public class CurrentWorkPreferenceEventArgs : System.EventArgs
    {
        private bool? isCurrentWorkEnabled;

        public bool? IsCurrentWorkEnabled
        {
            get { return isCurrentWorkEnabled; }
            set { isCurrentWorkEnabled = value; }
        }
    }
}
