/*
 * Callback contract notified when a channel is edited or its status changes.
 */
namespace com.ibm.team.feeds
{
    public interface IChannelListener
    {
        void ChannelEdited(ChannelEventArgs chEvent);

        void ChannelStatusChanged(ChannelEventArgs chEvent);
    }
}
