using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.client.internalimpl
{
    /// <summary>
	/// This class provides access to the server information of a connected repository
	/// </summary>
		
	internal class RepositoryServerStatusClient
    {
        #region Repository Server Information

        /// <summary>
        /// Returns a ServerInformation structure for the connected server which includes the
        /// Jazz Repository service version as well as various version number strings
        /// </summary>
        public ServerInformation GetServerInformation(ITeamRepository repository)
        {
            // Convenience overload that reports no progress.
            return RepositoryRestServiceProxy.DefaultInstance.GetServerInformation(repository, new NullProgressMonitor());
        }

        /// <summary>
        /// Returns a ServerInformation structure for the connected server which includes the
        /// Jazz Repository service version as well as various version number strings
        /// </summary>
        public ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor)
        {
            // The monitor is passed straight through to the proxy.
            return RepositoryRestServiceProxy.DefaultInstance.GetServerInformation(repository, monitor);
        }
        #endregion
	}
}
