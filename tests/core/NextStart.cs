using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace Tests.core
{
    /// <summary>
    /// The next start of the program, in an application domain of its own: the host sets the
    /// preferences store, the client reloads the saved connections, and the saved connection logs
    /// in with the program's login step. <c>RepositoryConnectionUtils.AutologinAll</c> runs
    /// that step in <c>RepositoryConnectionDialog.PerformLogin</c>, a WPF window class, which can't
    /// be loaded under Mono; the program's other login, <c>CommonLoginUtils.PerformLogin</c>,
    /// takes the same steps and loads: the login with the authentication dialog as login handler
    /// (the saved credentials are used, no one is asked), then the server licence's expiry check.
    /// </summary>
    public sealed class NextStart : MarshalByRefObject
    {
        /// <summary>
        /// Returns, for the connection of <paramref name="repositoryUri"/>: whether it was loaded,
        /// its auto-login and save-password flags, its password, its state and error state after
        /// the login, the current user, the expiry check's result, how often the user was asked,
        /// its state after the logout.
        /// </summary>
        public string[] AutologinAll(string preferencesFolder, string repositoryUri)
        {
            ClientEnvironment.CurrentApplicationPreferencesStore = new FolderPreferencesStore(preferencesFolder);

            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            ITeamRepository repository = client.GetTeamRepository(repositoryUri);
            if (repository == null)
                return new[] { "not loaded" };

            // The login handler asks the user with WPF dialogs on the dispatcher, which can't open
            // here: asking ends the login with the load failure of the WPF assembly.
            int asked = 0;
            Status check = null;
            try
            {
                check = CommonLoginUtils.PerformLogin(new CommonLoginInput(Dispatcher.CurrentDispatcher, repository, false), new NullProgressMonitor());
            }
            catch (TargetInvocationException e) when (e.InnerException is FileNotFoundException)
            {
                asked++;
            }

            List<string> result = new List<string>();
            result.Add("loaded");
            result.Add(repository.ConnectionInfo.AutoLogin.ToString());
            result.Add(repository.ConnectionInfo.SavePassword.ToString());
            result.Add(repository.ConnectionInfo.Password);
            result.Add(repository.State == TeamRepositoryState.LOGGED_IN ? "LOGGED_IN" : ((int)repository.State).ToString());
            result.Add(repository.ErrorState == TeamRepositoryErrorState.NO_ERROR ? "NO_ERROR" : repository.ErrorState + " " + repository.ErrorMessage);
            Contributor current = client.GetCurrentLoggedInContributor(repository);
            result.Add(current != null ? current.UserId : null);
            result.Add(check == null ? null : check.Severity == Severity.OK ? "no licence warning" : "licence warning: " + check.Message);
            result.Add("asked " + asked);
            repository.Logout();
            result.Add(repository.State == TeamRepositoryState.LOGGED_OUT ? "LOGGED_OUT" : ((int)repository.State).ToString());
            return result.ToArray();
        }
    }
}
