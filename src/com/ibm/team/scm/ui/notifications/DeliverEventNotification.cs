using System.Collections.Generic;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.text;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.scm.ui.resources;
using System.Windows.Threading;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm;

namespace com.ibm.team.scm.ui.notifications
{
	/// <summary>
	/// Class to fire the notification event on the user machine for
	/// 
	/// 1. changes delivered from a different process/repoConnection/User - in case of a same user loggedin in the two consoles
	/// 
	/// </summary>
	class DeliverEventNotification
	{
		// list of news items [basically pin/deliver activities ]
		private readonly IList<NewsItem> fNewsItems;
		// dispatcher for the notifications
		private readonly Dispatcher fDispatcher;
		// workspace model for which the changes are delivered
	    private readonly Workspace fWorkspace;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="newsItems"></param>
		/// <param name="workspace"></param>
		/// <param name="dispatcher"></param>
		public DeliverEventNotification(IList<NewsItem> newsItems, Workspace workspace, Dispatcher dispatcher)
		{
			fNewsItems = newsItems;
			fDispatcher = dispatcher;
			fWorkspace = workspace;
		}

		/// <summary>
		/// 
		/// Create a new notification item to display
		/// </summary>
		/// <param name="newsItems"></param>
		/// <param name="workspace"></param>
		/// <returns></returns>
		private NotificationInfo CreateNotificationItem(IList<NewsItem> newsItems, Workspace workspace)
		{
            // A single item shows its own title converted from XML to plain text, while several
            // items show a count, e.g. 3 items give the delivered-changes text formatted with 3.
            string message = (newsItems.Count == 1 ? XMLString.createFromXMLText(newsItems[0].Title).getPlainText() :
                                string.Format(ScmUIResources.NewsListener_ChangesDelivered, newsItems.Count));
			
            DeliverEventNotificationInfo notificationInfo = new DeliverEventNotificationInfo
            {
            	Category = "com.ibm.team.scm.eventCategory.delivery",
				Message = message,
				Priority = 3,
				Severity = 2,
				Title = ScmUIResources.NewsListener_ChangesDeliveredTitle + workspace.Name
			};
			return notificationInfo;
		}

		/// <summary>
		/// Display the notification pop up
		/// </summary>
		public void DisplayPopup()
		{
			// Nothing is shown when either the items or the workspace is missing.
			if ( fNewsItems!=null && fWorkspace != null)
			{
				NotificationInfo notificationItem = CreateNotificationItem(fNewsItems, fWorkspace);
				notificationItem.Dispatcher = fDispatcher;
				// The handler is cleared and then set again two lines below, so the assigned
				// handler is what takes effect.
				notificationItem.OpenNotificationEventHandler = null;
		        notificationItem.ImageUrl = FilesystemImageCollection.GetImageUri("images\\change_obj.gif");
				// The detail is the whole list of news items, not a single item.
				notificationItem.Detail = fNewsItems;
                notificationItem.OpenNotificationEventHandler = new OpenDeliverNotificationEventHandler();
				// The category passed here matches the category set on the info object.
				Notification.send("com.ibm.team.scm.eventCategory.delivery", notificationItem);
			}
		}

		private class DeliverEventNotificationInfo : NotificationInfo
		{
			/// <summary>
			/// Two notices count as the same only when the other one's detail is a single NewsItem
			/// and title, message and category all match; null equals only null.
			/// </summary>
			public override bool IsSameTo(NotificationInfo other)
			{
				object detail = other.Detail;
				// The detail set by DisplayPopup is a list, which fails this type test, so notices
				// from that method never compare as the same.
				if (!(detail != null && (detail is NewsItem)))
					return false;
				if (Title == null)
				{
					if (other.Title != null) return false;
				}
				else if (!Title.Equals(other.Title)) return false;
				if (Message == null)
				{
					if (other.Message != null) return false;
				}
				else if (!Message.Equals(other.Message)) return false;
				if (Category == null)
				{
					if (other.Category != null) return false;
				}
				else if (!Category.Equals(other.Category)) return false;

				return true;
				
			}
		}
	}
}
