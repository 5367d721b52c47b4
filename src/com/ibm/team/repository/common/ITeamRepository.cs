using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// One server connection: its settings, its sign-in state, and the sign-in and sign-out
    /// operations. After a successful Login, State is LOGGED_IN and ErrorState is NO_ERROR.
    /// </summary>
    public interface ITeamRepository
    {
        /// <summary>
        /// The id the server reports for itself; empty or a placeholder before the first sign-in.
        /// </summary>
        string RepositoryId { get; set; }

        TeamRepositoryState State { get; set; }

        TeamRepositoryErrorState ErrorState { get; set; }

        /// <summary>
        /// The message of the last error, empty when there is none.
        /// </summary>
        string ErrorMessage { get; set; }

        ConnectionInformation ConnectionInfo { get; set; }

        ServerInformation ServerInfo { get; set; }

        /// <summary>
        /// True for connections whose session the transport keeps apart from the repository
        /// sessions and which skip the server id and server information checks.
        /// </summary>
        bool VirtualEndpoint { get; set; }

        /// <summary>
        /// Signs in, asking the handler for credentials when none are stored.
        /// </summary>
        void Login(ILoginHandler loginHandler);

        void Login(ILoginHandler loginHandler, IProgressMonitor monitor);

        /// <summary>
        /// True when a signed-in repository can sign in again without asking the user.
        /// </summary>
        bool CanReauthenticate();

        /// <summary>
        /// Signs in again with the stored credentials, without asking the user.
        /// </summary>
        void ReAuthenticate();

        /// <summary>
        /// Ends a sign-in that the user canceled.
        /// </summary>
        void CancelLogin();

        void Logout();

        /// <summary>
        /// Marks the connection as replaced by one under another URI.
        /// </summary>
        void InvalidateRepository();

        bool IsARenamedRepository();

        /// <summary>
        /// The handler asked for proxy credentials when the proxy demands them.
        /// </summary>
        void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler);
    }
}
