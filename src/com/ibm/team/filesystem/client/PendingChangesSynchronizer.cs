using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Keeps the views in step after an operation changed workspaces, streams or components on the
    /// server: the views showing a changed workspace or stream refresh its components, and the
    /// pending changes are read again from the daemon.
    /// </summary>
    public static class PendingChangesSynchronizer
    {
        /// <summary>
        /// The components of the workspace or stream changed. A workspace the registry knows gets
        /// its components refreshed; any other id is refreshed as a stream. A repository the
        /// client does not know is left alone.
        /// </summary>
        public static void RaiseWorkspaceRefreshEvent(String repositoryUrl, String workspaceItemId)
        {
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);
            if (repository == null)
            {
                return;
            }
            WorkspaceWorkingCopy workspace = WorkspaceRegistry.DefaultInstance.GetWorkspace(repository.ConnectionInfo.RepositoryURI, workspaceItemId);
            if (workspace != null)
            {
                ScmEventMediator.DefaultInstance.OnRefreshComponentsForWorkspace(null, workspace);
            }
            else
            {
                ScmEventMediator.DefaultInstance.OnStreamRefreshed(repository, workspaceItemId);
            }
        }

        /// <summary>
        /// The component was removed from the workspace. Only workspaces the registry knows are
        /// reported.
        /// </summary>
        public static void RaiseComponentDeletedEvent(String repositoryUrl, String workspaceItemId, String componentItemId)
        {
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);
            if (repository == null)
            {
                return;
            }
            WorkspaceWorkingCopy workspace = WorkspaceRegistry.DefaultInstance.GetWorkspace(repository.ConnectionInfo.RepositoryURI, workspaceItemId);
            if (workspace != null)
            {
                ScmEventMediator.DefaultInstance.OnComponentDeleted(repository, workspace.DTO, new List<String> { componentItemId });
            }
        }

        /// <summary>
        /// Something the pending changes show (names, locks, components) changed: the sync view is
        /// read again from the daemon.
        /// </summary>
        public static void RaiseSyncCacheEvent()
        {
            SyncCache.Instance.ScheduleUpdate(new JobKind[] { JobKind.SyncViewDTO });
        }
    }
}
