using System;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// The part of a sign-in that talks to the user: it asks for credentials, checks them, and
    /// decides about retries.
    /// </summary>
    public interface ILoginHandler
    {
        /// <summary>
        /// Asks the user for credentials and stores them in the repository's connection
        /// settings. False when the user declines.
        /// </summary>
        bool ChallengeUser(ITeamRepository repository);

        /// <summary>
        /// Asked after a connection failure with a saved password: true to try again.
        /// </summary>
        bool CheckForLoginRetries(ITeamRepository repository);

        /// <summary>
        /// Called after the last failed attempt.
        /// </summary>
        void OnLoginError(ITeamRepository repository);

        /// <summary>
        /// Checks the credentials before they are sent. False rejects them; exp may then carry
        /// the message for the user.
        /// </summary>
        bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp);
    }
}
