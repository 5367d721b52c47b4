/*
 * Caches one project area's streams and, for each stream ID, the tree of that stream's components,
 * fetching from the server through FilesystemClient.DefaultInstance only when data is missing or a
 * refresh is asked for. GetStreamList loads the stream list once, and GetComponentList and
 * GetHierarchicalComponentList fill componentsByStream through RefreshComponentsCacheForStream.
 * Updates are merged into the working copies already cached, so objects holding those references
 * see new data. Adds, removals and component-cache writes take instanceLock; lookups, the read
 * checks in the component getters and the stream-list refresh do not. Folder components are
 * delegated to a separate ComponentFolderData built in the constructor.
 */
using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.Resources;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.scm;
using
    com.ibm.team.scm.common
        ;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client.registry
{

    /// <summary>
    /// Lazy loading pattern is used in the registry. This class contains the data cache and clients should use it to interact with the cache.
    /// e.g. getStreamList(monitor) will fetch from server if the data is not cached. 
    ///
    /// </summary>

    internal class StreamData
    {

        /// <summary>
        /// Gives the State checked before every server fetch, and its Parent is passed both to the
        /// folder data and to the component query.
        /// </summary>
        private ProjectAreaWorkingCopy projectArea;
        private ComponentFolderData folderData;
        /// <summary>
        /// Set true only after FetchStreamsForProjectArea returns without throwing, so
        /// GetStreamList fetches at most once unless RefreshStreams is called; nothing shown sets
        /// it back to false.
        /// </summary>
        private bool fetchedStreams = false;
        /// <summary>
        /// FetchStreamsForProjectArea clears this list and then replaces the field with a new list,
        /// so a caller that kept the old list from GetStreamList or GetCachedStreamList sees it
        /// emptied, not refilled.
        /// </summary>
        private List<StreamWorkingCopy> streamList = new List<StreamWorkingCopy
                                                                  >();

        /// <summary>
        /// Keyed by the stream DTO's ItemId and holding the top level of the component tree; a
        /// present key, even with an empty list, counts as cached, and only a missing key makes the
        /// getters fetch.
        /// </summary>
        private
            Dictionary<String, List<IHierarchicalComponentWorkingCopy>> componentsByStream =
                new
                    Dictionary
                        <String, List<IHierarchicalComponentWorkingCopy>
                             >();

        private object instanceLock = new object(
            );

        /// <summary>
        /// No server work happens here; streams and components load on first request.
        /// </summary>
        internal StreamData(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            this.projectArea = projectArea;
            this.folderData = new ComponentFolderData(projectArea.Parent, projectArea);
        }


        public void AddNewStream(StreamWorkingCopy stream, List<ComponentWorkingCopy> components)
        {
            // Appends without checking ItemId, so adding the same stream twice gives two entries
            // and GetStreamWorkingCopy then returns the first one.
            lock (instanceLock)
            {
                streamList.Add(stream);
            }

        }


        public StreamWorkingCopy GetStreamWorkingCopy(Workspace stream)
        {
            // Looks up by ItemId, so a Workspace from elsewhere maps to this registry's own
            // instance.
            return GetStreamWorkingCopy(stream.ItemId);
        }

        public StreamWorkingCopy GetStreamWorkingCopy(String streamId)
        {
            // we can't return a reference to the stream passed in because it does not belong 
            // to this registry and it's data may still be unavailable.
            foreach (StreamWorkingCopy wk in streamList)
            {
                // A linear scan over the cached list that returns the first ItemId match; it
                // returns null when the stream is not cached, including before any fetch, or when
                // streamId is null, since Equals(null) is false.
                if (wk.DTO.ItemId.Equals(streamId))
                {
                    return wk;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the local cache of streams for the entire project area.
        /// </summary>
        /// <param name="monitor">The progress monitor to use.</param>
        /// <returns>The refeshed list of streams for the entire project area.</returns>
        public List<StreamWorkingCopy> RefreshStreams(IProgressMonitor monitor)
        {
            // Progress budget is 10 before, 80 for the fetch and 10 in finally, adding up to 100.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_refreshing_streams, 100);

            try
            {
                monitor.Worked(10);

                // For any state other than ACTIVE the caches and fetchedStreams are left untouched
                // and a new empty list is returned.
                if (projectArea.State == ProjectAreaState.ACTIVE)
                {
                    streamList.Clear();
                    // Dropping every component tree means the next component request for any
                    // stream goes back to the server.
                    componentsByStream.Clear();
                    return FetchStreamsForProjectArea(new SubProgressMonitor(monitor, 80), false);
                }
                else
                {
                    return new List<StreamWorkingCopy>();
                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Rebuilds the local cache of components (all levels in the stream's tree) for a given stream.
        /// </summary>
        /// <param name="stream">The stream needing updated components.</param>
        /// <param name="monitor">The progress monitor to use.</param>
        public void RefreshComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_refreshing_stream, 100);

            try
            {
                monitor.Worked(10);

                if (projectArea.State == ProjectAreaState.ACTIVE)
                {
                    // Removing first clears the old list, so callers holding it from
                    // GetHierarchicalComponentList see it empty, and the refresh below then
                    // creates a new list under a new key entry.
                    RemoveAllComponentsFromStream(stream);
                    RefreshComponentsCacheForStream(stream, new SubProgressMonitor(monitor, 80));
                }
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Returns the refreshed stream with updated dto.
        /// </summary>
        public StreamWorkingCopy RefreshStream(ProjectAreaWorkingCopy projectArea, String workspaceId,
            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);

            monitor.Worked(10);
            try
            {
                // The sub-monitor gets 95 ticks on top of the 10 already worked.
                StreamWorkingCopy stream = FilesystemClient.DefaultInstance.GetStream(projectArea, workspaceId, true, new SubProgressMonitor(monitor, 95));

                // The server copy is merged into the cached instance, and that cached instance is
                // returned. A stream whose owner was not found comes back null.
                return stream == null ? null : UpdateStream(stream);
            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Fetches the streams of the project area from the server and caches them.
        /// </summary>
        public List<StreamWorkingCopy> FetchStreamsForProjectArea(IProgressMonitor monitor, bool fetchChildren)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_streams, 100);

            try
            {
                monitor.Worked(5);

                streamList.Clear();
                streamList = FilesystemClient.DefaultInstance.GetStreamsForProjectArea(projectArea, new SubProgressMonitor(monitor, 90));

                fetchedStreams = true;

                return streamList;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());

                throw;

            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        public void RemoveStream(StreamWorkingCopy stream)
        {
            // just remove one
            List<StreamWorkingCopy> l = new List<StreamWorkingCopy>();
            l.Add(stream);
            this.RemoveStreams(l);
        }


        /// <summary>
        /// Called when one stream that we have already is refreshed. Returns the reference
        /// to the stream we already have because this is what other objects will have references to.
        /// </summary>
        public StreamWorkingCopy UpdateStream(StreamWorkingCopy stream)
        {
            // The stream must already be in streamList; otherwise swc is null and the next line
            // throws NullReferenceException.
            StreamWorkingCopy swc = GetStreamWorkingCopy(stream.DTO.ItemId);
            // Fields are copied into the cached instance instead of replacing it, because other
            // objects hold references to that instance.
            swc.DTO = stream.DTO;
            swc.StreamVisibility = stream.StreamVisibility;
            swc.ParentProjectArea = stream.ParentProjectArea;
            swc.ParentTeamArea = stream.ParentTeamArea;
            // Called after the DTO and parent areas are assigned so the name is recomputed from
            // the new values.
            swc.UpdateDisplayName();

            return swc;
        }

        /// <summary>
        /// The lock is taken once per stream, not around the loop; if a TeamRepositoryException is
        /// thrown, it is traced and the remaining streams are left in the cache.
        /// </summary>
        public void RemoveStreams(List<StreamWorkingCopy> streams)
        {
            try
            {
                foreach (StreamWorkingCopy stream in streams)
                {
                    lock (instanceLock)
                    {
                        RemoveAllComponentsFromStream(stream);
                        RemoveStream(streamList, stream);
                    }
                }
            }
            catch (TeamRepositoryException te)
            {
                RTCTrace.Msg(TraceLevel.Warning, te.ToString());

                return;
            }
        }

        /// <summary>
        /// The parameter has the same name as the field and hides it; callers pass the field.
        /// </summary>
        private void RemoveStream(List<StreamWorkingCopy
                                      > streamList, StreamWorkingCopy stream)
        {
            StreamWorkingCopy remove = null;

            foreach (StreamWorkingCopy swc in streamList)
            {
                // Matching is by ItemId, not reference, so a separate instance of the same stream
                // removes the cached one; only the first match is removed.
                if (swc.DTO.ItemId.Equals(stream.DTO.ItemId))
                {
                    remove = swc;
                    break;
                }
            }

            if (remove != null)
            {
                streamList.Remove(remove);
            }

        }


        /// <summary>
        /// Get a list of streams
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public List<StreamWorkingCopy> GetStreamList(IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_streams, 100);

            try
            {
                monitor.Worked(10);

                // When the project area is not ACTIVE, the current list, possibly empty, is
                // returned and fetchedStreams stays false, so a later call after activation still
                // fetches; a fetch that throws also leaves it false.
                if (!fetchedStreams && projectArea.State == ProjectAreaState.ACTIVE)
                {
                    FetchStreamsForProjectArea(new SubProgressMonitor(monitor, 80), false);
                }

                return streamList;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Get a list of streams
        /// </summary>
        internal List<StreamWorkingCopy> GetCachedStreamList()
        {
            // Never fetches; before the first fetch this is the initial empty list.
            return streamList;
        }

        private void RefreshComponentsCacheForStream(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);

            try
            {
                monitor.Worked(5);

                // Note: this synchronized the list of components after it is retrieved from the 
                // server. Since the monitor is beneath this, we're locking a looong time.

                lock (instanceLock)
                {
                    String streamID = stream.DTO.ItemId;
                    // Ensures the key exists so the TryGetValue below always finds it; an existing
                    // list is reused rather than replaced.
                    if (!componentsByStream.ContainsKey(streamID))
                    {
                        componentsByStream.Add(streamID, new List<IHierarchicalComponentWorkingCopy>());
                    }

                    List<IHierarchicalComponentWorkingCopy> hcomponents;
                    bool isStreamInCache = componentsByStream.TryGetValue(streamID, out hcomponents);

                    if (isStreamInCache && hcomponents != null)
                    {
                        // convert DTOs -> WorkingCopies
                        hcomponents.Clear();
                        List<com.ibm.team.filesystem.rest.client.core.WorkspaceComponentDTO> workspaceComponentDTOs;
                        List<com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO> componentHierarchyDTOs;
                        // The server returns the flat component DTOs plus the hierarchy DTOs
                        // through the out parameter, and the call runs while instanceLock is held.
                        workspaceComponentDTOs = FilesystemClient.DefaultInstance.GetComponentsWithHierarchyForWorkspace(projectArea.Parent, stream.DTO.ItemId, out componentHierarchyDTOs, new SubProgressMonitor(monitor, 85));

                        // Builds the nested tree from the two DTO lists; only its top-level nodes
                        // go into the cached list.
                        hcomponents.AddRange(SubcomponentsUtil.CreateComponentHierarchy(stream.Repository, stream.DTO, workspaceComponentDTOs, componentHierarchyDTOs));
                    }
                }
            }
            catch (Exception ex)
            {
                // should not be here
                RTCTrace.Msg(TraceLevel.Warning, ex);
                // The exception is traced and then rethrown, so the caller still sees the
                // failure; the stream's entry is removed so the next request fetches again.
                RemoveAllComponentsFromStream(stream);
                throw;
            }
            finally
            {
                // Adds up with the 5 before and the 85 for the fetch to 100.
                monitor.Worked(10);
                monitor.Done();
            }


        }

        /// <summary>
        /// Removes all components (regardless of hierarchy depth) assocuated with a given stream.
        /// </summary>
        /// <param name="stream">A stream whose components we want to remove.</param>
        public void RemoveAllComponentsFromStream(StreamWorkingCopy stream)
        {
            // Does nothing when the stream has no cached entry.
            String streamID = stream.DTO.ItemId;

            lock (instanceLock)
            {
                if (componentsByStream.ContainsKey(streamID))
                {
                    List<IHierarchicalComponentWorkingCopy> hcomponents = componentsByStream[streamID];
                    // The list is cleared before its key is removed so that any caller still
                    // holding it sees it empty.
                    hcomponents.Clear();
                    componentsByStream.Remove(streamID);
                }
            }
        }

        public List<ComponentWorkingCopy> GetComponentList(StreamWorkingCopy stream,
            IProgressMonitor monitor)
        {
            return GetComponentList(stream, false, monitor);
        }

        public List<ComponentWorkingCopy> GetComponentList(StreamWorkingCopy stream,
            bool refresh,
            IProgressMonitor monitor)
        {

            // Checked without the lock; the monitor goes straight to
            // RefreshComponentsCacheForStream, which begins and finishes it, and the else branch
            // finishes it without work.
            bool refreshCache =
                (refresh || !componentsByStream.ContainsKey(stream.DTO.ItemId));

            if (refreshCache)
            {
                RefreshComponentsCacheForStream(stream, monitor);
            }
            else
            {
                monitor.Done();
            }

            // If the refresh threw, the exception has already propagated and this line is not
            // reached.
            if (componentsByStream.ContainsKey(stream.DTO.ItemId))
            {
                // Flattens all levels of the cached tree into one list of components.
                return SubcomponentsUtil.ConvertComponentTreeToFlatList(componentsByStream[stream.DTO.ItemId]);
            }

            return null;

        }

        public List<IHierarchicalComponentWorkingCopy> GetHierarchicalComponentList(StreamWorkingCopy stream,
           bool refreshFlag,
            IProgressMonitor monitor)
        {
            // Same refresh rule as GetComponentList, but the tree is returned instead of a flat
            // list.
            bool refreshCache = (refreshFlag || !componentsByStream.ContainsKey(stream.DTO.ItemId));

            if (refreshCache)
            {
                RefreshComponentsCacheForStream(stream, monitor);
            }
            else
            {
                monitor.Done();
            }

            if (componentsByStream.ContainsKey(stream.DTO.ItemId))
            {
                // This is the cached list itself, not a copy, so later refreshes and
                // SetAllComponentsForStream zenvonor under the caller.
                return componentsByStream[stream.DTO.ItemId];
            }

            // Reached only when the stream's entry is missing at this point.
            return null;

        }

        /// <summary>
        /// Only fills an existing cache entry; for a stream that has no entry the call does nothing
        /// and hComponents is dropped.
        /// </summary>
        public void SetAllComponentsForStream(StreamWorkingCopy stream, List<IHierarchicalComponentWorkingCopy> hComponents)
        {
            lock (instanceLock)
            {
                String streamID = stream.DTO.ItemId;

                List<IHierarchicalComponentWorkingCopy> existing;
                bool isStreamInCache = componentsByStream.TryGetValue(streamID, out existing);

                if (isStreamInCache && existing != null)
                {
                    // Replaces contents in place so references handed out earlier see the new
                    // components.
                    existing.Clear();
                    existing.AddRange(hComponents);
                }
            }
        }

        /// <summary>
        /// Walks only streams in streamList that already have a cached tree; uncached streams are
        /// skipped, since they get current data when first fetched.
        /// </summary>
        public void UpdateComponentsInAllStreams(List<ComponentWorkingCopy> compList)
        {

            lock (instanceLock)
            {
                foreach (StreamWorkingCopy stream in streamList)
                {
                    if (componentsByStream.ContainsKey(stream.DTO.ItemId))
                    {
                        List<IHierarchicalComponentWorkingCopy> tree = componentsByStream[stream.DTO.ItemId];

                        foreach (ComponentWorkingCopy comp in compList)
                        {
                            // Each component in compList is applied to every matching node in the
                            // tree, at any depth.
                            SubcomponentsUtil.UpdateAllAffectedNodesInTree(tree, comp);
                        }
                    }
                }
            }
        }

        internal List<ComponentWorkingCopy> GetComponentsForFolder(bool refreshFlag, IProgressMonitor monitor)
        {
            // The 10 worked plus the 80 given to the folder fetch add up to 90; Done closes the
            // monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);

            monitor.Worked(10);
            try
            {
                // The refresh flag is passed straight through, so caching of folder components is
                // handled by ComponentFolderData.
                return this.folderData.GetComponents(refreshFlag, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        internal List<ComponentWorkingCopy> GetComponentsForFolder(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);

            monitor.Worked(10);
            try
            {
                // This overload leaves the refresh decision to ComponentFolderData.
                return this.folderData.GetComponents(new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        public void RemoveComponentsFromFolder(List<ComponentWorkingCopy> comps)
        {
            if (this.folderData != null)
            {
                foreach (ComponentWorkingCopy comp in comps)
                {
                    // Each component is passed on one at a time; what happens to components not in
                    // the folder is decided by ComponentFolderData.
                    folderData.RemoveComponent(comp);
                }
            }
        }

        public void AddComponentsToFolder(List<ComponentWorkingCopy> comps)
        {
            if (this.folderData != null)
            {
                foreach (ComponentWorkingCopy comp in comps)
                {
                    // The Contains check keeps a component already in the folder from being added
                    // a second time.
                    if (!folderData.Contains(comp))
                    {
                        folderData.AddComponent(comp);
                    }
                }
            }
        }

        public void UpdateComponentInFolder(ComponentWorkingCopy comp)
        {
            if (this.folderData != null)
            {
                // RemoveComponent followed by AddComponent puts the passed instance in place of
                // whatever entry RemoveComponent matches.
                this.folderData.RemoveComponent(comp);
                this.folderData.AddComponent(comp);
            }
        }
    }
}
