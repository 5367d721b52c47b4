/*
 * Callback contract notified when news items are received or removed, or change state.
 */
namespace com.ibm.team.feeds
{
    public interface INewsListener
    {
        void newsReceived(NewsEvent chEvent);

        void newsRemoved(NewsEvent chEvent);

        void newsStateChanged(NewsEvent chEvent);
    }
}
