using System;
using System.Windows;
using System.Windows.Threading;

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
	public class AuthenticationDialog : ILoginHandler
	{
		/// <summary>
		/// Stays null when built from a Dispatcher alone, so every dialog then opens with no owner.
		/// </summary>
		readonly DependencyObject parent;
		/// <summary>
		/// When null, each public method runs its dialog on the calling thread instead of
		/// marshalling.
		/// </summary>
		readonly Dispatcher dispatcher; 
		

		/// <summary>
		/// Create a new AuthenticationDialog instance.
		///
		/// All dialogs will be called on the Dispatcher for the DependencyObject.
		/// </summary>
		public AuthenticationDialog(DependencyObject parent)
		{
			// A null parent leaves both fields null, so the dialogs open unowned on whatever
			// thread calls in.
			if (parent != null)
			{
				this.parent = parent;
				this.dispatcher = parent.Dispatcher;
			}
		}

		/// <summary>
		/// Create a new AuthenticationDialog instance.
		///
		/// All dialogs will be called using the Dispatcher.
		/// </summary>
		public AuthenticationDialog(Dispatcher dispatcher)
		{
			
			this.dispatcher = dispatcher;           
        }


		/// <summary>
		/// Must run on the UI thread; the public ChallengeUser marshals here when a dispatcher is
		/// set.
		/// </summary>
		private bool _ChallengeUser(ITeamRepository repository)
		{
			
			// Any error state other than Rejected or CommunicationFailure leaves the message
			// empty.
			string info = String.Empty;
            string serverName = repository.ConnectionInfo.DisplayName;

            if (repository.ErrorState == TeamRepositoryErrorState.Rejected)
			{
				info = String.Format(AuthenticationUIResources.INVALID_LOGIN_PASSWORD, serverName);
			}
			else if (repository.ErrorState == TeamRepositoryErrorState.CommunicationFailure)
			{
				info = String.Format(AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, serverName);
			}
			
			AcceptUserCredentialsDialog challengeUi = new AcceptUserCredentialsDialog(parent);
			return challengeUi.ChallengeUser(repository, info);
		}

		private bool _CheckForLoginRetries(ITeamRepository repository)
		{
			
			string serverName = repository.ConnectionInfo.DisplayName;

			// Yes is the default button, so only an explicit No stops retrying; any other result
			// counts as retry.
			MessageBoxResult result =  MessageDialog.YesNo(parent, AuthenticationUIResources.LOGIN_ERROR_TITLE,
			                                               String.Format(AuthenticationUIResources.FAILED_TO_LOGIN_RETRY, serverName),
                                                           MessageBoxResult.Yes);

			if (result == MessageBoxResult.No)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The message id, action, explanation and help page stay those of a communication failure
		/// even when the state is Rejected; only the main text changes.
		/// </summary>
		private void _OnLoginError(ITeamRepository repository)
		{
			
			string serverName = repository.ConnectionInfo.DisplayName;
			string info = String.Format(AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, serverName);

			string messageId = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_MessageId;
			string userAction = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_UserAction;
			string userExplanation = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_UserExplanation;
			ProductHelpUtil.HelpPage helpPage = ProductHelpUtil.HelpPage.CommunicationFailure;
			
			if (repository.ErrorState == TeamRepositoryErrorState.Rejected)
			{
				info = String.Format(AuthenticationUIResources.INVALID_LOGIN_PASSWORD, serverName);
			}

			MessageDetails details = new MessageDetails(info, messageId, userAction, userExplanation, helpPage);
			MessageDialog.Error(parent, AuthenticationUIResources.LOGIN_ERROR_TITLE, details);
		}

		/// <summary>
		/// Challenge the user for user authentication information.
		/// </summary>
		/// <param name="repository"></param>
		/// <returns>True if User accepted the Credential Dialog, False otherwise</returns>
		public bool ChallengeUser(ITeamRepository repository)
		{
			// Invoke is synchronous at Send priority, so the caller blocks until the user closes
			// the dialog and retVal holds its answer.
			if (dispatcher != null)
			{
				bool retVal = false;
				dispatcher.Invoke(DispatcherPriority.Send, (System.Threading.ThreadStart)delegate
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

			if(dispatcher != null)
			{
				bool retVal = false;
				dispatcher.Invoke(DispatcherPriority.Send, (System.Threading.ThreadStart)delegate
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
			if(dispatcher != null)
			{
				dispatcher.Invoke(DispatcherPriority.Send, (System.Threading.ThreadStart)delegate
				                  {
				                  	_OnLoginError(repository);
				                  });
			}
			else
			{
				_OnLoginError(repository);
			}
		}

        /// <summary>
        /// Nothing to validate
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="exp"></param>
        /// <returns></returns>
        public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp)
        {
            // Password login has nothing to check before connecting, so it always passes.
            exp = null;
            return true;
        }
	}

}
