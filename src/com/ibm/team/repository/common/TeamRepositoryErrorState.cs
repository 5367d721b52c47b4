namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Why the last sign-in or call on a repository failed. The sign-in code and the transport
    /// name the same errors in different words, so each error has one value and several names:
    /// the names under an error below are aliases with that error's value.
    /// </summary>
    public enum TeamRepositoryErrorState
    {
        /// <summary>
        /// No error.
        /// </summary>
        NO_ERROR = 0,
        NONE = NO_ERROR,
        None = NO_ERROR,
        UNSET = NO_ERROR,

        /// <summary>
        /// The server or the login handler rejected the credentials.
        /// </summary>
        AUTHENTICATION_ERROR = 1,
        AUTHENTICATION_FAILED = AUTHENTICATION_ERROR,
        INVALID_CREDENTIALS = AUTHENTICATION_ERROR,
        WRONG_PASSWORD = AUTHENTICATION_ERROR,
        Rejected = AUTHENTICATION_ERROR,
        LOGIN_ERROR = AUTHENTICATION_ERROR,
        LOGIN_PERMISSION_DENIED = AUTHENTICATION_ERROR,
        ACCESS_ERROR = AUTHENTICATION_ERROR,
        AUTHENTICATING_VIA_FORM = AUTHENTICATION_ERROR,

        /// <summary>
        /// The session is missing or expired: the user must sign in again.
        /// </summary>
        AUTHENTICATION_REQUIRED_ERROR = 2,
        AUTHENTICATION_REQUIRED = AUTHENTICATION_REQUIRED_ERROR,
        AUTH_REQUIRED = AUTHENTICATION_REQUIRED_ERROR,
        LOGIN_REQUIRED = AUTHENTICATION_REQUIRED_ERROR,
        NOT_LOGGED_IN = AUTHENTICATION_REQUIRED_ERROR,
        TOKEN_EXPIRED = AUTHENTICATION_REQUIRED_ERROR,

        /// <summary>
        /// The server could not be reached or the connection broke.
        /// </summary>
        IO_ERROR = 3,
        CONNECTION_FAILED = IO_ERROR,
        CommunicationFailure = IO_ERROR,
        COMMUNICATION_ERROR = IO_ERROR,

        /// <summary>
        /// The local source-control daemon could not be reached.
        /// </summary>
        DAEMON_IO_ERROR = 4,

        /// <summary>
        /// Client and server versions do not work together.
        /// </summary>
        CLIENT_SERVER_VERSION_MISMATCH = 5,
        CLIENT_SERVER_VERSIONS_MISMATCH = CLIENT_SERVER_VERSION_MISMATCH,
        JAZZ_VERSION_MISMATCH = CLIENT_SERVER_VERSION_MISMATCH,

        /// <summary>
        /// The proxy between client and server asks for credentials.
        /// </summary>
        PROXY_AUTHENTICATION_REQUIRED_ERROR = 6,
        PROXY_AUTHENTICATION_REQUIRED = PROXY_AUTHENTICATION_REQUIRED_ERROR,

        /// <summary>
        /// The proxy rejected the credentials.
        /// </summary>
        PROXY_AUTHENTICATION_ERROR = 7,
        PROXY_AUTHENTICATION_FAILED = PROXY_AUTHENTICATION_ERROR,
        PROXY_AUTH_FAILURE = PROXY_AUTHENTICATION_ERROR,

        /// <summary>
        /// This entry was invalidated because its server is now known under another URI.
        /// </summary>
        REPOSITORY_RENAMED = 8,

        /// <summary>
        /// The server reports a new state id or repository id since the last sign-in, that is, it
        /// was renamed or moved. Setting the repository id of a connection whose id another entry
        /// already has marks it this way too.
        /// </summary>
        SERVER_STATE_CHANGED = 9,
        SERVER_RENAMED = SERVER_STATE_CHANGED,
        PUBLIC_URI_CHANGED = SERVER_STATE_CHANGED,
        REPOSITORY_ID_CHANGED = SERVER_STATE_CHANGED,
        REPOSITORY_ID_CHANGED_FAILED = SERVER_STATE_CHANGED,
        DUPLICATE_REPOSITORY_ID = SERVER_STATE_CHANGED,

        /// <summary>
        /// The sign-in needs a change of the repository mapping first.
        /// </summary>
        REQUIRE_MAPPING_CHANGE_FOR_LOGIN = 10,

        /// <summary>
        /// Any other failure reported by the server.
        /// </summary>
        TEAM_REPOSITORY_ERROR = 11,
    }
}
