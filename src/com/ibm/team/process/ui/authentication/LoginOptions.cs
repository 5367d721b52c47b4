namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// How a login runs: in the foreground with a progress dialog, or in the background through
    /// the auto-login checks (only a connection set to log in automatically, with no error, is
    /// logged in); and whether the caller waits until it has ended.
    /// </summary>
    public class LoginOptions
    {
        /// <summary>
        /// A foreground login the caller waits for.
        /// </summary>
        public static readonly LoginOptions DEFAULT_LOGIN_OPTIONS = new LoginOptions(true, true);

        /// <summary>
        /// A foreground login that runs on while the caller goes on.
        /// </summary>
        public static readonly LoginOptions NON_BLOCKING_LOGIN_OPTIONS = new LoginOptions(true, false);

        /// <summary>
        /// The background login of the connections set to log in automatically, at start-up.
        /// </summary>
        public static readonly LoginOptions AUTO_LOGIN_OPTIONS = new LoginOptions(false, false);

        public LoginOptions(bool foreground, bool blocking)
        {
            Foreground = foreground;
            Blocking = blocking;
        }

        /// <summary>
        /// True for a login that shows its progress; false for a background one.
        /// </summary>
        public bool Foreground { get; private set; }

        /// <summary>
        /// True when the caller waits until the login has ended.
        /// </summary>
        public bool Blocking { get; private set; }
    }
}
