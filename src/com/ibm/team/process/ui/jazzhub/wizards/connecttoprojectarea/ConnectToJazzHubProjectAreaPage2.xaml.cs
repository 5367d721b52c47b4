/*
 * Builds a check box tree of the projects that page 1 put in the wizard data, and UpdateSelection
 * keeps the checked ones in TemporaryUserSelectedJazzHubProjects. On Finish, each project's
 * checked state is compared with whether it is connected now, which fills the wizard data's
 * connect and disconnect lists. Before a project is added for connecting, its repository is signed
 * in to, and all sign-ins share one embedded progress viewer. Finish and Cancel both drop an
 * unsaved password through the controller before handing over to the base page.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.help;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.client.jazzhub;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.jazzhub.wizards.connecttoprojectarea
{
    /// <summary>
    /// The second page: the projects page 1 fetched for the signed-in user, each with a check box
    /// that is on for the projects already connected. Finish connects the newly checked projects
    /// (signing in to their repositories) and disconnects the unchecked connected ones.
    /// </summary>
    public partial class ConnectToJazzHubProjectAreaPage2 : RTCPage
    {
        private ConnectToJazzHubProjectAreaWizardData data;
        private TreeItem root = new TreeItem("Root", null, null, null);

        public ConnectToJazzHubProjectAreaPage2(ConnectToJazzHubProjectAreaWizardController controller)
            : base(controller)
        {
            this.InitializeComponent();
            data = controller.WizardData as ConnectToJazzHubProjectAreaWizardData;

            ButtonPanel.SetNavigationHandler(this);
            // Next stays disabled because this is the last page.
            ButtonPanel.EnableNextButton = false;

            ConnectJazzHubProjectAreaCheckStrategy checkStrategy = new ConnectJazzHubProjectAreaCheckStrategy(Dispatcher);
            Uri icon = ProcessImageCollection.GetImageUri("projectarea_obj.gif");
            foreach (ProjectAreaRepositoryInfo project in data.JazzHubProjectAreas)
            {
                // Matched by ItemId rather than by object, so a selection kept from an earlier
                // visit still checks the project. Projects that are connected already also start
                // checked.
                bool isChecked = data.TemporaryUserSelectedJazzHubProjects.Exists(p => p.ItemId == project.ItemId)
                    || ProcessFactory.GetProcessClient().IsProjectAreaConnected(project.RepositoryUri, project.ItemId);
                CheckboxTreeItem item = new CheckboxTreeItem(project.Name, icon, root, project, isChecked, checkStrategy);
                item.CheckStateChanged += new EventHandler(OnCheckStateChanged);
                root.Add(item);
            }
            TreeView_Projects.DataContext = root;
            // Run once at build time, so the wizard data holds the initially checked projects,
            // connected ones included, even if the user never clicks a box.
            UpdateSelection();

            Controller.HelpManager.CreateContextHelpActionHandler(this, Help_Button, Help_Panel);
            SimpleContextHelpControl contextHelpPanel = new SimpleContextHelpControl();
            contextHelpPanel.AddHelpSection(new SimpleContextHelpSectionItem(
                ProcessUIResources.ConnectToJazzHub_Help_Title, ProcessUIResources.Help_Connect_JazzHub_Projects));
            Help_Panel.SetHelpContent(contextHelpPanel);
        }

        private void OnCheckStateChanged(object sender, EventArgs e)
        {
            UpdateSelection();
        }

        /// <summary>
        /// Keeps the checked projects in the wizard data, so they stay checked when the user comes
        /// back to this page, and shows how many of the projects are checked.
        /// </summary>
        private void UpdateSelection()
        {
            List<ProjectAreaRepositoryInfo> selected = data.TemporaryUserSelectedJazzHubProjects;
            // The list is rebuilt from the tree on each change, in tree order, so unchecked
            // projects drop out of it.
            selected.Clear();
            foreach (TreeItem treeItem in root)
            {
                CheckboxTreeItem item = treeItem as CheckboxTreeItem;
                if (item != null && item.IsChecked == true)
                {
                    selected.Add((ProjectAreaRepositoryInfo)item.Handle);
                }
            }
            // Example: with five projects of which two are checked, the format gets 2 and 5.
            Block_Selection.Text = String.Format(ProcessUIResources.PROJECT_AREA_ITEM_SELECTION, selected.Count, root.Count);
        }

        public override void Finish()
        {
            data.InitializeProjectAreas();
            IProgressViewer progressViewer = new EmbeddedProgressViewer(Block_Progress, true, null);
            foreach (ProjectAreaRepositoryInfo project in data.JazzHubProjectAreas)
            {
                bool connected = ProcessFactory.GetProcessClient().IsProjectAreaConnected(project.RepositoryUri, project.ItemId);
                bool selected = data.TemporaryUserSelectedJazzHubProjects.Contains(project);
                // Only a change acts. Checked and not connected is queued for connecting, and
                // unchecked and connected is queued for disconnecting. A project whose checked
                // state matches its connection is left alone.
                if (selected && !connected)
                {
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(project.RepositoryUri);
                    // Signs in only when the repository is not already logged in, and shows
                    // progress in the page's progress block.
                    if (repository.State != TeamRepositoryState.LOGGED_IN)
                    {
                        CommonLoginUtils.Login(this, repository, true, progressViewer);
                    }
                    if (repository.State != TeamRepositoryState.LOGGED_IN)
                    {
                        // The sign-in failed or was canceled; the user stays on this page.
                        return;
                    }
                    // The project area is read by its item id from the signed-in repository. The
                    // NullProgressMonitor means no progress is shown for this read.
                    data.AddProjectAreaToConnect(ProcessFactory.GetProcessClient().GetProjectAreaByUUID(repository, project.ItemId, new NullProgressMonitor()));
                }
                else if (!selected && connected)
                {
                    data.AddProjectAreaToDisconnect(project);
                }
            }
            (Controller as ConnectToJazzHubProjectAreaWizardController).ResetPasswordIfNoSaveOption();
            // Reached only after every project has been sorted into the connect or disconnect
            // list.
            base.Finish();
        }

        public override void Cancel()
        {
            (Controller as ConnectToJazzHubProjectAreaWizardController).ResetPasswordIfNoSaveOption();
            // Cancel drops an unsaved password too, so leaving the wizard either way does the same
            // reset.
            base.Cancel();
        }
    }
}
