using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.authentication.resources;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// The "new connection" entry of the repository lists: picking it creates a new repository
    /// connection instead of selecting a server. It connects nowhere, so signing in and out
    /// leave it as it is; its display name is the entry's text.
    /// </summary>
    public class DummyTeamRepository : ITeamRepository
    {
        public DummyTeamRepository()
        {
            ConnectionInfo = new TeamRepositoryConnectionInfo();
            ConnectionInfo.Name = AuthenticationUIResources.NEW_REPOSITORY_CONNECTION;
            RepositoryId = string.Empty;
            ErrorMessage = string.Empty;
        }

        public string RepositoryId { get; set; }

        public TeamRepositoryState State { get; set; }

        public TeamRepositoryErrorState ErrorState { get; set; }

        public string ErrorMessage { get; set; }

        public ConnectionInformation ConnectionInfo { get; set; }

        public ServerInformation ServerInfo { get; set; }

        public bool VirtualEndpoint { get; set; }

        public void Login(ILoginHandler loginHandler)
        {
        }

        public void Login(ILoginHandler loginHandler, IProgressMonitor monitor)
        {
        }

        public bool CanReauthenticate()
        {
            return false;
        }

        public void ReAuthenticate()
        {
        }

        public void CancelLogin()
        {
        }

        public void Logout()
        {
        }

        public void InvalidateRepository()
        {
        }

        public bool IsARenamedRepository()
        {
            return false;
        }

        public void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler)
        {
        }
    }
}
