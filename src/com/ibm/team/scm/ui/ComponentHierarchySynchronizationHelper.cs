using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Subscribes to sync view events when constructed and stays subscribed until UnregisterEvents
    /// is called, so each instance must be unregistered when no longer needed.
    /// </summary>
    class ComponentHierarchySynchronizationHelper
    {
        private readonly WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;

        /// <summary>
        /// One runner is shared by all sync events, so a new event cancels the run still in
        /// progress before starting its own.
        /// </summary>
        private OperationRunner<SyncViewDTO, object> runner;

        public ComponentHierarchySynchronizationHelper()
        {
            // Progress is reported to a hidden viewer, so the refresh runs without showing
            // progress to the user.
            HiddenProgressViewer progressViewer = new HiddenProgressViewer();
            runner = new OperationRunner<SyncViewDTO, object>(progressViewer);

            RegisterEvents();
        }

        private void RegisterEvents()
        {
            SyncEventsMediator.DefaultInstance.SyncViewEvent += SynchronizeHierarchyWithSyncDto;
        }

        public void UnregisterEvents()
        {
            SyncEventsMediator.DefaultInstance.SyncViewEvent -= SynchronizeHierarchyWithSyncDto;
        }

        public void SynchronizeHierarchyWithSyncDto(object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            SyncViewDTO syncDto = e.SyncViewDTO;
            // Events that carry no sync data are ignored and leave any running refresh untouched.
            if (syncDto == null)
            {
                return;
            }

            // Only the newest sync data matters, so a refresh still running for older data is
            // cancelled first.
            if (runner.CanCancel)
            {
                runner.Cancel();
            }

            // The completion callback is empty because results are delivered through the refresh
            // events raised during the run.
            runner.Run(RunSyncOperation, syncDto, delegate { });
        }

        /// <summary>
        /// Raises refresh events for each workspace whose cached component tree no longer matches
        /// the incoming hierarchy, and for its incoming target. Always returns null.
        /// </summary>
        private object RunSyncOperation(SyncViewDTO syncViewDto, IProgressMonitor monitor)
        {
            monitor.BeginWork(SCMUILibraryResources.FetchingComponents, 100);
            try
            {
                if (syncViewDto.Workspaces != null && syncViewDto.Workspaces.Length > 0)
                {
                    // Integer division: with 3 workspaces each gets 33 of the 100 units, and with
                    // more than 100 workspaces each gets 0.
                    int percent = 100 / syncViewDto.Workspaces.Length;
                    foreach (WorkspaceSyncDTO workspace in syncViewDto.Workspaces)
                    {
                        // Checked once per workspace, so cancellation takes effect between
                        // workspaces rather than in the middle of one.
                        ProgressMonitorUtil.CheckCancel(monitor);
                        ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspace.RepositoryUrl);
                        if (repository != null)
                        {
                            // Workspaces that are not registered locally, or whose components are
                            // not cached, are skipped because there is no tree to compare against.
                            WorkspaceWorkingCopy workspaceWC = registry.GetWorkspace(repository.ConnectionInfo.RepositoryURI, workspace.WorkspaceItemId);
                            if (workspaceWC != null)
                            {
                                List<IHierarchicalComponentWorkingCopy> subcomponents = registry.GetHierarchicalComponentsForWorkspaceFromCache(workspaceWC);
                                if (subcomponents != null)
                                {
                                    bool unchanged = CheckIfComponentTreeIsUnchanged(workspace.FlowTargetHierarchies, subcomponents);
                                    if (!unchanged)
                                    {
                                        ScmEventMediator.DefaultInstance.OnRefreshComponentsForWorkspace(this, workspaceWC);
                                        // The workspace is refreshed before its incoming target,
                                        // and the target is only refreshed when the workspace tree
                                        // changed.
                                        RefreshTarget(workspace, new SubProgressMonitor(monitor, percent/2));
                                    }
                                }
                            }
                        }
                    }
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Refreshes the flow target only when both its repository URL and item id are known. A
        /// stream is looked for first, then a workspace.
        /// </summary>
        private void RefreshTarget(WorkspaceSyncDTO workspace, IProgressMonitor monitor)
        {
            monitor.BeginWork(SCMUILibraryResources.FetchingComponents, 10);
            try
            {
                if (workspace.TargetIncomingRepositoryUrl != null && workspace.TargetIncomingWorkspaceItemId != null)
                {
                    string targetItemId = workspace.TargetIncomingWorkspaceItemId;
                    ITeamRepository targetRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspace.TargetIncomingRepositoryUrl);
                    if (targetRepository != null)
                    {
                        //Figure out whether the target is a Stream or Workspace
                        List<StreamWorkingCopy> cachedStreams = registry.GetCachedStreamsInRepository(targetRepository);
                        StreamWorkingCopy foundStream = null;
                        foreach (StreamWorkingCopy stream in cachedStreams)
                        {
                            // Called on targetItemId, which the enclosing check has already shown
                            // is not null, so a stream whose DTO item id is null does not throw
                            // here.
                            if (targetItemId.Equals(stream.DTO.ItemId))
                            {
                                foundStream = stream;
                                break;
                            }
                        }

                        if (foundStream != null)
                        {
                            //Target is a stream, just refresh it
                            ScmEventMediator.DefaultInstance.OnRefreshComponentsForStream(this, foundStream);
                        }
                        else
                        { 
                            //If the stream wasn't found, the target may be a workspace in which case we don't have the full
                            //workspace to give to the event. But we can load it from WorkspaceRegistry, even though it contains minimal
                            //data
                            WorkspaceWorkingCopy foundWorkspace = registry.GetWorkspace(targetRepository.ConnectionInfo.RepositoryURI, targetItemId);
                            if (foundWorkspace != null)
                            {
                                //Target is a workspace, just refresh it
                                ScmEventMediator.DefaultInstance.OnRefreshComponentsForWorkspace(this, foundWorkspace);
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This method goes through the stream/workspace component tree and the incoming component tree, comparing the components at the first level.
        /// At the first level that it finds a difference it will return false, indicating that this component tree has changed and should be refreshed.
        /// In the unlikely event that the entire tree is unchanged it will return true.
        /// </summary>
        private bool CheckIfComponentTreeIsUnchanged(ComponentHierarchyDTO[] hierarchyDtos, List<IHierarchicalComponentWorkingCopy> subcomponents)
        {
            // No incoming hierarchy at this level means the trees match only if no cached
            // component has subcomponents of its own.
            if (hierarchyDtos == null || hierarchyDtos.Length == 0)
            {
                return NoComponentContainsHierarchy(subcomponents);
            }

            //Either the trees have different lengths, or there are no subcomponents. One of these is not good.
            if (subcomponents == null || hierarchyDtos.Length != subcomponents.Count)
            {
                return false;
            }

            //Compare all the components in the trees to see if we can find a subcomponent in the workspace/stream. If we
            //can't find at least one, the trees are not equal.
            foreach (ComponentHierarchyDTO hierarchyDto in hierarchyDtos)
            {
                IHierarchicalComponentWorkingCopy subcomponent = FindSubcomponent(hierarchyDto, subcomponents);
                if (subcomponent == null)
                {
                    return false;
                }
            }

            //Since we found a subcomponent for each component, see if the structure differs anywhere.
            //If it does, we don't need to refresh until we get to that level. So stop here.
            foreach (ComponentHierarchyDTO hierarchyDto in hierarchyDtos)
            {
                IHierarchicalComponentWorkingCopy subcomponent = FindSubcomponent(hierarchyDto, subcomponents);
                // Safe to dereference because the previous loop has already returned false for any
                // hierarchy without a match.
                bool componentTreeIsUnchanged = CheckIfComponentTreeIsUnchanged(hierarchyDto.Subcomponents, subcomponent.Subcomponents);
                if (!componentTreeIsUnchanged)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Linear search by item id. Returns the first match, or null when the list is null, empty
        /// or has no match.
        /// </summary>
        private IHierarchicalComponentWorkingCopy FindSubcomponent(ComponentHierarchyDTO hierarchyDto, List<IHierarchicalComponentWorkingCopy> subcomponents)
        {
            if (subcomponents != null && subcomponents.Count > 0)
            {
                foreach (IHierarchicalComponentWorkingCopy subcomponent in subcomponents)
                {
                    if (subcomponent.ItemId.Equals(hierarchyDto.ComponentItemId))
                    {
                        return subcomponent;
                    }
                }
            }
            return null;
        }

        private bool NoComponentContainsHierarchy(List<IHierarchicalComponentWorkingCopy> components)
        {
            if (components != null && components.Count > 0)
            {
                foreach (IHierarchicalComponentWorkingCopy component in components)
                {
                    // Only HierarchicalComponentWorkingCopy instances are checked, so any other
                    // implementation counts as having no subcomponents.
                    if ((component is HierarchicalComponentWorkingCopy) && (component as HierarchicalComponentWorkingCopy).HasSubcomponents)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
