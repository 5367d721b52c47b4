using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;

namespace com.ibm.team.explorer.admin
{
    /// <summary>
    /// The basic mode's "create work area": joins the team of an invitation, then creates the
    /// repository workspace of the work area and loads it. Nothing follows a cancelled or failed
    /// join.
    /// </summary>
    public class BasicModeAcceptTeamInviteWizardController
    {
        private readonly DependencyObject parent;

        public BasicModeAcceptTeamInviteWizardController(DependencyObject parent)
        {
            this.parent = parent;
        }

        public void Show()
        {
            AcceptTeamInviteDialog invite = new AcceptTeamInviteDialog(parent);
            invite.ShowModalDialogOverridableByChildren();
            if (invite.JoinSuccessful)
            {
                new NewRepositoryWorkspaceWizardController(parent).Show();
            }
        }
    }
}
