/*
 * A follow-up dialog offers three options: a new repository workspace wizard, sharing a folder, or
 * signalling a connection to Jazz to the admin console. When its action runs, it starts the first
 * checked option and then defers to the base dialog's action.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.explorer.admin
{
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.usercontrols;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.scm.ui.events;
    using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
    
    /// <summary>
    /// Logika interakcji dla klasy FollowUpTeamJoin.xaml
    /// </summary>
    public partial class FollowUpTeamJoin : RTCDialog
    {
        public FollowUpTeamJoin(DependencyObject parent)
        {
            this.InitializeComponent();
            WPFUtil.ParentToWin32Window(this);
            // Registers this dialog as the button panel's action handler, which ties the panel to
            // the PerformAction override below.
            this.ButtonPanel.SetActionHandler(this);
        }
        
        public override void PerformAction()
        {
            // The options are tested in this order and only the first checked one runs.
            if ((this.NewRepositoryWorkspace_Button.IsChecked == true))
            {
                NewRepositoryWorkspaceWizardController newRepositoryWorkspaceWizardController = new NewRepositoryWorkspaceWizardController(null);
                // Components created through this wizard start with public-scope visibility.
                newRepositoryWorkspaceWizardController.SetComponentsVisibilityAtCreate(com.ibm.team.scm.common.VisibilityData.PUBLIC_SCOPE);
                newRepositoryWorkspaceWizardController.Show();
            }
            else
                if ((this.Share_Button.IsChecked == true))
            {
                ScmUILibraryEventsMediator.DefaultInstance.OnShareAFolderToJazzEvent(null);
            }
            else
                if ((this.TAN_Button.IsChecked == true))
            {
                com.ibm.team.foundation.core.explorer.events.AdminConsoleEventsMediator.DefaultInstance.OnConnectedToJazz();
            }
            
            // Runs even when no option is checked, in which case nothing else is started.
            base.PerformAction();
        }
    }
}
