/*
 * Implements ILoginHandler for smart-card logins, where the user's certificate is found by alias
 * in the local personal certificate store instead of being loaded from a file. The challenge,
 * retry and error dialogs are built from the repository's ConnectionInfo and ErrorState, the same
 * way as for certificate-file logins. When a Dispatcher is set, the public methods run the private
 * UI methods on it through a synchronous Invoke; otherwise they run on the calling thread.
 * ValidateUserAuthenticationInfo shows no UI: it looks up ConnectionInfo.SmartCardAlias and
 * returns false when no matching certificate is found.
 */
using System;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Threading;

using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.authentication.resources;
using com.ibm.team.repository.common;


namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Dialogs for using CAC as authentication mechanism.
    /// </summary>
    public sealed class SmartCardAuthenticationDialog : ILoginHandler
    {
        /// <summary>
        /// Owner for every dialog; it stays null with the Dispatcher constructor or a null parent,
        /// and dialogs are then unowned.
        /// </summary>
        private readonly DependencyObject _parent;
        /// <summary>
        /// A null dispatcher means no thread marshalling: the caller's thread must then be able to
        /// show UI.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        #region Constructor
        /// <summary>
        /// Create a new SmartCardAuthenticationDialog instance.
        ///
        /// All dialogs will be called on the Dispatcher for the DependencyObject.
        /// </summary>
        public SmartCardAuthenticationDialog(DependencyObject parent)
        {

            // A null parent leaves both fields null rather than throwing.
            if (parent != null)
            {
                _parent = parent;
                _dispatcher = parent.Dispatcher;
            }
        }

        /// <summary>
        /// Create a new SmartCardAuthenticationDialog instance.
        ///
        /// All dialogs will be called using the Dispatcher.
        /// </summary>
        public SmartCardAuthenticationDialog(Dispatcher dispatcher)
        {

            // _parent is not set here, so dialogs from this instance have no owner.
            _dispatcher = dispatcher;
        }
        #endregion

        #region Private Methods
        private bool _ChallengeUser(ITeamRepository repository)
        {

            string info = String.Empty;
            string serverName = repository.ConnectionInfo.DisplayName;

            // Only Rejected and CommunicationFailure add text; for every other ErrorState info
            // stays empty.
            if (repository.ErrorState == TeamRepositoryErrorState.Rejected)
            {
                info = String.Format(AuthenticationUIResources.INVALID_CREDENTIALS, serverName);
                // Appends the server-supplied reason on its own line, e.g. "<INVALID_CREDENTIALS
                // for Server1>" followed by a newline and the repository's ErrorMessage.
                if (!String.IsNullOrEmpty(repository.ErrorMessage))
                {
                    StringBuilder builder = new StringBuilder();
                    builder.AppendLine(info);
                    builder.Append(repository.ErrorMessage);

                    info = builder.ToString();
                }
            }
            else if (repository.ErrorState == TeamRepositoryErrorState.CommunicationFailure)
            {
                info = String.Format(AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, serverName);
            }

            // Returns true only when the user accepts the credentials dialog.
            AcceptUserCredentialsDialog challengeUi = new AcceptUserCredentialsDialog(_parent);
            return challengeUi.ChallengeUser(repository, info);
        }

        private bool _CheckForLoginRetries(ITeamRepository repository)
        {
            string serverName = repository.ConnectionInfo.DisplayName;

            // The default answer is Yes, so the default action is another login attempt.
            MessageBoxResult result = MessageDialog.YesNo(_parent, AuthenticationUIResources.LOGIN_ERROR_TITLE,
                                                          String.Format(AuthenticationUIResources.FAILED_TO_LOGIN_RETRY,
                                                                        serverName),
                                                          MessageBoxResult.Yes);

            // Only an explicit No declines; any other dialog result is treated as retry.
            if (result == MessageBoxResult.No)
            {
                return false;
            }

            return true;
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Challenge the user for user authentication information.
        /// </summary>
        /// <param name="repository"></param>
        /// <returns>True if User accepted the Credential Dialog, False otherwise</returns>
        public bool ChallengeUser(ITeamRepository repository)
        {
            if (_dispatcher != null)
            {
                bool retVal = false;
                // Invoke waits for the delegate to complete, so the captured retVal holds the
                // dialog result before it is returned.
                _dispatcher.Invoke(DispatcherPriority.Send, (System.Threading.ThreadStart) delegate
                                                               {
                                                                   retVal = _ChallengeUser(repository);
                                                               });
                return retVal;
            }

            return _ChallengeUser(repository);

        }

        /// <summary>
        /// Prompt user if to retry for authentication after receiving an error.
        /// </summary>
        /// <param name="repository"></param>
        /// <returns>True to retry</returns>
        public bool CheckForLoginRetries(ITeamRepository repository)
        {

            if (_dispatcher != null)
            {
                bool retVal = false;
                // The answer comes back through the closure variable, the same way as in
                // ChallengeUser.
                _dispatcher.Invoke(DispatcherPriority.Send, (System.Threading.ThreadStart) delegate
                                                               {
                                                                   retVal = _CheckForLoginRetries(repository);
                                                               });
                return retVal;
            }

            return _CheckForLoginRetries(repository);
        }

        /// <summary>
        /// Inform user that login has failed.
        /// </summary>
        /// <param name="repository"></param>
        public void OnLoginError(ITeamRepository repository)
        {

            // Like ChallengeUser and CheckForLoginRetries, runs on the dispatcher thread when one is set.
            if (_dispatcher != null && !_dispatcher.CheckAccess())
            {
                _dispatcher.Invoke(DispatcherPriority.Send, (System.Threading.ThreadStart) delegate
                                                               {
                                                                   // Calls itself again on the dispatcher thread; there
                                                                   // CheckAccess passes and the code below runs once on
                                                                   // that thread.
                                                                   OnLoginError(repository);
                                                               });
                return;
            }
            string info;
            string serverName = repository.ConnectionInfo.DisplayName;


            // The id, action, explanation and help page stay those of the communication failure
            // even for a Rejected state; only info changes.
            info = String.Format(AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, serverName);
            string messageId = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_MessageId;
            string userAction = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_UserAction;
            string userExplanation = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_INVALID_CREDS_UserExplanation;
            ProductHelpUtil.HelpPage helpPage = ProductHelpUtil.HelpPage.CommunicationFailure;

            if (repository.ErrorState == TeamRepositoryErrorState.Rejected)
            {
                // For a rejection the server's ErrorMessage, when present, is shown on a second
                // line under the generic invalid-credentials text.
                info = String.Format(AuthenticationUIResources.INVALID_CREDENTIALS, serverName);
                if (!String.IsNullOrEmpty(repository.ErrorMessage))
                {
                    StringBuilder builder = new StringBuilder();
                    builder.AppendLine(info);
                    builder.Append(repository.ErrorMessage);

                    info = builder.ToString();
                }
            }

            MessageDetails details = new MessageDetails(info, messageId, userAction, userExplanation, helpPage);
            MessageDialog.Error(_parent, AuthenticationUIResources.LOGIN_ERROR_TITLE, details);
        }

        /// <summary>
        /// Look up the certificate from the local personal certificate store.
        /// Check that it is not expired and has an existing private key.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="exp"></param>
        /// <returns></returns>
        public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp)
        {
            X509Certificate2 certificate = null;
            bool certFoundExp = false;
            exp = null;
            try
            {
                // The alias is passed with a null second argument; a null result or any exception
                // from the lookup both leave certificate null.
                CertificateWrapper found = CertificateUtil.GetCertificateFromPersonalStore(repository.ConnectionInfo.SmartCardAlias, null);
                // The wrapper's Certificate is used only when the lookup found something.
                certificate = (found != null) ? found.Certificate : null;
            }
            catch (Exception)
            {
                // The exception is swallowed; only the flag records that the lookup failed.
                certFoundExp = true;
            }

            // The found certificate's FriendlyName must equal the alias exactly, with
            // case-sensitive ordinal string comparison, so a near-match in case is rejected.
            if (certificate != null && (certificate.FriendlyName.Equals(repository.ConnectionInfo.SmartCardAlias)) && (certFoundExp == false))
            {
                return true;
            }
            else if (!String.IsNullOrEmpty(repository.ConnectionInfo.SmartCardAlias))
            {
                // Only a non-empty alias gets an explanatory exception naming that alias.
                exp = new System.Security.Authentication.InvalidCredentialException(String.Format(AuthenticationUIResources.ErrorReadingCertificateForAlias,
                                                   repository.ConnectionInfo.SmartCardAlias));
                return false;
            }
            // With a null or empty alias the method fails with exp left null, so callers see false
            // and no exception.
            return false;
        }
        #endregion


    }
}
