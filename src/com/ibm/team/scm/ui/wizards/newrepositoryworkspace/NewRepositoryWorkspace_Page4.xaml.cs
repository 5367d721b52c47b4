/*
 * Lets the user set the new workspace's visibility by hosting a visibility selection control and
 * handing it the wizard data's Visibility object to edit. The constructor creates a default
 * private visibility if none exists, attaches the repository's connected project areas, and passes
 * the object to the control. Completion events from the control drive the buttons. With no seed
 * stream the wizard can finish on this page; otherwise the user must go on to the next page.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.NewRepositoryWorkspace
{
    /// <summary>
    /// Interaction logic for NewWorkspace_Page4.xaml
    /// </summary>
    public partial class NewRepositoryWorkspace_Page4 : RTCPage
    {
        private readonly newrepositoryworkspace.NewWorkspaceWizardData data;

        private com.ibm.team.scm.ui.usercontrols.workspacepermission.VisibilitySelectionPage _Permission_Page;

        public NewRepositoryWorkspace_Page4(newrepositoryworkspace.NewRepositoryWorkspaceWizardController controller)
            : base(controller)
        {
            data = this.Controller.WizardData as newrepositoryworkspace.NewWorkspaceWizardData;
            this.DataContext = data;

            InitializeComponent();

            // Without wizard data the page stays bare: no control is hosted and no handlers are
            // attached.
            if (data == null) return;

            this.Title = SCMUILibraryResources.WorkspacePermissionDialog_WindowTitle;
            this.TopStackPanel.PanelName = SCMUILibraryResources.WorkspacePermissionDialog_Title;
            this.TopStackPanel.PanelSummary = SCMUILibraryResources.WorkspacePermissionDialog_DescriptionForWorkspace;

            this._Permission_Page = new com.ibm.team.scm.ui.usercontrols.workspacepermission.VisibilitySelectionPage(
                com.ibm.team.scm.ui.usercontrols.workspacepermission.VisibilitySelectionPage.ItemType.Workspace,
                SCMUILibraryResources.Workspace_PublicVisibilityText,
                SCMUILibraryResources.Workspace_PrivateVisibilityText,
                SCMUILibraryResources.Workspace_ScopedVisibilityText,
                SCMUILibraryResources.Workspace_AccessGroupVisibilityText);
            this.visibilitySelectionPage.Children.Add(this._Permission_Page);
            // The handlers are attached before PermissionData is set, so events raised during that
            // assignment would reach the buttons.
            this._Permission_Page.PermissionSelectionIncomplete += _Permission_Page_PermissionSelectionIncomplete;
            this._Permission_Page.PermissionSelectionComplete += _Permission_Page_PermissionSelectionComplete;

            // Fetched on every construction and assigned even to an existing Visibility object, so
            // each new page gets a current list.
            List<com.ibm.team.process.common.ProjectAreaWorkingCopy> projectAreasInScope =
                com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetConnectedProjectAreas(data.MyRepository, true);

            // An existing Visibility object is kept, so a choice made earlier is preserved.
            if (data.Visibility == null)
            {
                data.Visibility = new com.ibm.team.scm.common.VisibilityData
                {
                    Visibility = com.ibm.team.scm.common.VisibilityData.PRIVATE_SCOPE,
                    DefersToItemId = null,
                    Repository = data.MyRepository,
                    OwnerType = com.ibm.team.filesystem.client.FilesystemClient.CONTRIBUTOR
                };
            }
            data.Visibility.ProjectAreasInScope = projectAreasInScope;
            this._Permission_Page.PermissionData = data.Visibility;
        }

        void _Permission_Page_PermissionSelectionComplete(object sender, System.EventArgs e)
        {
            // With no seed stream nothing further needs choosing, so Finish is enabled and Next is
            // disabled; with a seed stream only Next is enabled, and Finish keeps its current
            // state.
            if (null == data.SeedStream)
            {
                Button_Finish.IsEnabled = true;
                Button_Next.IsEnabled = false;
            }
            else
            {
                Button_Next.IsEnabled = true;
            }
        }

        void _Permission_Page_PermissionSelectionIncomplete(object sender, System.EventArgs e)
        {
            // An incomplete choice blocks both ways forward.
            Button_Finish.IsEnabled = false;
            Button_Next.IsEnabled = false;
        }
        private void OnClickBackButton(object sender, System.Windows.RoutedEventArgs e)
        {
            GoBack();
        }

        private void OnClickNextButton(object sender, System.Windows.RoutedEventArgs e)
        {
            GoNext();
        }

        private void OnClickCancelButton(object sender, System.Windows.RoutedEventArgs e)
        {
            Cancel();
        }

        private void OnClickFinishButton(object sender, System.Windows.RoutedEventArgs e)
        {
            // Finishes with the wizard data as it is; the Finish button is enabled only when there
            // is no seed stream.
            this.Controller.OnReturn(this, new com.ibm.team.foundation.ui.wizards.WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.FINISH, this.Controller.WizardData));
        }
    }
}
