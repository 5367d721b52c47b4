/*
 * Decides whether another notification repeats this one: the other's detail must be a news item,
 * and the title, message and category must each match.
 */
using System;
using com.ibm.team.foundation.notificationframework;
namespace com.ibm.team.feeds.notifications
{   
    public class NewsItemNotificationInfo : NotificationInfo
    {
        public override bool IsSameTo(NotificationInfo other) 
        {
            Object otherDetail = other.Detail;
            // A missing detail, or one that is not a news item, is never treated as a repeat, even
            // when all the text fields match.
            if(otherDetail == null || !(otherDetail is com.ibm.team.feeds.model.NewsItem))
                return false;
            
            // In each of the three checks, two nulls count as equal and a null on only one side
            // counts as different.
            if (Title == null) {
			    if (other.Title != null)
				    return false;
		    } else if (!Title.Equals(other.Title))
			    return false;
		    if (Message == null) {
			    if (other.Message != null)
				    return false;
		    } else if (!Message.Equals(other.Message))
			    return false;
            if (Category == null) {
			    if (other.Category != null)
				    return false;
		    } else if (!Category.Equals(other.Category))
			    return false;
	    	return true;
	    }
    }
}
