/*
 * Names the keys under which UIThreadManager keeps one standalone UI thread each.
 */
namespace com.ibm.team.foundation.ui.explorer.threading
{
    public enum ThreadKey
    {
        RtcShellNotification,
        RtcContextMenu,
        Desktop,
        TK_USER,
        BackgroundThread,
        _POST_TO_UI_THREAD_ASYNC_KEY
    }
}
