namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Names a repository whose sign-in found that the server was renamed. The repository's
    /// ErrorMessage holds the server's message about it.
    /// </summary>
    public class ServerRenamedEventArgs : RepositoryOperationEventArgs
    {
        public ServerRenamedEventArgs(ITeamRepository repository)
            : base(repository)
        {
        }
    }
}
