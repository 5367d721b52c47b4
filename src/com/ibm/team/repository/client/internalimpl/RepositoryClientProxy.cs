/*
 * Holds one lazily created shared instance that forwards repository login and logout to the REST
 * repository service proxy it captures when constructed. When that captured service reference is
 * null, each call raises a TeamRepositoryException instead of forwarding.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.client.internalimpl {
	public class RepositoryClientProxy {
		private static RepositoryClientProxy instance = null;
		private static readonly object lockInstance = new object();

		private IRepositoryRemoteService repositoryService;

		private RepositoryClientProxy()
		{
			repositoryService = RepositoryRestServiceProxy.DefaultInstance;
		}

		public static RepositoryClientProxy DefaultInstance {
			get {
				// Creation happens under the lock so that concurrent first callers get one
				// instance. The lock is taken on every access, not only the first.
				lock (lockInstance) {
					if (instance == null)
						instance = new RepositoryClientProxy();
				}

				return instance;
			}
		}

		public void Login(ITeamRepository repository)
		{
			// This overload forwards a null progress monitor to the service.
			if (repositoryService != null) repositoryService.Login(repository, null);
			else throw new TeamRepositoryException(RepositoryClientResources.NULL_REPOSITORY_SERVICE);
		}

		public void Login(ITeamRepository repository, IProgressMonitor monitor)
		{
			if (repositoryService != null) repositoryService.Login(repository, monitor);
			else throw new TeamRepositoryException(RepositoryClientResources.NULL_REPOSITORY_SERVICE);
		}

		public void Logout(ITeamRepository repository)
		{
			if (repositoryService != null) repositoryService.Logout(repository);
			else throw new TeamRepositoryException(RepositoryClientResources.NULL_REPOSITORY_SERVICE);
		}
	}
}
