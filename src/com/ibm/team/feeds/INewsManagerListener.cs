/*
 * Callback contract notified when a channel is added or removed.
 */
namespace com.ibm.team.feeds
{
    public interface INewsManagerListener
    {
        void channelAdded(ChannelEventArgs chEvent);

        void channelRemoved(ChannelEventArgs chEvent);
    }
}
