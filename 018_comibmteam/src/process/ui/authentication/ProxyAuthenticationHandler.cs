/*
 * Prompts for proxy credentials on a UI thread during a repository login.
 * ProxyAuthenticationHandler runs the challenge on its dispatcher with a synchronous Invoke, shows
 * a modal ProxyAuthenticationDialog and returns the dialog's result. The dialog writes the entered
 * user ID and password into the repository's connection info when its action runs. Without a
 * dispatcher the challenge returns false and shows nothing.
 */
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication.resources;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.process.ui.authentication
{
	public class ProxyAuthenticationHandler : IProxyAuthenticationHandler
	{
		private readonly DependencyObject parent;
		private readonly Dispatcher dispatcher;

		public ProxyAuthenticationHandler(DependencyObject parent)
		{
			// With a null parent both fields stay null, so ChallengeNetworkUser returns false
			// without prompting.
			if (parent != null)
			{
				this.parent = parent;
				dispatcher = parent.Dispatcher;
			}
		}

		public ProxyAuthenticationHandler(Dispatcher dispatcher)
		{
			this.dispatcher = dispatcher;
		}

		public bool ChallengeNetworkUser(ITeamRepository repository)
		{
			bool retVal = false;

			if(dispatcher != null)
			{
				// Invoke blocks until the delegate has run, so retVal holds the dialog result when
				// it is returned.
				dispatcher.Invoke(DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate() {
					retVal = _ChallengeUser(repository);
				});

				return retVal;
			}
			return retVal;
		}

		private bool _ChallengeUser(ITeamRepository repository)
		{
			ProxyAuthenticationDialog dialog = new ProxyAuthenticationDialog(parent, repository);
			bool retVal = (bool)WPFUtil.ShowModalDialog(dialog);
			return retVal;
		}
	}

	public partial class ProxyAuthenticationDialog : RTCDialog
	{
		private ITeamRepository repository;

		public ProxyAuthenticationDialog(DependencyObject parent, ITeamRepository repository)
		{
			InitializeComponent();

			// parent the dialog before loading the contents, so that the border characters are properly measured
			// for the dialog when parsing/loading its contents.
			WPFUtil.ParentToWin32Window(parent, this);
			// The dialog is parented before the text is set.
			TextBlock_bottom.Text = string.Empty;
			
			this.Topmost = true;

			this.repository = repository;
			// The prompt names the proxy host taken from the repository's connection info.
			TextBlock_top.Text = string.Format(AuthenticationUIResources.PROXY_NEEDS_AUTH, repository.ConnectionInfo.ProxyHost);
			ButtonPanel.SetActionHandler(this);
		}

		public override void PerformAction()
		{
			string userID = TextBox_UserID.Text;
			string password = TextBox_Password.Password;
			
			// Credentials are stored only while the proxy is enabled, but base.PerformAction runs
			// in either case.
			if(this.repository.ConnectionInfo.IsProxyEnabled)
			{
				this.repository.ConnectionInfo.SetProxyCredentials(userID, password);
			}
			base.PerformAction();
		}

		private void OnUserIDChanged(object sender, TextChangedEventArgs e)
		{
			// The action button is enabled only while a user ID is entered; an empty password is
			// allowed.
			if (string.IsNullOrEmpty(TextBox_UserID.Text))
			{
				ButtonPanel.EnableActionButton = false;
				return;
			}

			ButtonPanel.EnableActionButton = true;
		}
	}
}
