namespace com.ibm.team.repository.common.exception
{
    /// <summary>
    /// The server did not answer within the connection timeout.
    /// </summary>
    [System.Serializable]
    public class RepositoryConnectionTimedoutException : RepositoryConnectionException
    {
        public RepositoryConnectionTimedoutException(string message, ITeamRepository repository)
            : base(message, repository)
        {
        }
    }
}
