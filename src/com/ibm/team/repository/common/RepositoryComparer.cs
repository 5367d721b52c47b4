using System;
using System.Collections.Generic;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Takes two repositories for the same when they are one instance or have the same repository
    /// URI. Two entries of one server under different URIs are different repositories.
    /// </summary>
    public class RepositoryComparer : IEqualityComparer<ITeamRepository>
    {
        public bool Equals(ITeamRepository x, ITeamRepository y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null || x.ConnectionInfo == null || y.ConnectionInfo == null)
                return false;
            return string.Equals(x.ConnectionInfo.RepositoryURI, y.ConnectionInfo.RepositoryURI, StringComparison.Ordinal);
        }

        public int GetHashCode(ITeamRepository repository)
        {
            if (repository == null || repository.ConnectionInfo == null || repository.ConnectionInfo.RepositoryURI == null)
                return 0;
            return repository.ConnectionInfo.RepositoryURI.GetHashCode();
        }
    }
}
