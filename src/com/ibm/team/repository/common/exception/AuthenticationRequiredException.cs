namespace com.ibm.team.repository.common.exception
{
    /// <summary>
    /// The repository has no valid session: the user must sign in (again) before the call can be
    /// made.
    /// </summary>
    [System.Serializable]
    public class AuthenticationRequiredException : RepositoryConnectionException
    {
        public AuthenticationRequiredException(ITeamRepository repository)
            : base(string.Format(RepositoryCommonMessages.AuthenticationRequired, DisplayName(repository)), repository)
        {
        }

        internal static string DisplayName(ITeamRepository repository)
        {
            if (repository == null || repository.ConnectionInfo == null)
                return string.Empty;
            return repository.ConnectionInfo.DisplayName;
        }
    }
}
