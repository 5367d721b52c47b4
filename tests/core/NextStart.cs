using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace Tests.core
{
    /// <summary>
    /// The next start of the program, in an application domain of its own: the host sets the
    /// preferences store, then the automatic login of the saved connections runs as
    /// <c>RepositoryConnectionUtils.AutologinAll</c> (064) joins it. That path goes through WPF
    /// (<c>RepositoryConnectionDialog.Login</c>, a dialog class, runs <c>PerformLogin</c> with the
    /// authentication dialog as login handler), which can't run under Mono; this runs the same
    /// steps below it: the connections loaded from the preferences, for each one with auto-login
    /// that is neither logged in nor in error a login with its saved credentials in an operation
    /// runner, then the server licence's expiry check.
    /// </summary>
    public sealed class NextStart : MarshalByRefObject
    {
        /// <summary>The user, who is asked nothing: the saved credentials are used.</summary>
        private readonly ScriptedUser user = new ScriptedUser();

        /// <summary>
        /// Returns, for the connection of <paramref name="repositoryUri"/>: whether it was loaded,
        /// its auto-login and save-password flags, its password, its state and error state after
        /// the automatic login, the current user, the expiry check's result, how often the user
        /// was asked for credentials, its state after the logout.
        /// </summary>
        public string[] AutologinAll(string preferencesFolder, string repositoryUri)
        {
            ClientEnvironment.CurrentApplicationPreferencesStore = new FolderPreferencesStore(preferencesFolder);

            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            Dictionary<ITeamRepository, string> expiry = new Dictionary<ITeamRepository, string>();
            foreach (ITeamRepository repo in client.GetTeamRepositories())
            {
                if (repo.ConnectionInfo.AutoLogin && repo.ErrorState == TeamRepositoryErrorState.NONE && repo.State != TeamRepositoryState.LOGGED_IN)
                {
                    OperationRunner<ITeamRepository, string> runner = new OperationRunner<ITeamRepository, string>(new HiddenProgressViewer());
                    runner.IsBlocking = true;
                    expiry[repo] = runner.Run(PerformLogin, repo);
                }
            }

            List<string> result = new List<string>();
            ITeamRepository repository = client.GetTeamRepository(repositoryUri);
            if (repository == null)
                return new[] { "not loaded" };
            result.Add("loaded");
            result.Add(repository.ConnectionInfo.AutoLogin.ToString());
            result.Add(repository.ConnectionInfo.SavePassword.ToString());
            result.Add(repository.ConnectionInfo.Password);
            result.Add(repository.State == TeamRepositoryState.LOGGED_IN ? "LOGGED_IN" : ((int)repository.State).ToString());
            result.Add(repository.ErrorState == TeamRepositoryErrorState.NO_ERROR ? "NO_ERROR" : repository.ErrorState + " " + repository.ErrorMessage);
            Contributor current = client.GetCurrentLoggedInContributor(repository);
            result.Add(current != null ? current.UserId : null);
            string check;
            result.Add(expiry.TryGetValue(repository, out check) ? check : null);
            result.Add("asked " + user.Challenges);
            repository.Logout();
            result.Add(repository.State == TeamRepositoryState.LOGGED_OUT ? "LOGGED_OUT" : ((int)repository.State).ToString());
            return result.ToArray();
        }

        /// <summary>The login with the saved credentials (no one is asked), then the expiry check.</summary>
        private string PerformLogin(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, "Login", 100);
            try
            {
                repository.Login(user, new SubProgressMonitor(monitor, 60));
                if (repository.State != TeamRepositoryState.LOGGED_IN || repository.ErrorState != TeamRepositoryErrorState.NONE)
                    return null;
                LicensesInfo2DTO licences = TeamPlatform.GetTeamRepositoryClient().GetServerLicenseInfo(repository, new SubProgressMonitor(monitor, 10));
                return licences != null && licences.ServerLicense == null ? "no licence warning" : "licence " + (licences == null ? "unknown" : licences.ServerLicense.ExpirationTime);
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
