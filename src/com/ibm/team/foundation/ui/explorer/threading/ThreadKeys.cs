namespace com.ibm.team.foundation.ui.explorer.threading
{
    /// <summary>
    /// The UI threads the Explorer notification code posts to, by the names it uses for them.
    /// </summary>
    public static class ThreadKeys
    {
        /// <summary>
        /// The thread of the shell notification, which shows the windows opened from Explorer.
        /// </summary>
        public const ThreadKey EXPLORER = ThreadKey.RtcShellNotification;

        /// <summary>
        /// The desktop shell thread, which owns the tray icon.
        /// </summary>
        public const ThreadKey DESKTOPSHELL = ThreadKey.Desktop;
    }
}
