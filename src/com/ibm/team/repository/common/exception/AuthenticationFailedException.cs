/*
 * Signals that credentials were rejected on a repository's connection, with a message built from
 * the repository or given by the caller.
 */
namespace com.ibm.team.repository.common.exception
{
    /// <summary>
    /// The server or the client certificate store rejected the credentials.
    /// </summary>
    [System.Serializable]
    public class AuthenticationFailedException : RepositoryConnectionException
    {
        /// <summary>
        /// A null repository or missing connection info puts an empty display name into the
        /// message.
        /// </summary>
        public AuthenticationFailedException(ITeamRepository repository)
            : base(string.Format(RepositoryCommonMessages.AuthenticationFailed, AuthenticationRequiredException.DisplayName(repository)), repository)
        {
        }

        public AuthenticationFailedException(string message, ITeamRepository repository)
            : base(message, repository)
        {
        }
    }
}
