namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Life-cycle state of a repository connection. The sign-in code and the transport name the
    /// same states in different words, so each state has one value and several names: the names
    /// under a state below are aliases with that state's value.
    /// </summary>
    public enum TeamRepositoryState
    {
        /// <summary>
        /// Created or loaded from preferences, no sign-in tried yet.
        /// </summary>
        INITIAL = 0,
        New = INITIAL,

        /// <summary>
        /// A sign-in is running. The transport may hand out the session cookies in this state.
        /// </summary>
        LOGGING_IN = 1,
        CONNECTING = LOGGING_IN,

        /// <summary>
        /// Signed in with a usable session. The transport sets CONNECTED when the server accepted
        /// the session; the repository reads that as LOGIN_PHASE1, runs the phase 1 listeners and
        /// then calls it LOGGED_IN: all three are this one state, so the session stays usable for
        /// the phase 1 listeners and for every call after the sign-in.
        /// </summary>
        LOGGED_IN = 2,
        LOGIN_PHASE1 = LOGGED_IN,
        LOGGED_IN_PHASE1 = LOGGED_IN,
        CONNECTED = LOGGED_IN,
        Connected = LOGGED_IN,
        CONNECTED_LOGGED_IN = LOGGED_IN,
        CONNECTION_ESTABLISHED = LOGGED_IN,
        ConnectionEstablished = LOGGED_IN,
        CONNECTION_AUTH_SUCCESS = LOGGED_IN,
        CREDENTIALS_OK = LOGGED_IN,
        LOGIN_SUCCESS = LOGGED_IN,
        LoggedIn = LOGGED_IN,
        STATE_LOGGED_IN = LOGGED_IN,
        COMPLETELY_LOGGED_IN = LOGGED_IN,
        LOGGED_IN_USING_RICH_CLIENT_CACHED_CREDENTIALS = LOGGED_IN,
        ACTIVE = LOGGED_IN,
        Active = LOGGED_IN,
        AVAILABLE = LOGGED_IN,
        READY = LOGGED_IN,
        OPEN = LOGGED_IN,
        NORMAL = LOGGED_IN,
        INITIALIZED = LOGGED_IN,
        CONFIGURED = LOGGED_IN,
        REMEMBERED = LOGGED_IN,
        PublicAPI = LOGGED_IN,

        /// <summary>
        /// A sign-out is running.
        /// </summary>
        LOGGING_OUT = 3,

        /// <summary>
        /// Signed out, by the user, after a failed or canceled sign-in, or after a connection
        /// error.
        /// </summary>
        LOGGED_OUT = 4,
        LOGIN_CANCELED = LOGGED_OUT,
        LOGIN_CANCELLED = LOGGED_OUT,
        DISCONNECTED = LOGGED_OUT,
        NOT_CONNECTED = LOGGED_OUT,
        NOT_LOGGED_IN = LOGGED_OUT,
        OFFLINE = LOGGED_OUT,
        OFF_LINE = LOGGED_OUT,
        COMPLETELY_LOGGED_OUT = LOGGED_OUT,

        /// <summary>
        /// The transport has no valid session (none yet, expired, or refused): a new sign-in is
        /// needed.
        /// </summary>
        AUTHENTICATION_REQUIRED = 5,
        LOGIN_REQUIRED = AUTHENTICATION_REQUIRED,
        LoginRequired = AUTHENTICATION_REQUIRED,
        TIMED_OUT = AUTHENTICATION_REQUIRED,

        /// <summary>
        /// Signed in, and the server confirmed a licence compatible with this client. Only a
        /// licence check sets it; none runs here, so a repository never reaches this state.
        /// </summary>
        LICENSED_COMPATIBLE = 6,
    }
}
