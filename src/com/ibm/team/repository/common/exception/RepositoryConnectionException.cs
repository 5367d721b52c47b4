using System;

namespace com.ibm.team.repository.common.exception
{
    /// <summary>
    /// A sign-in or a call could not be completed on a repository's connection. Repository names
    /// the repository concerned.
    /// </summary>
    [System.Serializable]
    public class RepositoryConnectionException : TeamRepositoryException
    {
        public RepositoryConnectionException(string message, ITeamRepository repository)
            : this(message, repository, null)
        {
        }

        public RepositoryConnectionException(string message, ITeamRepository repository, Exception innerException)
            : base(message, innerException)
        {
            this.Repository = repository;
            if (repository != null && repository.ConnectionInfo != null)
            {
                this.RemoteRepositoryUri = repository.ConnectionInfo.RepositoryURI;
            }
        }

        public ITeamRepository Repository { get; private set; }
    }
}
