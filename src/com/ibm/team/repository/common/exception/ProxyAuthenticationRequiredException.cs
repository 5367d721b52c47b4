/*
 * Builds the HTTP 407 message from the repository's proxy host.
 */
namespace com.ibm.team.repository.common.exception
{
    /// <summary>
    /// The proxy between client and server asks for credentials (HTTP 407).
    /// </summary>
    [System.Serializable]
    public class ProxyAuthenticationRequiredException : RepositoryConnectionException
    {
        public ProxyAuthenticationRequiredException(ITeamRepository repository)
            : base(string.Format(RepositoryCommonMessages.ProxyAuthenticationRequired, ProxyName(repository)), repository)
        {
        }

        private static string ProxyName(ITeamRepository repository)
        {
            if (repository == null || repository.ConnectionInfo == null)
                return string.Empty;
            // When ProxyHost is null the message names the display name instead; a null repository
            // or ConnectionInfo gives an empty name.
            return repository.ConnectionInfo.ProxyHost ?? repository.ConnectionInfo.DisplayName;
        }
    }
}
