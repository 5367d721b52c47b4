using System;
using com.ibm.team.repository.common;

namespace Tests.core
{
    /// <summary>
    /// The user at the login's questions, where a host shows its dialogs: gives a password when
    /// asked for credentials (declines when it has none), answers whether to retry a connection,
    /// counts the error reports.
    /// </summary>
    internal sealed class ScriptedUser : ILoginHandler
    {
        public string Password;
        public bool RetryConnection;
        public int Challenges;
        public int RetryQuestions;
        public int Errors;

        public bool ChallengeUser(ITeamRepository repository)
        {
            Challenges++;
            if (Password == null)
                return false;
            repository.ConnectionInfo.Password = Password;
            return true;
        }

        public bool CheckForLoginRetries(ITeamRepository repository)
        {
            RetryQuestions++;
            return RetryConnection;
        }

        public void OnLoginError(ITeamRepository repository)
        {
            Errors++;
        }

        public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp)
        {
            exp = null;
            return true;
        }
    }
}
