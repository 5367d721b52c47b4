/*
 * Fetches contributor records from a repository's contributor REST service and keeps the client's
 * per-repository contributor cache in step with login and logout. The internal constructor
 * subscribes to the default TeamRepositoryEventMediator. After login, the current contributor is
 * fetched, the stored login display name is corrected when needed, and the contributor is added to
 * TeamRepositoryClient. Before logout, the contributor is removed again. The two static lookups
 * need no instance.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.client.internalimpl
{
    public class ContributorClient
    {
        /// <summary>
        /// Subscribes to the shared mediator. Nothing here unsubscribes, so the handlers stay
        /// registered for as long as the mediator holds them.
        /// </summary>
        internal ContributorClient()
        {
            TeamRepositoryEventMediator teamRepoEventMediator = TeamRepositoryEventMediator.DefaultInstance;

            teamRepoEventMediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(mediator_RepositoryLoggedIn);
            teamRepoEventMediator.RepositoryAboutToLogout += new EventHandler<RepositoryOperationEventArgs>(mediator_RepositoryAboutToLogout);
        }
        public static Contributor GetCurrentContributor(ITeamRepository repository, IProgressMonitor monitor)
        {
            // The service proxy resolves a per-repository interface manager, from which the typed
            // REST interface is obtained.
            ServiceInterfaceManager interfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IContributorRestService managedContributorRestService = interfaceManager.GetModeledRestServiceInterface<IContributorRestService>();
            return managedContributorRestService.getCurrentContributor(monitor);
        }

        public static Contributor GetContributorById(ITeamRepository repository, String useId, IProgressMonitor monitor)
        {
            ServiceInterfaceManager interfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IContributorRestService managedContributorRestService = interfaceManager.GetModeledRestServiceInterface<IContributorRestService>();
            ParmsGetContributors parm = new ParmsGetContributors() { userId = useId };
            // The query is by user id only. When several contributors come back, the first is
            // returned; a null or empty result gives null.
            Contributor[] results = managedContributorRestService.getContributors(parm, monitor);

            if (results != null && results.Length > 0)
            {
                return results[0];
            }

            return null;
        }

        private void mediator_RepositoryAboutToLogout(object sender, RepositoryOperationEventArgs e)
        {
            TeamRepositoryClient.DefaultInstance.RemoveContributorForRepository(e.repository);
        }

        private void mediator_RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ContributorClient: Entering mediator_RepositoryLoggedIn event handler");
            try
            {
                Contributor loggedInContributor = GetCurrentContributor(e.repository, null);

                ConnectionInformation connectionInfo = e.repository.ConnectionInfo;

                // The display name is replaced when it is empty. It is also replaced when the
                // authentication type is not the enum's default and the user id from the server
                // differs from it. The change is then announced and the repository preferences are
                // stored again.
                if ((String.IsNullOrEmpty(connectionInfo.LoginDisplayName)) || (connectionInfo.AuthType != default(ConnectionInformation.AuthenticationType) && !(loggedInContributor.UserId.Equals(connectionInfo.LoginDisplayName))))
                {
                    connectionInfo.LoginDisplayName = loggedInContributor.UserId;
                    TeamRepositoryEventMediator.DefaultInstance.OnRepositoryConnectionPropertiesChanged(e.repository);
                    TeamRepositoryClient.DefaultInstance.StoreTeamRepositoryPreferences(e.repository);
                }

                TeamRepositoryClient.DefaultInstance.AddContributorForRepository(loggedInContributor, e.repository);
            }
            catch (Exception exception)
            {
                // Any failure is wrapped and traced as a warning but not rethrown, so the login
                // event handler does not pass the exception back to the mediator.
                TeamRepositoryException teamRepoException = new TeamRepositoryException(resources.RepositoryClientResources.ERROR_FETCHING_CONTRIBUTOR, exception);
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, teamRepoException);
            }
            com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ContributorClient: Exiting mediator_RepositoryLoggedIn event handler");
        }
    }
}
