/*
 * Logs in to a team repository through an OperationRunner, taking the dialog owner from the
 * caller's parent or dispatcher. The public Login overloads all end in the two runner-based
 * overloads, which return at once if the repository is already ACTIVE. Those overloads pass a
 * CommonLoginInput to PerformLogin, which installs a proxy handler if needed, logs in with a
 * handler matching the connection's AuthType and checks license expiry after a clean login.
 * WorkerComplete then handles the outcome: a cancel, an error state, an exception or a non-OK
 * status.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.authentication {
	/// <summary>
	/// Only one UI source is set: the parent constructor leaves dispatcher null, and PerformLogin
	/// falls back to dispatcher whenever parent is null.
	/// </summary>
	public class CommonLoginInput {
		public readonly DependencyObject parent;
		public readonly ITeamRepository repository;
		public readonly Dispatcher dispatcher;
		public readonly bool foregroundLogin;

		public CommonLoginInput(DependencyObject parent, ITeamRepository repository, bool isBlocking) {
			this.parent = parent;
			this.repository = repository;
			this.foregroundLogin = isBlocking;
		}

		/// <summary>
		/// Chains with a null parent and then sets the dispatcher, so dialogs for this input are
		/// built from the dispatcher.
		/// </summary>
		public CommonLoginInput(Dispatcher dispatcher, ITeamRepository repository, bool isBlocking) : this((DependencyObject)null, repository, isBlocking) {
			this.dispatcher = dispatcher;
		}
	}

	public class CommonLoginUtils {

		// Logs in without blocking, showing the client's status viewer, for a repository that is set to log in
		// automatically and is neither logged in nor in an error state.
		private static void Autologin(DependencyObject parent, ITeamRepository repo)
		{
			if (repo == null)
				return;
			if (repo.State == TeamRepositoryState.ACTIVE)
				return; // we're already logged in
			if (repo.ErrorState != TeamRepositoryErrorState.NONE)
				return; // something is broken with the repo
			if (!repo.ConnectionInfo.AutoLogin)
				return; // don't try to login

			Dispatcher d = null;
			// A FrameworkElement parent supplies its own dispatcher; a null or other parent falls
			// back to the calling thread's dispatcher.
			if (parent is FrameworkElement)
			{
				d = parent.Dispatcher;
			}
			else
			{
				d = Dispatcher.CurrentDispatcher;
			}

			IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(d,
						AuthenticationUIResources.Login);

			// Runs non-blocking and in the background, showing progress only in the status viewer.
			Login(parent, repo, false, viewer);
		}

		public static void Login(DependencyObject parent, ITeamRepository repo, IProgressViewer viewer) {
			if (repo == null)
				return;
			// A supplied viewer forces a blocking foreground run; without one the default login
			// options decide.
			if (viewer != null) {
				Login(parent, repo, true, viewer);
			} else {
				Login(parent, repo);
			}
		}

		public static void Login(DependencyObject parent, ITeamRepository repo) {
			Login(parent, repo, LoginOptions.DEFAULT_LOGIN_OPTIONS);
		}
		
		public static void Login(DependencyObject parent, ITeamRepository repo, LoginOptions options) {
			if (repo == null)
				return;
			// Foreground options show a ProgressMonitorDialog owned by the parent only if it is a
			// FrameworkElement; otherwise Autologin quietly skips repositories not set to
			// auto-login or in an error state.
			if (options.Foreground) {
				var viewer = new ProgressMonitorDialog(parent as FrameworkElement, AuthenticationUIResources.Login);
				Login(parent, repo, options.Blocking, options.Foreground, viewer);
			} else {
				Autologin(parent, repo);
			}
		}

		public static bool IsRepoLoggedIn(ITeamRepository repo) {
			if (repo == null)
				return false;
			else if (repo.State == TeamRepositoryState.ACTIVE)
				return true;
			else
				return false;
		}

		public static void Login(Dispatcher dispatcher, ITeamRepository repo, IProgressViewer viewer) {
			if (repo == null)
				return;
			if (viewer != null) {
				Login(dispatcher, repo, true, viewer);
			} else {
				Login(dispatcher, repo);
			}
		}

		private static void Login(Dispatcher dispatcher, ITeamRepository repo) {
			if (repo == null)
				return;
			// This progress dialog has no owner, and the run is blocking.
			ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, AuthenticationUIResources.Login);
			Login(dispatcher, repo, true, viewer);
		}

		public static void Login(DependencyObject parent, ITeamRepository repo, bool blocking, IProgressViewer viewer) {
			Login(parent, repo, blocking, blocking, viewer);
		}

		public static void Login(DependencyObject parent, ITeamRepository repo, bool blocking, bool isForeground, IProgressViewer viewer)
		{
			// An already-ACTIVE repository returns here, so the runner and WorkerComplete never
			// run.
			if (repo.State == TeamRepositoryState.ACTIVE)
				return;

			OperationRunner<CommonLoginInput, Status> runner = new OperationRunner<CommonLoginInput, Status>(viewer);
			runner.IsBlocking = blocking;
			// With a null parent the input is bound to the current thread's dispatcher, and
			// PerformLogin builds its dialogs from that dispatcher.
			runner.Run(PerformLogin, (parent == null) ? new CommonLoginInput(Dispatcher.CurrentDispatcher, repo, isForeground) : new CommonLoginInput(parent, repo, isForeground), WorkerComplete);
		}

		public static void Login(Dispatcher dispatcher, ITeamRepository repo, bool blocking, IProgressViewer viewer)
		{
			if (repo.State == TeamRepositoryState.ACTIVE)
				return;

			OperationRunner<CommonLoginInput, Status> runner = new OperationRunner<CommonLoginInput, Status>(viewer);
			runner.IsBlocking = blocking;
			// Here blocking also serves as the foreground flag.
			runner.Run(PerformLogin, new CommonLoginInput(dispatcher, repo, blocking), WorkerComplete);
		}

		public static Status PerformLogin(CommonLoginInput input, IProgressMonitor monitor) {
			// Of the 100 units, 10 go to contacting, 60 to login and 10 to the expiry check, and
			// 10 more are reported in finally; Done closes the rest.
			monitor = ProgressMonitorUtil.BeginWork(monitor, AuthenticationUIResources.Login, 100);

			ITeamRepository repo = input.repository;
			DependencyObject parent = input.parent;
			try {
				monitor.Subtask = string.Format(AuthenticationUIResources.ContactingServer,
						repo.ConnectionInfo.RepositoryURI);
				monitor.Worked(10);

				// The proxy handler is installed before Login, so it is in place for any proxy
				// challenge during that call.
				if (input.repository.ConnectionInfo.IsProxyEnabled) {
					input.repository
					.SetProxyAuthenticationHandler((parent == null) ? new ProxyAuthenticationHandler(input.dispatcher) : new ProxyAuthenticationHandler(parent));
				}

				// INTEGRATED and its password fallback both use the Kerberos handler; an AuthType
				// not listed skips login, and the method returns OK.
				switch (input.repository.ConnectionInfo.AuthType) {
					case ConnectionInformation.AuthenticationType.PASSWORD:
						input.repository.Login((parent == null) ? new AuthenticationDialog(input.dispatcher) : new AuthenticationDialog(parent), new SubProgressMonitor(monitor, 60));
						break;
					case ConnectionInformation.AuthenticationType.CERTIFICATE:
						input.repository.Login(
							(parent == null) ? new CertificateAuthenticationDialog(input.dispatcher) : new CertificateAuthenticationDialog(parent),
							new SubProgressMonitor(monitor, 60));
						break;
					case ConnectionInformation.AuthenticationType.SMARTCARD:
						input.repository.Login(
							(parent == null) ? new SmartCardAuthenticationDialog(input.dispatcher) : new SmartCardAuthenticationDialog(parent),
							new SubProgressMonitor(monitor, 60));
						break;
					case ConnectionInformation.AuthenticationType.INTEGRATED:
					case ConnectionInformation.AuthenticationType.INTEGRATED_WITH_PASSWORD_FALLBACK:
						input.repository.Login((parent == null) ? new KerberosLoginHandler(input.dispatcher) : new KerberosLoginHandler(parent), new SubProgressMonitor(monitor, 60));
						break;
				}
				// Expiry is checked only after a login that left the repository ACTIVE with no
				// error, and its status replaces OK.
				if (repo.State == TeamRepositoryState.ACTIVE && repo.ErrorState == TeamRepositoryErrorState.NONE) {
					return CheckServerExpiry(repo, new SubProgressMonitor(monitor, 10));
				}
				return Status.OK;
			} finally {
				// Runs even when Login throws, so the monitor is always finished.
				monitor.Worked(10);
				monitor.Done();
			}
		}

		/// <summary>
		/// Only one branch runs, checked in this order: cancel, then ACTIVE with an error state,
		/// then an exception, then a non-OK status.
		/// </summary>
		private static void WorkerComplete(CommonLoginInput input, Status resultStatus, bool isCancelled, Exception error) {
			ITeamRepository repo = input.repository;
			DependencyObject parent = input.parent;

			// If the login was cancelled, we don't want to do anything, we want to logout...
			if (isCancelled) {
				// Clean up the thread status, because it should not be checking on this repository anymore.
				try {
					// A failing CancelLogin is only traced as a warning.
					repo.CancelLogin();
				} catch (System.Exception e) {
					RTCTrace.Msg(TraceLevel.Warning, "RepositoryConnectionDialog::WorkerComplete: error logging out for canceled login " + e);
				}
				return;
			}
			// An ACTIVE repository with an error state is logged out silently, and any exception
			// or status is ignored.
			if (repo.ErrorState != TeamRepositoryErrorState.NONE && repo.State == TeamRepositoryState.ACTIVE) {
				// if there is an error state, we should just logout
				// see bug 128709
				try {
					repo.Logout();
				} catch (System.Exception e) {
					RTCTrace.Msg(TraceLevel.Warning, "RepositoryConnectionDialog::WorkerComplete: error " + e);
				}
			} else if (error != null) {
				string message = string.Format(AuthenticationUIResources.CouldNotConnect,
						repo.ConnectionInfo.RepositoryURI) + "\n" + error.Message + "\n\n"
						+ AuthenticationUIResources.KeepRepository;
				// No is the default answer; it logs out and removes the repository from the
				// client's list.
				MessageBoxResult result = MessageDialog.YesNo(parent,
						AuthenticationUIResources.LoginError, message, MessageBoxResult.No);
				if (result == MessageBoxResult.No) {
					// remove the repository from registry of known repositories
					ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
					try {
						repo.Logout();
					} catch (System.Exception e) {
						RTCTrace.Msg(TraceLevel.Warning,
								"RepositoryConnectionDialog::WorkerComplete: error " + e);
					}
					// Removal happens even if Logout threw, since that exception is only traced.
					client.RemoveTeamRepository(repo);
				}
			} else if (resultStatus != null && resultStatus.Severity != Severity.OK) {
				// A WARNING from CheckServerExpiry also reaches here and is shown in this error
				// dialog.
				ErrorDialog errorDialog = new ErrorDialog(parent,
					AuthenticationUIResources.RepositoryConnectionDialog_login_dialog_title, resultStatus);
				WPFUtil.ShowModalDialog(errorDialog);
			} 
		}

		/// <summary>
		/// Any failure, such as the lookup or DateTime.Parse of the expiration text, is traced and
		/// gives OK, so the license check never fails a login.
		/// </summary>
		private static Status CheckServerExpiry(ITeamRepository repo, IProgressMonitor monitor) {
			monitor= ProgressMonitorUtil.BeginWork(monitor, AuthenticationUIResources.Checking_Server_Expiry_Message, 100);
			try {
				var info = TeamPlatform.GetTeamRepositoryClient().GetServerLicenseInfo(repo, monitor);
				if (info != null && info.ServerLicense != null)
				{
					var expiryTime = info.ServerLicense.ExpirationTime;
					if (expiryTime != null)
					{
						DateTime expiry = DateTime.Parse(expiryTime);
						DateTime now = DateTime.Now;
						// An expiration already past gives no warning and falls through to OK.
						if (expiry > now)
						{
							// Days truncates: 3.5 days left gives 3 and a message saying 4 (3+1),
							// and under one day gives 0 and the less-than-a-day message.
							var remainingDaysTillExpiry = (expiry - now).Days;
							// Warns only while fewer than 15 whole days remain.
							if (remainingDaysTillExpiry < 15)
							{
								String message;
								if (remainingDaysTillExpiry == 0)
								{
									message = String.Format(AuthenticationUIResources.RepositoryConnectionDialog_expiry_less_day_dialog_message_less,
											repo.ConnectionInfo.DisplayName);
								} else
								{
									message = String.Format(AuthenticationUIResources.RepositoryConnectionDialog_expiry_dialog_message,
										repo.ConnectionInfo.DisplayName, remainingDaysTillExpiry+1);
								}
								return new Status(Severity.WARNING, message);
							}
						}
					}
				}
			} catch (System.Exception e) {
				RTCTrace.Msg(TraceLevel.Warning, "RepositoryConnectionDialog::CheckServeExpiry: Exception while evaluating server license: "+e);
			}
			finally {
				ProgressMonitorUtil.Done(monitor);
			}
			return Status.OK;
		}
	}
}
