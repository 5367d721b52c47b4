using System;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics;

namespace com.ibm.team.process.ui.authentication
{

	public class RepositoryConnectionUtils
	{

		/// <summary>
		/// These two fields are not read by any code in this class.
		/// </summary>
		private static object synchronizeAutoLogin = new object();
		private static volatile bool autoLoginStarted = false;

		public static ITeamRepository CreateNewRepositoryConnection(DependencyObject parent) {
			return RepositoryConnectionDialog.CreateNewRepositoryConnection(parent, null, null, true);
		}

		// given a url to a repository (in the form of the URI) return a connection
		// to the target repository and attempt to authenticate.  If the authentication
		// is successfull, the method just returns.If the authentication is unsuccessfull,
		// a dialog will pop up prompting the user to authenticate manually.  Once the user is
		// finished, a connection to the target repository will be returned.  If no repository
		// is known for the URI, a dialog for creating a new connection is shown.
		public static ITeamRepository ValidateRepositoryConnection(DependencyObject parent, string repositoryURI, IProgressViewer viewer) {
			// look to see if there is a repository that is associated with the URI.
			// if there is simply return it
			ITeamRepository repo = LoginIfValidRepository(repositoryURI, parent, viewer);
			// Without a parent there is no thread to show the creation dialog on, so a null
			// repository is returned as is.
			if (repo != null || parent == null) {
				return repo;
			}

			// there is no repository associated with the URI, so look for one
			return CreateNewRepositoryInUIThread(parent.Dispatcher, repositoryURI);
		}

		/// <summary>
		/// Unlike the parent overloads, this always falls back to the creation dialog, so the
		/// dispatcher must not be null.
		/// </summary>
		public static ITeamRepository ValidateRepositoryConnection(Dispatcher dispatcher, string repositoryURI, IProgressViewer viewer)
		{
			// look to see if there is a repository that is associated with the URI.
			// if there is simply return it
			ITeamRepository repo = LoginIfValidRepository(repositoryURI, dispatcher, viewer);
			if (repo != null)
			{
				return repo;
			}

			return CreateNewRepositoryInUIThread(dispatcher, repositoryURI);
		}

		public static ITeamRepository ValidateRepositoryConnection(DependencyObject parent, string repositoryURI) {
			// look to see if there is a repository that is associated with the URI.
			// if there is simply return it
			ITeamRepository repo = LoginIfValidRepository(repositoryURI, parent, null);
			if (repo != null || parent == null) {
				return repo;
			}

			// there is no repository associated with the URI, so look for one
			return CreateNewRepositoryInUIThread(parent.Dispatcher, repositoryURI);
		}

		/// <summary>
		/// A null URI skips the lookup and goes straight to the creation dialog with no initial
		/// address.
		/// </summary>
		public static ITeamRepository ValidateRepositoryConnection(Dispatcher dispatcher, string repositoryURI) {
			if (repositoryURI != null) {
				ITeamRepository repo = LoginIfValidRepository(repositoryURI, dispatcher, null);
				if (repo != null) {
					return repo;
				}
			}
			return CreateNewRepositoryInUIThread(dispatcher, repositoryURI);
		}

		/// <summary>
		/// Repositories in an error state or already active are skipped; each login uses the
		/// automatic login options.
		/// </summary>
		public static void AutologinAll() {
			ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();

			ITeamRepository[] repos = client.GetTeamRepositories();

			if (repos != null && repos.Length > 0) {
				// loop over all of the repositories in the client and attempt to login if there is one
				// that has auto login turned on
				foreach (ITeamRepository repo in repos) {
					if (repo.ConnectionInfo.AutoLogin
							&& repo.ErrorState == TeamRepositoryErrorState.NONE
							&& repo.State != TeamRepositoryState.ACTIVE) {
						RTCTrace.Msg(TraceLevel.Info, "Logging into " + repo.ConnectionInfo.RepositoryURI + " as a part of auto login all");
						CommonLoginUtils.Login(null, repo, LoginOptions.AUTO_LOGIN_OPTIONS);
					}
				}
			}
		}

		// this routine looks up a repository connection and if the connection is found and is not logged logged in, then login to the repository
		private static ITeamRepository LoginIfValidRepository(string repositoryURI, DependencyObject parent, IProgressViewer viewer) {
			ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);
			if (repo != null) {
				if (repo.State != TeamRepositoryState.ACTIVE || repo.ErrorState != TeamRepositoryErrorState.NONE) {
					// try to login
					CommonLoginUtils.Login(parent, repo, viewer);
				}
			}
			return repo;
		}

		private static ITeamRepository LoginIfValidRepository(string repositoryURI, Dispatcher dispatcher, IProgressViewer viewer)
		{
			ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);
			if (repo != null)
			{
				if (repo.State != TeamRepositoryState.ACTIVE || repo.ErrorState != TeamRepositoryErrorState.NONE)
				{
					// try to login
					CommonLoginUtils.Login(dispatcher, repo, viewer);
				}
			}
			return repo;
		}

		public delegate void Validate();
		/// <summary>
		/// The dialog is created on the dispatcher's thread; Invoke blocks until it closes so the
		/// result is set before returning.
		/// </summary>
		private static ITeamRepository CreateNewRepositoryInUIThread(Dispatcher dispatcher, string initialURI)
		{
			ITeamRepository repo = null;	
			Validate v = delegate
			{
				repo = RepositoryConnectionDialog.CreateNewRepositoryConnection(null, null, initialURI, true);
			};
			dispatcher.Invoke(DispatcherPriority.Normal, v);
			return repo;
		}

		/// <summary>
		/// If the repository connection information specified by <code>repositoryUrl</code> has been found,
		/// login and if the login was successful return <code>true</code>, otherwise return <code>false</code>.
		/// </summary>
		/// <param name="repositoryUrl">the URI to the repository to validate</param>
		/// <returns><code>true</code> if the corresponding connection information has already been stored and
		/// login was successful</returns>
		public static bool LoginSuccessfully(Dispatcher dispatcher, string repositoryUrl)
		{
			// Null or empty is rejected first, because no stored connection information can
			// match it.
			if (String.IsNullOrEmpty(repositoryUrl))
			{
				return false;
			}

			ITeamRepository repo = LoginIfValidRepository(repositoryUrl, dispatcher, null);
			if (repo == null)
			{
				return false;
			}
			// True only if the repository is active after the attempt; a non-blocking login still
			// in progress reports false.
			return (repo.State == TeamRepositoryState.ACTIVE);
		}
	}
}
