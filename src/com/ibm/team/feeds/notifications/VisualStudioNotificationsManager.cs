/*
 * Sets up news notifications in a fixed order when InitializeNotifications is called. It first
 * touches the notification preference manager instance, then contributes the news event category
 * and the news item triggers, and finally registers the news event notifier. The constructor does
 * no work, so none of this happens until InitializeNotifications runs.
 */
using com.ibm.team.foundation.notificationframework.preferences;

namespace com.ibm.team.feeds.notifications
{
    public class VisualStudioNotificationsManager : INotificationsManager
    {
        public VisualStudioNotificationsManager()
        {
        
        }
        
        public void  InitializeNotifications()
	    {
            initNotificationPreference();
            addNotificationContributors();
            initNewsEventNotifier();
	    }    
        
        private void initNotificationPreference()
	    {
           NotificationPreferenceManager preferenceManager = NotificationPreferenceManager.Instance;
	
	    }

        private void addNotificationContributors()
	    { 
	        EventCategoryContributions.ContributeNewsEventCategory(); 

            TriggerContributions.ContributeNewsitemTriggers(); 
        
	    }
        
        private void initNewsEventNotifier()
	    {   
	    	    NewsEventNotifier.RegisterNewsEventNotifier();
	    }
    
    }
}
