/*
 * Resolves favorites entries whose type id is "stream" or "workspace" into icons, workspace
 * wrappers, drag objects and an open action, and returns null for any other type id. Streams and
 * workspaces share one wrapper type and one drag type, told apart only by a final boolean.
 * UpdateTreeItems starts a background fetch for each favorite whose repository is logged in.
 * WorkerRun fetches the workspace through that runner, and WorkerCompleted applies a changed name,
 * re-sorts the item under its parent and notifies the favorites registry.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
    public class ScmFavoritesObjectsResolver : IFavoriteObjectResolver
    {

        public Uri GetIconUri(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "stream": return ImagePool.GetImageUri("stream_obj.gif");
                case "workspace": return ImagePool.GetImageUri("workspace_obj.gif");
            }
            return null;
        }

        public Wrapper GetWrapperObject(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                // Streams and workspaces both become a WorkspaceWrapper; true marks a stream, and
                // the two middle arguments are passed as null.
                case "stream": return new WorkspaceWrapper(wrapperData.RepoURL, wrapperData.ItemId, wrapperData.Name, null, null, true);
                case "workspace": return new WorkspaceWrapper(wrapperData.RepoURL, wrapperData.ItemId, wrapperData.Name, null, null, false);
            }
            return null;
        }

        public RTCDragObject GetDragObject(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "stream": return new WorkspaceStreamDragObject(wrapperData.ItemId, wrapperData.RepoURL, wrapperData.Name, true);
                case "workspace": return new WorkspaceStreamDragObject(wrapperData.ItemId, wrapperData.RepoURL, wrapperData.Name, false);
            }
            return null;
        }

        public void ExecuteDblClickAction(WrapperData wrapperData)
        {
            // Reuses GetWrapperObject, so only stream and workspace favorites open; any other type
            // gives null and nothing happens.
            WorkspaceWrapper repo = GetWrapperObject(wrapperData) as WorkspaceWrapper;
            if (repo != null)
            {
                new OpenWorkspaceCommandHandler(repo, null).ExecuteCommandExplicitly(repo);
            }
        }

        public void UpdateTreeItems(List<TreeItem> tList)
        {
            if (tList != null)
            {
                foreach (TreeItem t in tList)
                {
                    WorkspaceWrapper ww = GetWrapperObject(t.Handle as WrapperData) as WorkspaceWrapper;
                    if (ww != null)
                    {
                        ITeamRepository teamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(ww.RepositoryURL);
                        // Items whose repository is unknown or not logged in are skipped, so no
                        // server call is queued for them.
                        if(teamRepo != null && teamRepo.State == TeamRepositoryState.LOGGED_IN){
                            RefreshWorkspaceOperation(t);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Refresh workspace name from server.
        /// </summary>
        /// <param name="treeItem"></param>
        private void RefreshWorkspaceOperation(TreeItem treeItem)
        {
            // The refresh is handed to an OperationRunner, which calls WorkerRun with the tree
            // item and then passes its result to WorkerCompleted.
            IProgressViewer viewer = new HiddenProgressViewer();
            OperationRunner<TreeItem, WorkspaceDTO> runner = new OperationRunner<TreeItem, WorkspaceDTO>(viewer);
            runner.Run(WorkerRun, treeItem, WorkerCompleted);
        }

        /// <summary>
        /// Worker thread to refresh workspace name.
        /// </summary>
        /// <param name="argument"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private WorkspaceDTO WorkerRun(TreeItem argument, IProgressMonitor monitor)
        {
            // The work is sized at 100 units, of which 90 go to the server fetch; Done in the
            // finally block closes the monitor on every return or exception.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.WORKSPACE, 100);
            try
            {
                WorkspaceWrapper ww = GetWrapperObject(argument.Handle as WrapperData) as WorkspaceWrapper;
                if (ww != null)
                {
                    ITeamRepository teamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(ww.RepositoryURL);
                    // Login state is read again when the worker runs, so a repository logged out
                    // after scheduling yields null rather than a fetch.
                    if (teamRepo != null && teamRepo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        return ScmClient.DefaultInstance.GetWorkspace(teamRepo, ww.ItemId, new SubProgressMonitor(monitor, 90));
                    }
                }
                return null;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Worker thread completed callback to refresh the name.
        /// </summary>
        /// <param name="argument"></param>
        /// <param name="result"></param>
        /// <param name="iscanceled"></param>
        /// <param name="exception"></param>
        private void WorkerCompleted(TreeItem argument, WorkspaceDTO result, bool iscanceled, Exception exception)
        {
            // A cancelled or failed fetch leaves the tree untouched.
            if (!iscanceled && exception == null)
            {
                // Only a real name change acts; if the server still reports the same name, nothing
                // moves and the registry is not notified.
                if (result!= null && result.Workspace != null && argument != null && argument.Name != result.Workspace.Name)
                {
                    TreeItem parent = argument.Parent;
                    if (parent != null)
                    {
                        // Example: an item shown as "Old" whose server name is now "New" is
                        // renamed, then moved from its current index to the place its sort
                        // attribute gives it.
                        argument.Name = result.Workspace.Name;
                        parent.MoveBySortAttribute(argument, parent.IndexOf(argument));
                        FavoritesObjectResolverRegistry.DefaultInstance.WorkspaceRenamed();
                    }
                }
            }
        }
    }
}
