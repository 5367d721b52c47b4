/*
 * A WPF user control that offers ways to get connected. Each click handler passes the control
 * itself to a dialog or launcher, which then accepts a team invite, connects to project areas,
 * creates a repository connection or connects to JazzHub project areas.
 */
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.process.ui.jazzhub.wizards;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.process.ui.teamartifacts
{
	public partial class TeamArtifactsNotConnected : UserControl
	{
		public TeamArtifactsNotConnected()
		{
			// Required to initialize variables
			InitializeComponent();
		}

		private void OnAcceptTeamInvite(object sender, RoutedEventArgs e)
		{
			AcceptTeamInviteDialog newDialog = new AcceptTeamInviteDialog(this);
			newDialog.ShowModalDialogOverridableByChildren();
		}

		private void OnConnectToProjectArea(object sender, RoutedEventArgs e)
		{
			ProcessWizardLauncher.ConnectToProjectAreas(this);
		}

		private void OnCreateRepositoryConnection(object sender, RoutedEventArgs e)
		{
			RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
		}

        private void OnConnectToJazzHubProjects(object sender, RoutedEventArgs e)
        {
            JazzHubProjectWizardLauncher.ConnectToMyProjectAreas(this);
        }
	}
}
