/*
 * Plain property bag for one notification: title, message, detail text, a click flag and its
 * handler.
 */
namespace com.ibm.team.foundation.core.data 
{    
    public class NotificationData                
    {
        public string Title { get; set; }
        public string Message { get; set; }        
        public bool HandleClick { get; set; }
        public string DetailedMessage { get; set; }

        public ClickHandler ClickHandler { get; set; }
    }
}
