using System;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>
    /// Helpers of the event sections of the team dashboard.
    /// </summary>
    public static class EventSectionHelperClass
    {
        /// <summary>
        /// The label of a feed in the section's feed list: its title, or its address when it has
        /// no title.
        /// </summary>
        public static string GetChannelTitle(Channel channel)
        {
            string title = channel.getTitle();
            return String.IsNullOrEmpty(title) ? channel.getUrl() : title;
        }
    }
}
