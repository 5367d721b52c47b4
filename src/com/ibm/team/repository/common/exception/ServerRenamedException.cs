namespace com.ibm.team.repository.common.exception
{
    /// <summary>
    /// The sign-in found that the server was renamed since the last sign-in. The message is the
    /// server's message about the rename.
    /// </summary>
    [System.Serializable]
    public class ServerRenamedException : RepositoryConnectionException
    {
        public ServerRenamedException(string message, ITeamRepository repository)
            : base(message, repository)
        {
        }
    }
}
