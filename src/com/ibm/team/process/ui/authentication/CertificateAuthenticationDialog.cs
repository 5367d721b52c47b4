/*
 * Implements ILoginHandler for certificate-file logins: it shows the credential challenge, the
 * retry question and the login error message, each built from the repository's ConnectionInfo and
 * ErrorState. When a Dispatcher is stored, the public methods run their UI work on it with a
 * synchronous Invoke and hand the result back; otherwise they run on the calling thread. The
 * private methods build the messages and show the dialogs. ValidateUserAuthenticationInfo shows no
 * UI: it tries to load the certificate from ConnectionInfo.CertificateLocation with its password
 * and reports failure through its out exception. Each constructor sets the two readonly fields
 * once, and every call shares them.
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
    /// Authentication.UI package contains UI Classes doing user authentication for 
    /// the Team Concert Repository.
    /// </summary>
    public sealed class CertificateAuthenticationDialog : ILoginHandler
    {
        /// <summary>
        /// Owner passed to every dialog; it stays null when the Dispatcher constructor is used or a
        /// null parent is given, so dialogs are then shown without an owner.
        /// </summary>
        private readonly DependencyObject _parent;
        /// <summary>
        /// When null, no marshalling happens and every dialog runs on whatever thread calls the
        /// handler.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        #region Constructor
        /// <summary>
        /// Create a new CertificateAuthenticationDialog instance.
        ///
        /// All dialogs will be called on the Dispatcher for the DependencyObject.
        /// </summary>
        public CertificateAuthenticationDialog(DependencyObject parent)
        {
            // With a null parent both fields stay null, so the handler behaves as if no dispatcher
            // existed.
            if (parent != null)
            {
                _parent = parent;
                _dispatcher = parent.Dispatcher;
            }
        }

        /// <summary>
        /// Create a new CertificateAuthenticationDialog instance.
        ///
        /// All dialogs will be called using the Dispatcher.
        /// </summary>
        public CertificateAuthenticationDialog(Dispatcher dispatcher)
        {

            // Only the dispatcher is kept; _parent remains null, so dialogs get no owner window.
            _dispatcher = dispatcher;
        }
        #endregion

        #region Private Methods
        private bool _ChallengeUser(ITeamRepository repository)
        {

            string info = String.Empty;
            string serverName = repository.ConnectionInfo.DisplayName;

            // Only Rejected and CommunicationFailure produce a message; any other state leaves
            // info empty, so the credentials dialog opens with no explanatory text.
            if (repository.ErrorState == TeamRepositoryErrorState.Rejected)
            {
                info = String.Format(AuthenticationUIResources.INVALID_CREDENTIALS, serverName);
                // The server's own error text is added on a new line under the generic message,
                // e.g. the INVALID_CREDENTIALS line for "Server1", then a line break, then the
                // repository's ErrorMessage.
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

            // The result is true only if the user accepts the credentials dialog; this value is
            // what ChallengeUser returns to the login code.
            AcceptUserCredentialsDialog challengeUi = new AcceptUserCredentialsDialog(_parent);
            return challengeUi.ChallengeUser(repository, info);
        }

        private bool _CheckForLoginRetries(ITeamRepository repository)
        {
            string serverName = repository.ConnectionInfo.DisplayName;

            // Yes is the default button, so pressing Enter chooses to retry.
            MessageBoxResult result = MessageDialog.YesNo(_parent, AuthenticationUIResources.LOGIN_ERROR_TITLE,
                                                          String.Format(AuthenticationUIResources.FAILED_TO_LOGIN_RETRY,
                                                                        serverName),
                                                          MessageBoxResult.Yes);

            // Only an explicit No stops retrying; any other result counts as a request to retry.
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
                // Invoke blocks until the delegate has finished, so retVal already holds the
                // dialog result when it is read on the next line; Send is the highest dispatcher
                // priority.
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
                // Same synchronous hand-off as ChallengeUser: the answer is captured in retVal by
                // the closure before Invoke returns.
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

            // Like the other public methods, the error is shown on the dispatcher's thread when a
            // dispatcher is set, and on the calling thread otherwise.
            if (_dispatcher != null && !_dispatcher.CheckAccess())
            {
                _dispatcher.Invoke(DispatcherPriority.Send, (System.Threading.ThreadStart) delegate
                                                               {
                                                                   // Re-enters this method on the dispatcher thread,
                                                                   // where CheckAccess is true, so the message is built
                                                                   // and shown there exactly once.
                                                                   OnLoginError(repository);
                                                               });
                return;
            }
            string info;
            string serverName = repository.ConnectionInfo.DisplayName;


            // Message id, user action, explanation and help page below are the
            // communication-failure ones in both cases; a Rejected state changes only the info
            // text.
            info = String.Format(AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, serverName);
            string messageId = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_MessageId;
            string userAction = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_UserAction;
            string userExplanation = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_INVALID_CREDS_UserExplanation;
            ProductHelpUtil.HelpPage helpPage = ProductHelpUtil.HelpPage.CommunicationFailure;

            if (repository.ErrorState == TeamRepositoryErrorState.Rejected)
            {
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
        /// Validate the information provided by the user. Make sure the certificate exists
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="exp"></param>
        /// <returns></returns>
        public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp)
        {
            // Any exception from GetCertificate is swallowed and flagged, so a bad path, a wrong
            // password or an unreadable file all become the same false result.
            X509Certificate2 certificate = null;
            bool certFoundExp = false;
            exp = null;
            try
            {
                certificate = CertificateUtil.GetCertificate(repository.ConnectionInfo.CertificateLocation,
                                                             repository.ConnectionInfo.CertificatePassword);
            }
            catch (Exception)
            {
                certFoundExp = true;
            }

            // Success needs a loaded certificate and no exception; exp stays null in that case.
            if (certificate != null && (certFoundExp == false))
            {
                return true;
            }
            else
            {
                // The failure is returned, not thrown; the message names the configured
                // certificate location so the user can see which file could not be read.
                exp = new InvalidCredentialException(String.Format(AuthenticationUIResources.ErrorReadingCertificateFromLoc,
                                                   repository.ConnectionInfo.CertificateLocation));
                return false;
            }
        }
        #endregion

    }
}
