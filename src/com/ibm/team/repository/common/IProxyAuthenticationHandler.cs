namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Asks the user for the credentials of the proxy between client and server.
    /// </summary>
    public interface IProxyAuthenticationHandler
    {
        /// <summary>
        /// Asks for the proxy credentials and gives them to the repository's connection settings.
        /// False when the user declines or no one can be asked.
        /// </summary>
        bool ChallengeNetworkUser(ITeamRepository repository);
    }
}
