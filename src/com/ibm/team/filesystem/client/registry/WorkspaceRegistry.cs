namespace com.ibm.team.filesystem.client.registry {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using com.ibm.team.repository;
    using com.ibm.team.repository.common;
    using com.ibm.team.scm.client;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.process;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.process.common;
    using com.ibm.team.repository.client;
    using com.ibm.team.scm;
    using com.ibm.team.filesystem.rest.client;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.repository.service;
    using com.ibm.team.scm.common.events;

    /// <summary>
    /// Process-wide singleton that caches stream data per project area and the current user's
    /// workspace data. lockInstance guards creation of the per-area entries and of myworkspaceData.
    /// lockData guards every call into myworkspaceData.
    /// </summary>
    public class WorkspaceRegistry {
        private static WorkspaceRegistry instance;
        private static object lockClass = new object();
        private object lockInstance = new object();
        private object lockData = new object();

        private MyWorkspacesData myworkspaceData;

        /// <summary>
        /// Keyed by repository URI followed by project area item id (see GetStreamDataProviderKey).
        /// One entry is created per area per server.
        /// </summary>
        private Dictionary<string, StreamData> streamDataByProjectArea = new Dictionary<string, StreamData>();

        private WorkspaceRegistry() { }
        public static WorkspaceRegistry DefaultInstance {
            get {
                // Creation happens under lockClass, so concurrent first callers all get the same
                // instance.
                lock (lockClass) {
                    if (instance == null) {
                        instance = new WorkspaceRegistry();
                    }
                }
                return instance;
            }
        }

        /**
         * Gets all loaded workspaces from all active repositories.
         */
        public List<WorkspaceWrapper> GetLoadedWorkspaces() {
            // Reads from SyncCache, not from the data cached in this registry.
            return SyncCache.Instance.GetLoadedWorkspaces();
        }

        /**
         * Adds the provided project area to the registry.
         */
        public void AddProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor) {
            // Shares lockInstance with GetStreamData, so an area cannot be added twice by racing
            // callers.
            lock (lockInstance) {
                string providerKey = GetStreamDataProviderKey(projectArea);
                // A duplicate add is ignored. The existing StreamData, built with the first
                // caller's monitor, is kept.
                if (!streamDataByProjectArea.ContainsKey(providerKey)) {
                    StreamData streamData = new StreamData(projectArea, monitor);
                    streamDataByProjectArea.Add(providerKey, streamData);
                }
            }
        }

        /**
         * Removes the provided project area from the registry.
         */
        public void RemoveProjectArea(ProjectAreaWorkingCopy projectArea) {
            lock (lockInstance) {
                string providerKey = GetStreamDataProviderKey(projectArea);
                // Removing an area that is not registered does nothing.
                if (streamDataByProjectArea.ContainsKey(providerKey)) {
                    streamDataByProjectArea.Remove(providerKey);
                }
            }
        }

        /**
         * Gets the Stream Data Provider for the provided stream. If a Stream Data Provider 
         * does not exist, create it.
         */
        private StreamData GetStreamData(StreamWorkingCopy streamWorkingCopy) {
            ProjectAreaWorkingCopy projectArea = streamWorkingCopy.ParentProjectArea;
            return GetStreamData(projectArea);
        }

        /**
         * Gets the Stream Data Provider for the provided project area. If a Stream Data Provider 
         * does not exist, create it.
         */
        private StreamData GetStreamData(ProjectAreaWorkingCopy projectArea) {

            // GetStreamData calls AddProjectArea while already holding lockInstance. This works
            // because C# monitors are re-entrant for the owning thread.
            lock (lockInstance) {
                // find the StreamData Provider in the registry
                String providerKey = GetStreamDataProviderKey(projectArea);
                if (streamDataByProjectArea.ContainsKey(providerKey)) {
                    StreamData streamData = streamDataByProjectArea[providerKey];
                    return streamData;
                } else {
                    // Create a StreamData Provider if it does not exist.
                    AddProjectArea(projectArea, null);
                    // After AddProjectArea the key is present, so the lookup succeeds. The throw
                    // below is reached only if the add did not register the key.
                    if (streamDataByProjectArea.ContainsKey(providerKey)) {
                        StreamData streamData = streamDataByProjectArea[providerKey];
                        return streamData;
                    }
                }
            }

            // We should never get here
            throw new TeamRepositoryException(
                    string.Format(FilesystemClientResources.MISSING_PROJECTAREA_IN_WORKSPACE_REGISTRY,
                    projectArea.DTO.Name));
        }

        /// <summary>
        /// The key joins two values with no separator. The same item id on two servers gives two
        /// distinct keys because the URIs differ.
        /// </summary>
        private string GetStreamDataProviderKey(ProjectAreaWorkingCopy projectArea) {
            return (projectArea.Parent.ConnectionInfo.RepositoryURI) + (projectArea.DTO.ItemId);
        }

        /**
         * Gets the components for the provided Stream. 
         * This will fetch the components if not cached.
         */
        public List<ComponentWorkingCopy> GetComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor) {

            StreamData streamData = GetStreamData(stream);
            List<ComponentWorkingCopy> components = streamData.GetComponentList(stream, monitor);
            // Sorts the list returned by StreamData in place by component name, using
            // culture-sensitive string comparison.
            components.Sort(delegate(ComponentWorkingCopy p1, ComponentWorkingCopy p2) { return p1.Name.CompareTo(p2.Name); });
            return components;
        }

        /**
         * refresh the streams in the provided projectArea.
         * 
         * @param projectArea
         * @param monitor
         * @return streams in the project area.
         */
        public List<StreamWorkingCopy> RefreshStreams(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor) {
            StreamData streamData = GetStreamData(projectArea);
            return streamData.RefreshStreams(monitor);
        }

        /*
         * the newly created stream can reuse the component list from the stream it was created from
         * in case it stays flow to (so no synchronisation is required)
         */
        public void AddNewStream(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream, List<ComponentWorkingCopy> components) {
            StreamData streamData = GetStreamData(projectArea);
            streamData.AddNewStream(stream, components);
        }

        /**
         * Gets a stream working copy within the provided project area.
         */
        public StreamWorkingCopy GetStreamInProjectArea(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream) {
            StreamData streamData = GetStreamData(projectArea);
            StreamWorkingCopy streamInProjectArea = streamData.GetStreamWorkingCopy(stream.DTO.ItemId);
            return streamInProjectArea;
        }

        /**
         * Gets a stream working copy within the provided project area.
         */
        public StreamWorkingCopy GetStreamInProjectArea(ProjectAreaWorkingCopy projectArea, String streamId) {
            StreamData streamData = GetStreamData(projectArea);
            StreamWorkingCopy streamInProjectArea = streamData.GetStreamWorkingCopy(streamId);
            return streamInProjectArea;
        }


        /**
         * Gets the cached streams from the provided project area, filtering by flow state and the user's 
         * membership group.
         */
        public List<StreamWorkingCopy> GetStreamsInProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor) {
            StreamData streamData = GetStreamData(projectArea);
            List<StreamWorkingCopy> streams = streamData.GetStreamList(monitor);
            // Sorts in place by stream name. Callers that hold the same list object will see the
            // new order.
            streams.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return streams;
        }

        /**
         * Gets the cached streams from the provided project area without refreshing the cache, filtering by flow state and the user's 
         * membership group.
         */
        public List<StreamWorkingCopy> GetCachedStreamsInProjectArea(ProjectAreaWorkingCopy projectArea) {
            StreamData streamData = GetStreamData(projectArea);
            List<StreamWorkingCopy> streams = streamData.GetCachedStreamList();
            streams.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return streams;
        }

        /**
         * Gets all of the cached streams in open project areas, filtering by flow state and the user's 
         * membership group.
         */
        public List<StreamWorkingCopy> GetAllStreams() {
            // Only project areas reported as connected are visited. Areas missing from the
            // registry are created on the way through GetStreamData.
            List<ProjectAreaWorkingCopy> projectAreas = ProcessFactory.GetProcessClient().GetConnectedProjectAreas();
            List<StreamWorkingCopy> allStreams = new List<StreamWorkingCopy>();
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas) {
                //fetch filtered streams from provider
                StreamData streamData = GetStreamData(projectArea);
                // A null monitor is passed, so no progress is reported while streams are gathered
                // across areas.
                allStreams.AddRange(streamData.GetStreamList(null));
            }
            // The merged list is sorted once by name across all project areas, so streams from
            // different areas interleave.
            allStreams.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return allStreams;
        }

        /**
         * Gets all of the cached streams in open project areas without refreshing the cache, filtering by flow state and the user's 
         * membership group.
         */
        public List<StreamWorkingCopy> GetCachedStreams() {
            List<ProjectAreaWorkingCopy> projectAreas = ProcessFactory.GetProcessClient().GetConnectedProjectAreas();
            List<StreamWorkingCopy> allStreams = new List<StreamWorkingCopy>();
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas) {
                //fetch filtered streams from provider
                StreamData streamData = GetStreamData(projectArea);
                // Reads only the cached list for each area and triggers no fetch.
                allStreams.AddRange(streamData.GetCachedStreamList());
            }
            allStreams.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return allStreams;
        }

        /**
         * Gets all of the cached streams in the provided repo without refreshing the cache, filtering by flow state and the user's 
         * membership group.
         */
        public List<StreamWorkingCopy> GetCachedStreamsInRepository(ITeamRepository repository) {
            // Limited to project areas connected on the given repository.
            List<ProjectAreaWorkingCopy> projectAreas = ProcessFactory.GetProcessClient().GetConnectedProjectAreas(repository);
            List<StreamWorkingCopy> allStreams = new List<StreamWorkingCopy>();
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas) {
                //fetch filtered streams from provider
                StreamData streamData = GetStreamData(projectArea);
                allStreams.AddRange(streamData.GetCachedStreamList());
            }
            allStreams.Sort(delegate(StreamWorkingCopy p1, StreamWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return allStreams;
        }

        /**
         * Refreshes the components for the provided stream. This will
         * fetch the underlying data even if components are cached.
         * 
         * @param stream
         * @param monitor
         */
        public void RefreshComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor) {
            StreamData streamData = GetStreamData(stream);
            streamData.RefreshComponentsForStream(stream, monitor);
        }

        /**
         * Refreshes the provided stream. This will fetch the 
         * underlying data.
         * 
         * @param stream
         * @param monitor
         * @returns stream working copy
         */
        public StreamWorkingCopy RefreshSteam(ProjectAreaWorkingCopy projectArea, String streamId, IProgressMonitor monitor) {
            StreamData streamData = GetStreamData(projectArea);
            // The project area is passed along again, so the stream is resolved inside that area's
            // StreamData.
            return streamData.RefreshStream(projectArea, streamId, monitor);
        }

        /**
         * Updates the provided stream in the stream map.
         */
        public void UpdateStream(StreamWorkingCopy stream) {
            StreamData streamData = GetStreamData(stream);
            streamData.UpdateStream(stream);
        }

        /**
         * Removes the provided stream from the stream map.
         */
        public void RemoveStream(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream) {
            StreamData streamData = GetStreamData(projectArea);
            streamData.RemoveStream(stream);
        }

        /**
         * Sets the hierarchical list of components for the provided stream.
         */
        public void SetAllComponentsForStream(StreamWorkingCopy stream, List<IHierarchicalComponentWorkingCopy> hComponents) {
            StreamData streamData = GetStreamData(stream);
            streamData.SetAllComponentsForStream(stream, hComponents);
        }

        /**
         * Updates the provided components in all streams in the provided project area.
         */
        public void UpdateComponentsInAllStreams(ProjectAreaWorkingCopy projectArea, List<ComponentWorkingCopy> components) {
            StreamData streamData = GetStreamData(projectArea);
            streamData.UpdateComponentsInAllStreams(components);
        }

        /**
         * Gets all components in the folder for the project area.
         */
        public List<ComponentWorkingCopy> GetComponentsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor) {
            StreamData streamData = GetStreamData(projectArea);
            return streamData.GetComponentsForFolder(monitor);
        }

        /**
         * Removes the provided components from the Components in project area folder.
         */
        public void RemoveComponentsForProjectArea(ProjectAreaWorkingCopy projectArea, List<ComponentWorkingCopy> comps) {
            StreamData streamData = GetStreamData(projectArea);
            streamData.RemoveComponentsFromFolder(comps);
        }

        /**
         * Adds the provided components to the Components in project area folder.
         */
        public void AddComponentsForProjectArea(ProjectAreaWorkingCopy projectArea, List<ComponentWorkingCopy> comps) {
            StreamData streamData = GetStreamData(projectArea);
            streamData.AddComponentsToFolder(comps);
        }

        /**
         * Refreshes all components in the Components in project area folder.
         * 
         * Note that any components cached in streams will not be updated.  To refresh 
         * the list of components in streams, call 'RefreshHierarchyForStream'
         * 
         */
        public List<ComponentWorkingCopy> RefreshComponentsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor) {
            StreamData streamData = GetStreamData(projectArea);
            // The true argument forces a fetch even when the folder's components are cached.
            return streamData.GetComponentsForFolder(true, monitor);
        }

        /**
         * Updates the provided components in the project area folder.
         * 
         * Note that any components cached in streams will not be updated.  To update 
         * the list of components in streams, call 'RefreshHierarchyForStream'
         */
        public void UpdateComponentInProjectArea(ProjectAreaWorkingCopy projectArea, ComponentWorkingCopy componentWorkingCopy) {
            StreamData streamData = GetStreamData(projectArea);
            streamData.UpdateComponentInFolder(componentWorkingCopy);
        }

        /**
         * Refreshes the hierarchy for the provided stream.  This will fetch the underlying data.
         * 
         * Note that any components cached in the project area folder will not be updated.  To
         * update the list of components in the project area folder, call 'RefreshComponentsForProjectArea'
         */
        public void RefreshComponentHierarchyForStream(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream, IProgressMonitor monitor) {

            // The returned hierarchy is discarded. The call is made only for its refresh side
            // effect on the cache.
            GetComponentHierarchyForStream(projectArea, stream, true, monitor);
        }


        /**
         * Gets the component hierarchy for the provided stream.  <br />
         * 
         * If refresh is true the component hierarchy will be fetched.  <br />
         * 
         * If refresh is false this will return the cached component list.
         * 
         * Note that any components cached in the project area folder will not be updated.  To
         * update the list of components in the project area folder, call 'RefreshComponentsForProjectArea'
         */
        public List<IHierarchicalComponentWorkingCopy> GetComponentHierarchyForStream(ProjectAreaWorkingCopy projectArea, StreamWorkingCopy stream, bool refresh, IProgressMonitor monitor) {

            StreamData streamData = GetStreamData(projectArea);
            return streamData.GetHierarchicalComponentList(stream, refresh, monitor);
        }

        /**
         * Initializes the workspace registry.
         * 
         * @param monitor
         */
        public void InitializeWorkspaces(IProgressMonitor monitor) {
            // Shares lockInstance with the stream map, so MyWorkspacesData is created at most
            // once.
            lock (lockInstance) {
                // Only the first caller's monitor is used. Later calls, including those passing
                // null, do nothing.
                if (myworkspaceData == null) {
                    myworkspaceData = new MyWorkspacesData(monitor);
                }
            }
        }

        /**
         * Gets the workspaces that are owned by the current contributor.
         * 
         * @param repository
         * @param monitor
         * @return workspaces that are owned by the current contributor
         * @throws TeamRepositoryException
         */
        public List<WorkspaceWorkingCopy> GetCurrentContributorRepositoryWorkspaces(ITeamRepository repository, IProgressMonitor monitor) {
            return GetCurrentContributorRepositoryWorkspaces(repository, false, monitor);
        }

        /**
         * Gets the workspaces that are owned by the current contributor.  If RefreshFlag is true,
         * the workspaces will be fetched from the repository, merged with the cached list.  Otherwise, the
         * cached list will be returned.
         * 
         * @param repository
         * @param refreshFlag
         * @param monitor
         * @return workspaces that are owned by the current contributor
         * @throws TeamRepositoryException
         */
        public List<WorkspaceWorkingCopy> GetCurrentContributorRepositoryWorkspaces(ITeamRepository repository, bool refreshFlag, IProgressMonitor monitor) {
            // Ensures myworkspaceData exists before either branch reads it.
            InitializeWorkspaces(monitor);

            List<WorkspaceWorkingCopy> workspaces = new List<WorkspaceWorkingCopy>();
            if (refreshFlag) {
                // The refresh path takes lockData inside FetchWorkspacesForRepository, so no lock
                // is taken here.
                workspaces = FetchWorkspacesForRepository(repository, false, monitor);
            } else {
                lock (lockData) {
                    workspaces = myworkspaceData.GetWorkspacesForRepository(repository, monitor);
                }
            }

            // Keeps only workspaces whose parent equals the given repository under
            // RepositoryComparer. The unfiltered list is never returned.
            List<WorkspaceWorkingCopy> result = new List<WorkspaceWorkingCopy>();
            foreach (WorkspaceWorkingCopy workspace in workspaces) {
                if (new RepositoryComparer().Equals(workspace.Parent, repository)) {
                    result.Add(workspace);
                }
            }
            // Sorting a new list leaves the order of the cached list untouched.
            result.Sort(delegate(WorkspaceWorkingCopy p1, WorkspaceWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return result;
        }

        /// <summary>
        /// Unlike most members this does not initialize the workspace data. Before initialization
        /// it returns an empty list.
        /// </summary>
        public List<WorkspaceWorkingCopy> GetCachedWorkspacesForCurrentContributor(ITeamRepository repository) {

            List<WorkspaceWorkingCopy> workspaces = new List<WorkspaceWorkingCopy>();
            // The null check runs under lockData. The read of myworkspaceData and its use happen
            // together under that lock.
            lock (lockData) {
                if (myworkspaceData != null) {
                    workspaces = myworkspaceData.GetWorkspaceList();
                }
            }

            List<WorkspaceWorkingCopy> result = new List<WorkspaceWorkingCopy>();
            foreach (WorkspaceWorkingCopy workspace in workspaces) {
                if (new RepositoryComparer().Equals(workspace.Parent, repository)) {
                    result.Add(workspace);
                }
            }
            result.Sort(delegate(WorkspaceWorkingCopy p1, WorkspaceWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return result;
        }

        /// <summary>
        /// Returns an empty list when workspace data has not been initialized yet. Nothing is
        /// fetched.
        /// </summary>
        public List<WorkspaceWorkingCopy> GetCachedWorkspacesForCurrentContributor() {

            List<WorkspaceWorkingCopy> workspaces = new List<WorkspaceWorkingCopy>();
            lock (lockData) {
                if (myworkspaceData != null) {
                    workspaces = myworkspaceData.GetWorkspaceList();
                }
            }

            // Sorts the list from GetWorkspaceList in place, outside lockData.
            workspaces.Sort(delegate(WorkspaceWorkingCopy p1, WorkspaceWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });
            return workspaces;
        }

        /**
         *  Gets the Components for the provided workspace.
         * 
         * @param workspaceWorkingCopy
         * @param monitor
         * @return Components for the provided workspace.
         */
        public List<ComponentWorkingCopy> GetComponentsForWorkspace(WorkspaceWorkingCopy workspaceWorkingCopy, IProgressMonitor monitor) {
            // Passes a null monitor, so if this call creates the workspace data no progress is
            // reported.
            InitializeWorkspaces(null);

            List<ComponentWorkingCopy> results;
            lock (lockData) {
                // The sort is done inside lockData, so other registry calls cannot touch this list
                // during sorting.
                results = myworkspaceData.GetComponentList(workspaceWorkingCopy, monitor);
                results.Sort(delegate(ComponentWorkingCopy p1, ComponentWorkingCopy p2) { return p1.Name.CompareTo(p2.Name); });
                return results;
            }
        }

        /**
         *  Gets the Components for the provided workspace, optionally refreshing the
         *  underlying structure.
         * 
         * @param workspaceWorkingCopy
         * @param refresh
         * @param monitor
         * @return Components for the provided workspace.
         */
        public List<ComponentWorkingCopy> GetComponentsForWorkspace(WorkspaceWorkingCopy workspaceWorkingCopy, bool refresh, IProgressMonitor monitor) {
            InitializeWorkspaces(null);

            lock (lockData) {
                List<ComponentWorkingCopy> results = myworkspaceData.GetComponentList(workspaceWorkingCopy, refresh, monitor);
                results.Sort(delegate(ComponentWorkingCopy p1, ComponentWorkingCopy p2) { return p1.Name.CompareTo(p2.Name); });
                return results;
            }
        }

        /**
         *  Gets the Components for the provided workspace but does not refresh the list. returns null if no components are
         * cached.
         */
        public List<ComponentWorkingCopy> GetComponentsForWorkspaceFromCache(WorkspaceWorkingCopy workspaceWorkingCopy) {
            // Returns null, not an empty list, when no components are cached for the workspace.
            InitializeWorkspaces(null);
            lock (lockData) {
                return myworkspaceData.GetComponentListFromCache(workspaceWorkingCopy);
            }
        }

        /**
         *  Gets the Components for the provided workspace but does not refresh the list. returns null if no components are
         * cached.
         */
        public List<IHierarchicalComponentWorkingCopy> GetHierarchicalComponentsForWorkspaceFromCache(WorkspaceWorkingCopy workspaceWorkingCopy) {
            InitializeWorkspaces(null);
            lock (lockData) {
                return myworkspaceData.GetComponentHierarchyFromCache(workspaceWorkingCopy);
            }
        }


        /**
         * Fetches the workspaces for the provided repository.
         */
        public List<WorkspaceWorkingCopy> FetchWorkspacesForRepository(ITeamRepository repository, bool fetchChildren, IProgressMonitor monitor) {
            InitializeWorkspaces(null);

            lock (lockData) {
                return myworkspaceData.FetchWorkspacesForRepository(repository, fetchChildren, monitor);
            }
        }

        /**
         * Removes the given workspaces from their parent repository
         * 
         * @param repository
         */
        public List<WorkspaceWorkingCopy> RemoveWorkspacesForRepository(ITeamRepository repository) {
            InitializeWorkspaces(null);
            lock (lockData) {
                return myworkspaceData.RemoveWorkspacesForRepository(repository);
            }
        }

        /**
         * Removes the given workspace
         * 
         * @param workspace
         */
        public void RemoveWorkspace(WorkspaceWorkingCopy workspaceWorkingCopy) {
            InitializeWorkspaces(null);
            lock (lockData) {
                myworkspaceData.RemoveWorkspace(workspaceWorkingCopy);
            }
        }

        /**
         * Updates the provided workspace.
         */
        public void UpdateWorkspace(WorkspaceWorkingCopy workspace) {
            // Before the workspace data is initialized nothing is cached, so there is nothing to
            // update.
            lock (lockData) {
                if (myworkspaceData != null) {
                    myworkspaceData.UpdateWorkspace(workspace);
                }
            }
        }

        /**
         * Adds the new workspace to the existing map.  <br />
         * Note that any existing workspace of the same key (UUID) will be overwritten.
         * 
         * @param workspaceWorkingCopy
         */
        public void AddNewWorkspace(WorkspaceWorkingCopy workspaceWorkingCopy) {
            // Any existing workspace with the same UUID key is overwritten.
            InitializeWorkspaces(null);
            lock (lockData) {
                myworkspaceData.AddNewWorkspace(workspaceWorkingCopy);
            }
        }


        /**
         * Gets the workspace
         * 
         * @param repository
         * @param workspace
         * @return WorkspaceWorkingCopy
         */
        public WorkspaceWorkingCopy GetWorkspace(ITeamRepository repository, Workspace workspace) {

            InitializeWorkspaces(null);
            lock (lockData) {
                return myworkspaceData.GetWorkspaceWorkingCopy(repository, workspace);
            }
        }

        public WorkspaceWorkingCopy GetWorkspace(string repositoryURI, string workspaceId) {
            InitializeWorkspaces(null);
            lock (lockData) {
                return myworkspaceData.GetWorkspaceWorkingCopy(repositoryURI, workspaceId);
            }
        }

        public WorkspaceWorkingCopy GetWorkspace(WorkspaceWorkingCopy workspace) {
            InitializeWorkspaces(null);
            lock (lockData) {
                // Looks up the cached copy by the parent repository and DTO of the given
                // workspace. The result may be a different object from the argument.
                return myworkspaceData.GetWorkspaceWorkingCopy(workspace.Parent, workspace.DTO);
            }
        }

        /**
         * Refreshes Components in the provided workspace This will fetch the
         * underlying data.
         * 
         * @param workspace
         * @param monitor
         */
        public void RefreshComponentsForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor) {

            InitializeWorkspaces(null);
            lock (lockData) {
                myworkspaceData.RefreshComponentsForWorkspace(workspace, monitor);
            }
        }

        /**
         * Refreshes the provided workspace This will fetch the underlying data.
         */
        public WorkspaceWorkingCopy RefreshWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor) {
            InitializeWorkspaces(null);
            lock (lockData) {
                // Refreshes by item id within the workspace's parent repository.
                return myworkspaceData.RefreshWorkspace(workspace.Parent, workspace.DTO.ItemId, monitor);
            }
        }

        /**
         * Refreshes all of the cached workspaces.
         */
        public List<WorkspaceWorkingCopy> RefreshWorkspaces(IProgressMonitor monitor) {
            InitializeWorkspaces(null);
            lock (lockData) {
                return myworkspaceData.RefreshWorkspaces(monitor);
            }
        }

        /**
         * Refreshes all cached workspaces for repo.
         */
        public List<WorkspaceWorkingCopy> RefreshWorkspacesForRepository(ITeamRepository repository, IProgressMonitor monitor) {
            InitializeWorkspaces(null);
            lock (lockData) {
                return myworkspaceData.RefreshWorkspacesForRepository(repository, monitor);
            }
        }

        /**
         * Sets the hierarchical list of components for the provided workspace.
         */
        public void SetAllComponentsForWorkspace(WorkspaceWorkingCopy workspace, List<IHierarchicalComponentWorkingCopy> hComponents) {
            InitializeWorkspaces(null);
            lock (lockData) {
                myworkspaceData.SetAllComponentsForWorkspace(workspace, hComponents);
            }
        }

        /**
         * Updates the provided components in all cached workspaces.
         */
        public void UpdateComponentsInAllWorkspaces(List<ComponentWorkingCopy> components) {
            InitializeWorkspaces(null);
            lock (lockData) {
                myworkspaceData.UpdateComponentsInAllWorkspaces(components);
            }
        }

        /**
         * Refreshes the hierarchy for the provided workspace.  This will fetch the underlying data.
         * 
         * Note that any components cached in the project area folder will not be updated.  To
         * update the list of components in the project area folder, call 'RefreshComponentsForProjectArea'
         */
        public void RefreshComponentHierarchyForWorkspace(WorkspaceWorkingCopy workspace, IProgressMonitor monitor) {

            // The returned hierarchy is discarded. The call is made only to refresh the cache.
            GetComponentHierarchyForWorkspace(workspace, true, monitor);
        }


        /**
         * Gets the Component Hierarchy for the provided workspace
         * 
         * @param workspace
         * @param refresh
         * @param monitor
         * @return Component Hierarchy for the provided workspace
         */
        public List<IHierarchicalComponentWorkingCopy> GetComponentHierarchyForWorkspace(WorkspaceWorkingCopy workspace, bool refresh, IProgressMonitor monitor) {

            InitializeWorkspaces(null);
            lock (lockData) {
                return myworkspaceData.GetHierarchicalComponentList(workspace, refresh, monitor);
            }
        }

        /**
         * Gets the currently loaded workspaces.
         * 
         * @return list of workspaces
         */
        public List<WorkspaceWorkingCopy> GetWorkspaces() {
            InitializeWorkspaces(null);
            lock (lockData) {
                // Returns the list from GetWorkspaceList directly, without sorting or filtering by
                // repository.
                return myworkspaceData.GetWorkspaceList();
            }
        }

        /**
         * Synchronizes the component hierarchy of the workspaces in the provided sync view.
         */
        public void SyncronizeComponentHierarchyInWorkspace(SyncViewDTO syncViewDto, IProgressMonitor monitor) {
            InitializeWorkspaces(null);
        }

        /**
         * Gets the components in the contributor's folder for the provided repository, optionally
         * refreshing them.
         */
        public List<ComponentWorkingCopy> GetComponentsForContributor(ITeamRepository repository, bool refreshFlag, IProgressMonitor monitor) {
            InitializeWorkspaces(null);
            lock (lockData) {
                // Reads the contributor's component folder for the repository. The flag selects
                // cached or fetched data.
                return myworkspaceData.GetComponentsForFolder(repository, refreshFlag, monitor);
            }
        }

        /**
         * Removes the provided components from the contributor's folder.
         */
        public void RemoveComponentsForContributor(ITeamRepository repository, List<ComponentWorkingCopy> comps) {
            InitializeWorkspaces(null);
            lock (lockData) {
                myworkspaceData.RemoveComponentsFromFolder(repository, comps);
            }
        }

        /**
         * Adds the provided components to the contributor's folder.
         */
        public void AddComponentsForContributor(ITeamRepository repository, List<ComponentWorkingCopy> comps) {
            InitializeWorkspaces(null);
            lock (lockData) {
                myworkspaceData.AddComponentsToFolder(repository, comps);
            }
        }

        /**
         * Updates the provided component in the contributor's folder.
         */
        public void UpdateComponentForContributor(ITeamRepository repository, ComponentWorkingCopy componentWorkingCopy) {
            InitializeWorkspaces(null);
            lock (lockData) {
                myworkspaceData.UpdateComponentInFolder(repository, componentWorkingCopy);
            }
        }

        /**
         * Gets the components in the contributor's folder for the provided repository.
         */
        public List<ComponentWorkingCopy> GetComponentsForContributor(ITeamRepository repository, IProgressMonitor monitor) {
            InitializeWorkspaces(null);
            lock (lockData) {
                return myworkspaceData.GetComponentsForFolder(repository, monitor);
            }
        }

        /**
         * Refreshes the components in the contributor's folder for the provided repository.
         */
        public List<ComponentWorkingCopy> RefreshComponentsForRepository(ITeamRepository repository, IProgressMonitor monitor) {
            InitializeWorkspaces(null);
            lock (lockData) {
                // The true argument forces the folder to be fetched again, even when it is cached.
                return myworkspaceData.GetComponentsForFolder(repository, true, monitor);
            }
        }

        /**
         * Removes the component folder data of the provided repository.
         */
        public void RemoveComponentFolderRepository(ITeamRepository repository) {
            InitializeWorkspaces(null);
            lock (lockData) {
                // Drops only the component folder data for the repository. Cached workspaces are
                // left in place.
                myworkspaceData.RemoveFolderDataForRepository(repository);
            }
        }
    }
}
