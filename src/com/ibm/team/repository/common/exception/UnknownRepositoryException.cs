using System.Text;

namespace com.ibm.team.repository.common.exception
{
    /// <summary>
    /// An item names a repository (by URI or id) that is not among the client's connections.
    /// The message names the repository and the connections that are known.
    /// </summary>
    [System.Serializable]
    public class UnknownRepositoryException : TeamRepositoryException
    {
        public UnknownRepositoryException(string repositoryUriOrId, ITeamRepository[] knownRepositories)
            : base(string.Format(RepositoryCommonMessages.UnknownRepository, repositoryUriOrId, KnownList(knownRepositories)))
        {
            this.RepositoryUriOrId = repositoryUriOrId;
            this.KnownRepositories = knownRepositories ?? new ITeamRepository[0];
        }

        /// <summary>
        /// The URI or id that named the repository.
        /// </summary>
        public string RepositoryUriOrId { get; private set; }

        public ITeamRepository[] KnownRepositories { get; private set; }

        private static string KnownList(ITeamRepository[] knownRepositories)
        {
            StringBuilder list = new StringBuilder();
            if (knownRepositories != null)
            {
                foreach (ITeamRepository repository in knownRepositories)
                {
                    if (repository == null || repository.ConnectionInfo == null)
                        continue;
                    if (list.Length > 0)
                        list.Append(", ");
                    list.Append(repository.ConnectionInfo.RepositoryURI);
                }
            }
            return list.ToString();
        }
    }
}
