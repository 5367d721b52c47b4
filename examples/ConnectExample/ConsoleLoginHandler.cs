using System;
using com.ibm.team.repository.common;

namespace ConnectExample
{
    /// <summary>
    /// The host's answer to the login's questions, where the Visual Studio package shows its
    /// authentication dialogs: the example logs in with the user id and password of the
    /// connection, asks nothing, and prints why a login failed.
    /// </summary>
    internal sealed class ConsoleLoginHandler : ILoginHandler
    {
        public bool ChallengeUser(ITeamRepository repository)
        {
            // No one to ask for other credentials.
            return false;
        }

        public bool CheckForLoginRetries(ITeamRepository repository)
        {
            return false;
        }

        public void OnLoginError(ITeamRepository repository)
        {
            Console.Error.WriteLine("Login to " + repository.ConnectionInfo.DisplayName + " failed: "
                + repository.ErrorState + " " + repository.ErrorMessage);
        }

        public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp)
        {
            // A user id and password have nothing to check before the server sees them.
            exp = null;
            return true;
        }
    }
}
