/*
 * A single shared instance, made on first use, opens the load flow. LoadRepositoryWorkspace takes
 * the first known repository, or asks the user for a new connection when there is none. It then
 * shows the workspace picker as a modal dialog, and only after the user accepts a choice does it
 * show the load wizard for that workspace.
 */
using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.explorer.scm.util
{
    /// <summary>
    /// Loads a repository workspace from the console or the pending changes band: the user picks a
    /// workspace of a connected repository (a new connection is offered when there is none), and
    /// the load wizard opens for it.
    /// </summary>
    public sealed class LoadRepositoryWorkspaceHelper
    {
        private static readonly object LockObj = new object();
        private static LoadRepositoryWorkspaceHelper _defaultInstance;

        public static LoadRepositoryWorkspaceHelper DefaultInstance
        {
            get
            {
                // The lock means that callers racing on first use all get the same instance.
                lock (LockObj)
                {
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new LoadRepositoryWorkspaceHelper();
                    }
                    return _defaultInstance;
                }
            }
        }

        private LoadRepositoryWorkspaceHelper()
        {
        }

        public void LoadRepositoryWorkspace(DependencyObject parent)
        {
            ITeamRepository[] repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            // When several repositories are known, only the first one returned seeds the picker.
            ITeamRepository repo = (repos == null || repos.Length == 0)
                ? RepositoryConnectionUtils.CreateNewRepositoryConnection(parent)
                : repos[0];
            // A null result, for instance when no connection was made, ends the call without
            // showing any dialog.
            if (repo == null)
            {
                return;
            }

            WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(repo, true, false, true);
            WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(parent, dataContext);
            WPFUtil.ShowModalDialog(dialog);
            // GetValueOrDefault turns a null DialogResult into false, so closing the dialog
            // without accepting stops here.
            if (dialog.DialogResult.GetValueOrDefault())
            {
                WorkspaceStreamItem workspace = dataContext.SelectedWorkspace;
                // The wizard gets the repository found from the selected workspace's URL, not the
                // repo that seeded the picker.
                ITeamRepository selectedRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspace.Workspace.repositoryUrl);
                LoadWizardData wizardData = new LoadWizardData(parent, selectedRepo, workspace.Workspace.ItemId, new string[] { }, LoadWizardData.LoadRepoOption.Default);
                wizardData.Show();
            }
        }
    }
}
