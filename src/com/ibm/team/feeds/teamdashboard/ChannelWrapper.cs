using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>
    /// A subscribed channel as an event section sees it: the channel and whether the section
    /// shows its news.
    /// </summary>
    public class ChannelWrapper
    {
        public ChannelWrapper(Channel channel, bool isSelected)
        {
            ChannelInfo = channel;
            IsSelected = isSelected;
        }

        /// <summary>
        /// The subscribed channel.
        /// </summary>
        public Channel ChannelInfo { get; private set; }

        /// <summary>
        /// True when the section shows the news of this channel; the configure dialog changes it.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
