/*
 * Checks a loaded repository workspace for out-of-sync content and offers to reload it. The
 * command is enabled only for a workspace, not a stream, that the sync cache lists with at least
 * one loaded component. Executing it resolves the repository, validates a load of all components,
 * then shows the load wizard with any problems found or tells the user nothing is out of sync.
 */
using System;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.filesystem.ui.handlers
{

    class SimpleReloadWorkspaceHandler : com.ibm.team.foundation.ui.handlers.CommandHandler
    {
        /// <summary>
        /// Workspace the command acts on; it supplies the item id matched against the sync cache
        /// and the repository URL used for the load.
        /// </summary>
        protected readonly WorkspaceWrapper wrapper;

        public SimpleReloadWorkspaceHandler(DependencyObject parent, WorkspaceWrapper wrapper,
            System.Windows.Input.ICommand command)
            : base(parent, command)
        {
            this.wrapper = wrapper;
        }

        #region OperationCommandHandler

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.Reload_Menu;
            }
        }

        /// <summary>
        /// A general message for presentation when this command fails.
        /// </summary>

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.ProblemsWhileLoadingWorkspace;
            }
        }

        #endregion


        /// <summary>
        /// Determine if a workspace is loaded or a stream is tracked
        /// </summary>
        /// <returns></returns>
        protected bool IsTrackedOrLoaded()
        {
            // Only loaded components count here. The first workspace in the sync view whose item
            // id equals the wrapper's decides: true when any of its components is loaded. No sync
            // view, no workspaces, no match or no components all give false.
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }

            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                if (workspaceSync.WorkspaceItemId.Equals(wrapper.ItemId))
                {
                    if (workspaceSync.Components == null)
                    {
                        // No components to check
                        return false;
                    }

                    // Determine if any components are loaded
                    bool loaded = false;
                    foreach (ComponentSyncDTO componentSync in workspaceSync.Components)
                    {
                        if (componentSync.Loaded)
                        {
                            loaded = true;
                        }
                    }
                    return loaded;
                }
            }
            return false;
        }

        #region CommandHandler

        protected override bool EvaluateCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            // Streams are rejected before the sync cache is consulted.
            if (wrapper.IsStream)
            {
                return false;
            }
            return IsTrackedOrLoaded();
        }

        protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            try
            {
                // First see if there are any out of sync results
                com.ibm.team.repository.common.ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                // An unknown repository URL becomes an UnknownRepositoryException listing the
                // known repositories, which the catch below reports like any other failure.
                if (repo == null)
                {
                    throw new com.ibm.team.repository.common.exception.UnknownRepositoryException(wrapper.RepositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }
                // The load covers all components of the workspace; ValidateLoad fills
                // loadProblems, and a null or empty list means nothing is out of sync.
                LoadWizardData wizData = new LoadWizardData(null, repo, wrapper.ItemId, null,
                    LoadWizardData.LoadRepoOption.ALL_COMPONENTS);

                // Validate to find out of sync
                wizData.ValidateLoad(null);
                if (wizData.loadProblems != null && wizData.loadProblems.Count > 0)
                {
                    // Show out of sync screen
                    wizData.Show();
                }
                else
                {
                    // Nothing out of sync so indicate that to the user
                    MessageBox.Show(FilesystemUILibraryResources.NOT_OUT_OF_SYNC, FilesystemUILibraryResources.NOT_OUT_OF_SYNC_TITLE);
                }
            }
            catch (Exception e)
            {
                // Any failure, from the repository lookup to the wizard, is reported under the
                // Reload menu title rather than propagated.
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(ParentControl, FilesystemUILibraryResources.Reload_Menu, e.Message, e);
            }
        }
        #endregion

    }
}
