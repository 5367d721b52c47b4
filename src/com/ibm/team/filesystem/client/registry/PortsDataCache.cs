/*
 * Keeps a process-wide cache of merge-port data for each component, identified by repository URL,
 * workspace id and component id. Sandbox connect and sync-view events pass sync views to
 * UpdatePortsInfo. It fetches each affected component's accept queue through UpdatePorts and
 * FetchPortDetails, builds a current-port wrapper and pending-port wrappers, and stores them
 * through AddPortInfoToCache. ForceRefeshAllCache and RefreshCacheInBackground do the same work on
 * a background runner. The fetched AcceptQueueDTO links the three dictionaries, and a
 * cache-updated event goes out through PortsCacheEventsMediator after changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.service.rest;

namespace com.ibm.team.filesystem.client.registry
{
    /// <summary>
    /// Singleton whose only instance is built by the static field initializer; its constructor
    /// subscribes to the mediators' events when the type is initialized.
    /// </summary>
    public class PortsDataCache
    {
        private static PortsDataCache instance = new PortsDataCache();

        /// <summary>
        /// Maps each component identity to its last fetched accept-queue DTO. ComponentInfo does
        /// not override Equals or GetHashCode, so keys compare by reference and every lookup goes
        /// through GetKey's scan rather than a new ComponentInfo.
        /// </summary>
        private Dictionary<ComponentInfo, AcceptQueueDTO> portsDtoCache;
        /// <summary>
        /// Keyed by the DTO stored in portsDtoCache. An entry exists only when that DTO had a
        /// current patch, and it is removed whenever the component's DTO is replaced or dropped.
        /// </summary>
        private Dictionary<AcceptQueueDTO, CurrentPortWrapper> currentPortsCache;
        /// <summary>
        /// Pending ports per DTO, in accept-queue order; present only when the DTO's AcceptQueue
        /// was non-null.
        /// </summary>
        private Dictionary<AcceptQueueDTO, PortWrapper[]> pendingPortsCache;

        private List<ComponentInfo> Keys;
        /// <summary>
        /// Last key GetKey matched; checked before the linear scan and reset to null wherever its
        /// entry can disappear.
        /// </summary>
        private ComponentInfo mruKey;

        /// <summary>
        /// This lock is applied when we read and write values in port info cache
        /// </summary>
        private readonly object lockinstance = new object();
        /// <summary>
        /// Serializes UpdatePorts so one fetch-and-store finishes before another begins. It is
        /// always taken before lockinstance and never inside it, so the two locks are never
        /// acquired in opposite orders.
        /// </summary>
        private readonly object updatePortLock = new object();

        public static PortsDataCache Instance
        {
            get { return instance; }
        }

        private PortsDataCache()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize the cache. Subscribe to sandbox and sync view events in this method.
        /// </summary>
        private void Initialize()
        {
            portsDtoCache = new Dictionary<ComponentInfo, AcceptQueueDTO>();
            currentPortsCache = new Dictionary<AcceptQueueDTO, CurrentPortWrapper>();
            pendingPortsCache = new Dictionary<AcceptQueueDTO, PortWrapper[]>();
            Keys = new List<ComponentInfo>();
            // Connect and reconnect share one handler, which forces a full reload; the sync-view
            // handler only fills in components that are missing.
            FilesystemEventMediator.DefaultInstance.SandboxConnected += new EventHandler<SandboxEventArgs>(OnSandboxConnect);
            FilesystemEventMediator.DefaultInstance.SandboxReconnected += new EventHandler<SandboxEventArgs>(OnSandboxConnect);
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += new EventHandler<SandboxEventArgs>(OnSandboxDisconnect);
            SyncEventsMediator.DefaultInstance.SyncViewEvent += new SyncEventsMediator.SyncViewHandler(OnSyncViewEvent);
        }

        /// <summary>
        /// Invoked when Sandbox is connected or reconnected.
        /// </summary>
        /// <param name="sender">null</param>
        /// <param name="e">has the workspace that is connected or reconnected.</param>
        private void OnSandboxConnect(object sender, SandboxEventArgs e)
        {
            IProgressMonitor monitor = new NullProgressMonitor();
            SandboxWorkingCopy ws = e.sandbox;
            if (ws == null)
                return;
            string sandboxPath = ws.DisplayName;
            // Sandboxes whose display name equals NO_CFA are skipped. For the others, the sync
            // view is fetched from that sandbox's REST client and applied with forceReplace true,
            // so every component with a patch or queued items is fetched again even if already
            // cached.
            if (!FileSystemConstants.NO_CFA.Equals(sandboxPath)){
                IFilesystemRestClient fsRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandboxPath, monitor);
                SyncViewDTO syncViewDTO = fsRestClient.getSyncView(monitor);
                if (syncViewDTO != null && syncViewDTO.Workspaces != null){
                    UpdatePortsInfo(syncViewDTO, true, monitor);
                }
            }
        }

        /// <summary>
        /// Invoked when Sandbox is disconnected.
        /// </summary>
        /// <param name="sender">null</param>
        /// <param name="e">Has the workspace that is disconnected.</param>
        private void OnSandboxDisconnect(object sender, SandboxEventArgs e)
        {
            // Any disconnect drops the data for every sandbox, not just the one in the event. This
            // runs under lockinstance.
            lock (lockinstance)
            {
                ClearAllPortsData();
            }
        }

        /// <summary>
        /// Invoked when the sync view changes.
        /// Updates the port info of the components that are missing from the cache.
        /// </summary>
        /// <param name="o">object</param>
        private void OnSyncViewEvent(object o, SyncEventsMediator.SyncViewEventArgs e)
        {
            // Passes forceReplace false, so only components for which HasPorts returns false are
            // fetched. That includes a component cached with a DTO but no wrappers.
            if (e.SyncViewDTO != null && e.SyncViewDTO.Workspaces != null)
            {
                UpdatePortsInfo(e.SyncViewDTO, false, new NullProgressMonitor());
            }
        }

        /// <summary>
        /// Updates port ports information into cache by making a call to server.
        /// Calls the necessary update event, once the information is available in cache.
        /// </summary>
        /// <param name="syncViewDTO">SyncViewDTO</param>
        /// <param name="forceReplace">Forecefully replace information in cache. No checks will be done for existing information.</param>
        private void UpdatePortsInfo(SyncViewDTO syncViewDTO, bool forceReplace, IProgressMonitor monitor)
        {            
            // Budget of 100 units, with 5 handed to each fetched component; for example, 4 fetched
            // components use 20 units and Done accounts for the rest.
            monitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_FetchingMergeGapInfo, 100);
            try
            {
                bool isPortCacheUpdated = false;
                if (syncViewDTO != null && syncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO workspace in syncViewDTO.Workspaces)
                    {
                        if (workspace.Components != null)
                        {
                            foreach (ComponentSyncDTO component in workspace.Components)
                            {
                                // Components with neither a current patch nor queued items are not
                                // fetched here, and any cache entry they already have is left
                                // untouched.
                                if (component.CurrentPatch != null || component.AcceptQueueSize > 0)
                                {
                                    if (forceReplace || !HasPorts(workspace.RepositoryUrl, workspace.WorkspaceItemId, component.ComponentItemId))
                                    {
                                        // Set before the fetch, so the event is raised even when
                                        // UpdatePorts traced and swallowed an exception for this
                                        // component.
                                        isPortCacheUpdated = true;
                                        UpdatePorts(workspace.RepositoryUrl, workspace.WorkspaceItemId, workspace.WorkspaceName, 
                                            component.ComponentItemId, component.ComponentName, new SubProgressMonitor(monitor, 5));
                                    }
                                    
                                }
                            }
                        }
                    }
                }

                if (isPortCacheUpdated)
                {
                    RaiseCacheUpdatedEventDelegate d = new RaiseCacheUpdatedEventDelegate(RaisePortCacheUpdatedEvent);
                    // BeginInvoke queues the event on the WPF application dispatcher at Send
                    // priority and returns without waiting. Subscribers therefore run on the UI
                    // thread, whatever thread raised the sandbox or sync-view event.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(d, System.Windows.Threading.DispatcherPriority.Send, null);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Raises the cache-updated event with a null sender. The sandbox and sync-view path
        /// reaches it through the dispatcher; the background runners call it directly from their
        /// completion handlers.
        /// </summary>
        private void RaisePortCacheUpdatedEvent()
        {
            PortsCacheEventsMediator.DefaultInstance.InvokePortDataCacheUpdatedEvent(null, new EventArgs());
        }

        /// <summary>
        /// Signature used to hand RaisePortCacheUpdatedEvent to Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void RaiseCacheUpdatedEventDelegate();

        /// <summary>
        /// Called only from RefreshCacheInBackground's completion handler, with this cache as
        /// sender.
        /// </summary>
        private void RaiseGapStatusChangedEvent()
        {
            EventArgs e = new EventArgs();
            PortsCacheEventsMediator.DefaultInstance.InvokeGapStatusChangedEvent(this, e);
        }

        /// <summary>
        /// Bulk update the cache with the incoming parameter.
        /// This forces the new information into the cache. Does not check it for existing information.
        /// Does not handle any synchronization i.e., even if multiple operation try to call this method, it will run the operation for each call.
        /// </summary>
        /// <param name="syncViewDto">SyncViewDTO</param>
        public void ForceRefeshAllCache(SyncViewDTO syncViewDto)
        {
            // Collects one ComponentInfo per component that has a current patch or queued items.
            // The names are carried along because the background worker gets only this list and
            // needs them to build wrappers.
            List<ComponentInfo> components = new List<ComponentInfo>();
            if (syncViewDto != null && syncViewDto.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspace in syncViewDto.Workspaces)
                {
                    if (workspace.Components != null && workspace.Components.Length > 0)
                    {
                        foreach (ComponentSyncDTO component in workspace.Components)
                        {
                            if (component.CurrentPatch != null || component.AcceptQueueSize > 0)
                                components.Add(new ComponentInfo(workspace.RepositoryUrl, 
                                    workspace.WorkspaceItemId, component.ComponentItemId)
                                    { WorkspaceName = workspace.WorkspaceName, ComponentName = component.ComponentName });
                        }
                    }

                }
            }

            // With nothing to fetch, the else branch empties the cache under the lock and raises
            // the event synchronously.
            if (components.Count > 0)
            {
                // The worker fills these local dictionaries, and they are copied into the real
                // cache only in the completion handler, so the live cache is untouched while
                // fetching runs.
                Dictionary<ComponentInfo, AcceptQueueDTO> portInfoDictionary = new Dictionary<ComponentInfo, AcceptQueueDTO>(components.Count);
                Dictionary<AcceptQueueDTO, CurrentPortWrapper> currentPortInfoDictionary = new Dictionary<AcceptQueueDTO, CurrentPortWrapper>(components.Count);
                Dictionary<AcceptQueueDTO, PortWrapper[]> pendingPortInfoDictionary = new Dictionary<AcceptQueueDTO, PortWrapper[]>(components.Count);

                OperationRunner<List<ComponentInfo>, Dictionary<ComponentInfo, AcceptQueueDTO>> runner 
                    = new OperationRunner<List<ComponentInfo>, Dictionary<ComponentInfo, AcceptQueueDTO>>(new HiddenProgressViewer());

                // Update whole cache in a background thread and update the cache once operation is completed.
                runner.Run(
                    delegate(List<ComponentInfo> componentsList, IProgressMonitor monitor)
                    {
                        // Twenty units for the whole run; each component hands out up to 3 of
                        // them, one each for the fetch, the current wrapper and the pending
                        // wrappers.
                        monitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_FetchingMergeGapInfo, 20);

                        foreach (ComponentInfo componentInfo in componentsList)
                        {
                            // A failure for one component is traced at Info level and the loop
                            // continues with the remaining components.
                            try
                            {
                                AcceptQueueDTO portsDto
                                    = FetchPortDetails(componentInfo.RepositoryUrl, componentInfo.WorkspaceId,
                                        componentInfo.ComponentId, new SubProgressMonitor(monitor, 1));

                                // A null DTO means the server returned no port data; such a
                                // component is left out and disappears when the completion handler
                                // clears the cache.
                                if (portsDto != null)
                                {
                                    CurrentPortWrapper currentPortWrapper
                                        = CreateCurrentPortWrapper(componentInfo.RepositoryUrl, componentInfo.WorkspaceId,
                                            componentInfo.WorkspaceName, componentInfo.ComponentId, componentInfo.ComponentName,
                                            portsDto, new SubProgressMonitor(monitor, 1));

                                    PortWrapper[] pendingPortWrappers
                                            = CreatePendingPortWrappers(componentInfo.RepositoryUrl, componentInfo.WorkspaceId,
                                                componentInfo.WorkspaceName, componentInfo.ComponentId, componentInfo.ComponentName,
                                                portsDto, new SubProgressMonitor(monitor, 1));

                                    // The wrapper dictionaries are keyed by this same DTO
                                    // instance, so the completion handler can find them from
                                    // result[key].
                                    portInfoDictionary.Add(componentInfo, portsDto);
                                    currentPortInfoDictionary.Add(portsDto, currentPortWrapper);
                                    pendingPortInfoDictionary.Add(portsDto, pendingPortWrappers);
                                }
                            }
                            catch (Exception e)
                            {
                                RTCTrace.Msg(TraceLevel.Info, "Error updating port cache: " + e);
                            }
                        }
                        return portInfoDictionary;
                    },
                    components,
                    // Completion handler
                    delegate(List<ComponentInfo> componentsList, Dictionary<ComponentInfo, AcceptQueueDTO> result, bool isCancelled, Exception error)
                    {
                        // Clearing and refilling under one lock keeps anything that takes
                        // lockinstance from seeing the cache empty between the two steps.
                        // Components absent from result end up dropped.
                        lock (lockinstance)
                        {
                            ClearAllPortsData();
                            foreach (ComponentInfo key in result.Keys)
                            {
                                AcceptQueueDTO portsDto = result[key];
                                if (portsDto != null)
                                {
                                    // The ContainsKey guards turn a missing wrapper into null,
                                    // which AddPortInfoToCache then skips storing.
                                    CurrentPortWrapper currentPortWrapper = currentPortInfoDictionary.ContainsKey(portsDto) ? currentPortInfoDictionary[portsDto] : null;
                                    PortWrapper[] pendingPortWrappers = pendingPortInfoDictionary.ContainsKey(portsDto) ? pendingPortInfoDictionary[portsDto] : null;
                                    AddPortInfoToCache(key.RepositoryUrl, key.WorkspaceId, key.ComponentId, portsDto, currentPortWrapper, pendingPortWrappers);
                                }
                            }
                        }
                        // Raised after the lock is released, directly from the completion handler.
                        RaisePortCacheUpdatedEvent();
                    }
                    );

            }
            else
            {
                lock (lockinstance)
                {
                    ClearAllPortsData();
                }
                RaisePortCacheUpdatedEvent();
            }
        }

        /// <summary>
        /// Fetches and stores the listed components one after another on a background runner, then
        /// raises the gap-status and cache-updated events. componentNames is read at the same index
        /// as componentIds, so it needs at least as many entries.
        /// </summary>
        public void RefreshCacheInBackground(string repositoryUrl, string workspaceId, string workspaceName, List<string> componentIds,
          List<string> componentNames, SyncCache_Common syncCache)
        {
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
            // Update whole cache in a background thread and update the cache once operation is completed.
            runner.Run(
                delegate(object input, IProgressMonitor monitor)
                {
                    for (int i = 0; i < componentIds.Count; i++)
                    {
                        // UpdatePorts traces its own exceptions, so one failing component does not
                        // stop the loop. Each call takes updatePortLock, so other updates can
                        // interleave with this run only between components.
                        UpdatePorts(repositoryUrl, workspaceId, workspaceName, componentIds[i], componentNames[i], new SubProgressMonitor(monitor, 1));
                    }
                    return null;
                },
                null,
                delegate(object input, object result, bool isCancelled, Exception error)
                {
                    RaiseGapStatusChangedEvent();
                    RaisePortCacheUpdatedEvent();
                }
            );
        }

        /// <summary>
        /// Add port information into PortDataCache for the specified component.
        /// </summary>
        /// <param name="repositoryUrl">Repository URL</param>
        /// <param name="workspaceId">Workspace Item Id</param>
        /// <param name="componentId">Component Item Id</param>
        /// <param name="portsDto">Ports Information in Server object format</param>
        /// <param name="monitor">IProgressMonitor</param>
        public void AddPortInfoToCache(string repositoryUrl, string workspaceId, string workspaceName, string componentId, string componentName, AcceptQueueDTO portsDto, IProgressMonitor monitor)
        {
            // A null DTO returns before any progress work, leaving an existing entry for the
            // component unchanged.
            if (portsDto == null)
            {
                return;
            }

            monitor.BeginWork(FilesystemClientResources.CreatingPorts, 100);
            try
            {
                // Both wrappers are built before the lock is taken, because building them calls
                // GetChangeSetDTOs. Only the store through the six-argument overload runs under
                // lockinstance, and each builder gets half of the 100 units.
                CurrentPortWrapper currentPortWrapper = CreateCurrentPortWrapper(repositoryUrl, workspaceId, workspaceName, componentId, componentName, portsDto, new SubProgressMonitor(monitor, 50));

                PortWrapper[] pendingPortWrappers = CreatePendingPortWrappers(repositoryUrl, workspaceId, workspaceName, componentId, componentName, portsDto, new SubProgressMonitor(monitor, 50));

                // Lock the cache while updating. The lock is inside the try - finally to ensure flushing of all memory objects
                lock (lockinstance)
                {
                    AddPortInfoToCache(repositoryUrl, workspaceId, componentId, portsDto,
                        currentPortWrapper, pendingPortWrappers);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Update the port info into the cache.
        /// The cached value will be overwritten with the incoming value
        /// </summary>
        /// <param name="repositoryUrl">Repository URL</param>
        /// <param name="workspaceId">Workspace Item Id</param>
        /// <param name="componentId">Component Item Id</param>
        /// <param name="portsDto">PortsDTO from REST client</param>
        /// <param name="currentPortWrapper">Current Port</param>
        /// <param name="pendingPortWrappers">Pending Ports</param>
        public void AddPortInfoToCache(string repositoryUrl, string workspaceId, string componentId, AcceptQueueDTO portsDto,
            CurrentPortWrapper currentPortWrapper, PortWrapper[] pendingPortWrappers)
        {
            // Takes no lock itself; both callers in this class hold lockinstance around it. It
            // either replaces the DTO of a known component, dropping the wrappers stored under the
            // old DTO, or adds a new key for an unknown one. Each non-null wrapper is then stored
            // under the new DTO.
            ComponentInfo key = GetKey(repositoryUrl, workspaceId, componentId);
            if (key != null)
            {
                // The key comes from portsDtoCache's own keys, so the indexer cannot miss. The old
                // DTO is read before it is overwritten because its wrappers are keyed by it.
                AcceptQueueDTO existingPortsDto = portsDtoCache[key];
                portsDtoCache[key] = portsDto;
                if (existingPortsDto != null)
                {
                    // Remove existing current port and pending ports wrapper
                    currentPortsCache.Remove(existingPortsDto);
                    pendingPortsCache.Remove(existingPortsDto);
                }
            }
            else
            {
                // New keys are created without names; WorkspaceName and ComponentName stay unset
                // on cached keys.
                key = new ComponentInfo(repositoryUrl, workspaceId, componentId);
                portsDtoCache.Add(key, portsDto);
            }

            // Inserting/Updating Ports wrapper with latest port information
            if (currentPortWrapper != null)
            {
                // Dictionary.Add throws if this DTO is already a key; when a component stores its
                // own DTO again, the removal above has already cleared it.
                currentPortsCache.Add(portsDto, currentPortWrapper);
            }

            if (pendingPortWrappers != null)
            {
                pendingPortsCache.Add(portsDto, pendingPortWrappers);
            }
        }

        /// <summary>
        /// Drops a component's DTO and both of its wrappers; unknown components are ignored. mruKey
        /// is cleared because it may point at the removed key.
        /// </summary>
        public void RemovePortInfoFromCache(string repositoryUrl, string workspaceId, string componentId)
        {
            // Lock the cache while updating.
            lock (lockinstance)
            {
                ComponentInfo key = GetKey(repositoryUrl, workspaceId, componentId);
                if (key != null)
                {
                    AcceptQueueDTO portsDto = portsDtoCache[key];
                    portsDtoCache.Remove(key);
                    currentPortsCache.Remove(portsDto);
                    pendingPortsCache.Remove(portsDto);
                    Keys.Remove(key);
                    mruKey = null;
                }
            }
        }

        /// <summary>
        /// True only when a current or pending wrapper is cached, so a component whose DTO produced
        /// neither counts as having no ports.
        /// </summary>
        public bool HasPorts(string repositoryUrl, string workspaceId, string componentId)
        {
            return HasCurrentPort(repositoryUrl, workspaceId, componentId) || HasPendingPorts(repositoryUrl, workspaceId, componentId);
        }

        /// <summary>
        /// Holds lockinstance only for the key lookup and hands the DTO out; callers query the
        /// wrapper dictionaries after the lock is released.
        /// </summary>
        private bool HasPorts(string repositoryUrl, string workspaceId, string componentId, out AcceptQueueDTO portDto)
        {
            lock (lockinstance)
            {
                portDto = null;
                ComponentInfo key = GetKey(repositoryUrl, workspaceId, componentId);
                if (key != null && portsDtoCache.ContainsKey(key))
                {
                    portDto = portsDtoCache[key];
                    return true;
                }
                return false;
            }
        }

        public bool HasCurrentPort(string repositoryUrl, string workspaceId, string componentId)
        {
            AcceptQueueDTO portDto;
            return HasPorts(repositoryUrl, workspaceId, componentId, out portDto) && portDto != null && currentPortsCache.ContainsKey(portDto);
        }

        public bool HasPendingPorts(string repositoryUrl, string workspaceId, string componentId)
        {
            AcceptQueueDTO portDto;
            return HasPorts(repositoryUrl, workspaceId, componentId, out portDto) && portDto != null && pendingPortsCache.ContainsKey(portDto);
        }

        /// <summary>
        /// Reads without taking lockinstance. Returns null when the component is unknown or its DTO
        /// had no current patch.
        /// </summary>
        public CurrentPortWrapper GetCurrentPort(string repositoryUrl, string workspaceId, string componentId)
        {
            ComponentInfo key = GetKey(repositoryUrl, workspaceId, componentId);
            if (key == null) return null;
            if (portsDtoCache.ContainsKey(key))
            {
                AcceptQueueDTO portsDto = portsDtoCache[key];
                if (currentPortsCache.ContainsKey(portsDto))
                {
                    return currentPortsCache[portsDto];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads without taking lockinstance. Returns the cached array itself, in accept-queue
        /// order, or null when the component is unknown or had no accept queue.
        /// </summary>
        public PortWrapper[] GetPendingPorts(string repositoryUrl, string workspaceId, string componentId)
        {
            ComponentInfo key = GetKey(repositoryUrl, workspaceId, componentId);
            if (key == null) return null;
            if (portsDtoCache.ContainsKey(key))
            {
                AcceptQueueDTO portsDto = portsDtoCache[key];
                if (pendingPortsCache.ContainsKey(portsDto))
                {
                    return pendingPortsCache[portsDto];
                }
            }
            return null;
        }

        /// <summary>
        /// Takes no lock; the callers in this class hold lockinstance. mruKey is reset so GetKey
        /// cannot return a key that has left the cache.
        /// </summary>
        public void ClearAllPortsData()
        {
            portsDtoCache.Clear();
            currentPortsCache.Clear();
            pendingPortsCache.Clear();
            Keys.Clear();
            mruKey = null;
        }


        /// <summary>
        /// Private Method
        /// </summary>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <returns></returns>
        private ComponentInfo GetKey(string repositoryUrl, string workspaceId, string componentId)
        {
            // check last hit first!
            if (mruKey != null && mruKey.Matches(repositoryUrl, workspaceId, componentId))
            {
                return mruKey;
            }
            // Linear scan with Matches, needed because the dictionary compares ComponentInfo keys
            // by reference. A hit becomes mruKey so repeated lookups of one component skip the
            // scan; no match returns null.
            foreach (ComponentInfo key in portsDtoCache.Keys)
            {
                if (key.Matches(repositoryUrl, workspaceId, componentId))
                {
                    mruKey = key;
                    return key;
                }
            }
            return null;
        }

        /// <summary>
        /// Private Method
        /// </summary>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="portsDto"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private CurrentPortWrapper CreateCurrentPortWrapper(string repositoryUrl, string workspaceId, string workspaceName, string componentId, string componentName, AcceptQueueDTO portsDto, IProgressMonitor monitor)
        {
            // No current patch means no wrapper, which keeps the component out of
            // currentPortsCache.
            CurrentPatchDTO currentPatch = portsDto.CurrentPatch;
            if (currentPatch == null) return null;

            // Create Component Wrapper
            ComponentWrapper componentWrapper = CreateComponentWrapper(repositoryUrl, workspaceId, workspaceName, componentId, componentName);

            // Create Change Set Wrapper
            ChangeSetSourceDTO baselineSource = currentPatch.Source;
            String incomingCSId = currentPatch.TargetChangeSetId;
            String baseLineChangeSetId = null;
            baseLineChangeSetId = baselineSource.SourceId;
            // Holds up to two ids, baseline then incoming, which are fetched in one request. Empty
            // ids are left out and their lookups below yield null; for example, an empty baseline
            // and incoming X request only X.
            List<string> changeSetIds = new List<string>(2);
            if (!String.IsNullOrEmpty(baseLineChangeSetId))
            {
                changeSetIds.Add(baseLineChangeSetId);
            }
            if (!String.IsNullOrEmpty(incomingCSId))
            {
                changeSetIds.Add(incomingCSId);
            }

            Dictionary<String, ChangeSetSyncDTO> changeSetWrappers = CreateChangeSetWrappers(repositoryUrl, changeSetIds, monitor);
            var baseLineChangeSetSync = LookupChangeSetWrapperInCache(changeSetWrappers, baseLineChangeSetId);
            var incomingChangeSetSync = LookupChangeSetWrapperInCache(changeSetWrappers, incomingCSId);

            PortChangeWrapper[] changeDetailWrappers = CreateChangeDetails(portsDto, componentWrapper);

            CurrentPortWrapper cpw = new CurrentPortWrapper(null, componentWrapper, baseLineChangeSetSync, incomingChangeSetSync, changeDetailWrappers);
            return cpw;
        }

        /// <summary>
        /// Builds one PortWrapper per accept-queue entry, in queue order, all sharing one component
        /// wrapper. Returns null when the DTO has no accept queue, and an empty array for an empty
        /// one.
        /// </summary>
        private PortWrapper[] CreatePendingPortWrappers(string repositoryUrl, string workspaceId, string workspaceName, string componentId, string componentName,
            AcceptQueueDTO portsDto, IProgressMonitor monitor)
        {
            ChangeSetSourceDTO[] acceptQueue = portsDto.AcceptQueue;
            if (acceptQueue == null) return null;
            // Create Component Wrapper
            ComponentWrapper componentWrapper = CreateComponentWrapper(repositoryUrl, workspaceId, workspaceName, componentId, componentName);

            // create a list of all source id's
            List<string> changeSetIds = new List<string>(portsDto.AcceptQueue.Length);
            foreach (ChangeSetSourceDTO csSource in portsDto.AcceptQueue)
            {
                // Only change-set entries have their ids requested, but every entry still gets a
                // wrapper below. For example, change sets A and B plus C of another source type
                // request A and B and yield three wrappers, the third looked up by C, which was
                // not requested.
                if (csSource.SourceType == FilesystemClient.CHANGE_SET_SOURCE_TYPE_CHANGE_SET)
                {
                    String csId = csSource.SourceId;
                    if (!String.IsNullOrEmpty(csId))
                    {
                        changeSetIds.Add(csId);
                    }
                }
            }
            Dictionary<String, ChangeSetSyncDTO> changeSetWrappers = CreateChangeSetWrappers(repositoryUrl, changeSetIds, monitor);

            PortWrapper[] pendingCSWrappers = new PortWrapper[acceptQueue.Length];
            {
                String changeSetId = null;
                int i = 0;
                foreach (ChangeSetSourceDTO csSource in acceptQueue)
                {
                    changeSetId = csSource.SourceId;
                    pendingCSWrappers[i++] = new PortWrapper(csSource.SourceId, componentWrapper, csSource.Description,
                        LookupChangeSetWrapperInCache(changeSetWrappers, changeSetId));
                }
                return pendingCSWrappers;
            }
        }

        /// <summary>
        /// Creates a workspace wrapper for a given workspace DTO
        /// </summary>
        /// <param name="repositoryUrl">Repository URL</param>
        /// <param name="workspaceId">Workspace Item Id</param>
        private static WorkspaceWrapper CreateWorkspaceWrapper(string repositoryUrl, string workspaceId, string workspaceName)
        {
            return new WorkspaceWrapper(repositoryUrl, workspaceId, workspaceName, null, null, false);
        }

        /// <summary>
        /// Creates a component wrapper for a given component DTO
        /// </summary>
        /// <param name="repositoryUrl">Repository URL</param>
        /// <param name="workspaceId">Workspace Item Id</param>
        /// <param name="componentId">Component Item Id</param>
        /// <returns></returns>
        private static ComponentWrapper CreateComponentWrapper(string repositoryUrl, string workspaceId, string workspaceName, string componentId, string componentName)
        {
            // A fresh workspace and component wrapper is built on every call, so the current port
            // and the pending ports of one component each get their own.
            WorkspaceWrapper workspaceWrapper = CreateWorkspaceWrapper(repositoryUrl, workspaceId, workspaceName);
            return new ComponentWrapper(workspaceWrapper, componentId, componentName, null);
        }

        /// <summary>
        /// Creates a versionable item wrapper (folder or a file) for the given id
        /// </summary>
        /// <param name="versionableItemId">Versionable item Item Id</param>
        /// <returns>FileItemWrapper</returns>
        private static FileItemWrapper CreateFileItemWrapper(String versionableItemId, string versionableName, ComponentWrapper componentWrapper)
        {
            return new FileItemWrapper(componentWrapper, versionableItemId, versionableName, null, null);
        }

        /// <summary>
        /// Create a array of change set wrappers for the given list of change set ids.
        /// </summary>
        /// <param name="repositoryUrl">Repository URL</param>
        /// <param name="changeSetIds">List of Change Set Ids</param>
        /// <returns>Dictionary containing Change Set ID and Change Set Wrapper as key value pairs</returns>
        private Dictionary<String, ChangeSetSyncDTO> CreateChangeSetWrappers(String repositoryUrl, List<String> changeSetIds, IProgressMonitor monitor)
        {
            // Ten units: 2 once the parameters are ready, 7 to the server call, and the rest
            // reported by Done. The request asks for change sets without their changes or folder
            // lists, and it is sent even when changeSetIds is empty.
            monitor.BeginWork(FilesystemClientResources.CreateChangeSetOperation_progress, 10);
            Dictionary<String, ChangeSetSyncDTO> changeSetWrappers = new Dictionary<string, ChangeSetSyncDTO>(changeSetIds.Count);
            try
            {
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = changeSetIds.ToArray();
                parms.repositoryUrl = repositoryUrl;
                parms.settings = new ParmsResolveChangeSet
                {
                    includeChanges = false,
                    includeFoldersInChangeLists = false
                };
                monitor.Worked(2);
                ChangeSetSyncDTO[] dtos = FilesystemClient.DefaultInstance.GetChangeSetDTOs(parms, new SubProgressMonitor(monitor, 7));

                foreach (ChangeSetSyncDTO dto in dtos)
                {
                    // Results are keyed by ChangeSetItemId, so callers look them up by id rather
                    // than by request order; ids the server did not return are simply absent.
                    changeSetWrappers.Add(dto.ChangeSetItemId, dto);
                }
                return changeSetWrappers;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns null when there is no current patch or it has no changes. Otherwise it builds
        /// one PortChangeWrapper per change in the same order, each with a file item wrapper made
        /// from the change's item id and name and tied to the current patch.
        /// </summary>
        private PortChangeWrapper[] CreateChangeDetails(AcceptQueueDTO portsDto, ComponentWrapper componentWrapper)
        {
            PortChangeWrapper[] changeDetailWrappers = null;
            if (portsDto.CurrentPatch != null)
            {
                VersionableChangeDTO[] changes = portsDto.CurrentPatch.Changes;
                if (changes != null)
                {
                    int i = 0;
                    changeDetailWrappers = new PortChangeWrapper[changes.Length];
                    foreach (VersionableChangeDTO change in changes)
                    {
                        FileItemWrapper item = CreateFileItemWrapper(change.VersionableItemId, change.Name, componentWrapper);
                        PortChangeWrapper cdw = new PortChangeWrapper(item, change,
                            portsDto.CurrentPatch);
                        changeDetailWrappers[i++] = cdw;
                    }
                }
            }
            return changeDetailWrappers;
        }

        /// <summary>
        /// Looks up change set wrapper in cache.
        /// </summary>
        /// <param name="changeSetWrappers"></param>
        /// <param name="lookupChangeSetId"></param>
        /// <returns></returns>
        private static ChangeSetSyncDTO LookupChangeSetWrapperInCache(Dictionary<String, ChangeSetSyncDTO> changeSetWrappers, String lookupChangeSetId)
        {
            // Null or empty ids, and ids the server did not return, give null rather than
            // throwing.
            if (!String.IsNullOrEmpty(lookupChangeSetId) && changeSetWrappers.ContainsKey(lookupChangeSetId))
            {
                return changeSetWrappers[lookupChangeSetId];
            }
            return null;
        }

        private AcceptQueueDTO FetchPortDetails(string repositoryUrl, string workspaceId, string componentId, IProgressMonitor monitor)
        {
            monitor.BeginWork(FilesystemClientResources.CreatingPorts, 100);
            try
            {
                ParmsWorkspace ws = new ParmsWorkspace() { repositoryUrl = repositoryUrl, workspaceItemId = workspaceId };
                // Asks for a single page from index 0, with page size and total size both 1024; no
                // further pages are requested here.
                ParmsIndexedPageDescriptor paging = new ParmsIndexedPageDescriptor() {
                    workspace = ws,
                    componentId = componentId,
                    pageSize = 1024,
                    startingIndex = 0,
                    totalSize = 1024,
                    syncTime = 0
                };
                ParmsGetAcceptQueue parms = new ParmsGetAcceptQueue() { componentItemId = componentId, acceptQueuePageDescriptor = paging, workspace = ws };
                // The GetPorts call gets 60 of the 100 units and Done reports the rest. The result
                // may be null, which every caller treats as no port data.
                return FilesystemClient.DefaultInstance.GetPorts(parms, new SubProgressMonitor(monitor, 60));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches one component and either stores the result or, when the server returns null and
        /// the component has cached ports, removes its entry.
        /// </summary>
        private void UpdatePorts(string repositoryUrl, string workspaceId, string workspaceName, string componentId, string componentName,
          IProgressMonitor monitor)
        {
            try
            {
                // updatePortLock is held across the server request and the store. lockinstance is
                // taken only inside AddPortInfoToCache and RemovePortInfoFromCache, so callers of
                // lockinstance wait only for the write.
                lock (updatePortLock)
                {
                    AcceptQueueDTO portsDto = FetchPortDetails(repositoryUrl, workspaceId, componentId, monitor);
                    if (portsDto != null)
                    {
                        Instance.AddPortInfoToCache(repositoryUrl, workspaceId, workspaceName, componentId, componentName, portsDto, new SubProgressMonitor(monitor, 40));
                    }
                    else if(HasPorts(repositoryUrl, workspaceId, componentId))
                    {
                        RemovePortInfoFromCache(repositoryUrl, workspaceId, componentId);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the fetch or the store are traced at Info level and not
                // rethrown, so callers that loop over components carry on.
                RTCTrace.Msg(TraceLevel.Info, "Exception occurred while updating port info in cache: " + e);
            }
        }

        /// <summary>
        /// Component identity: URL, workspace id and component id are fixed at construction and
        /// compared by Matches. The names are settable and only carry display names into
        /// ForceRefeshAllCache's worker. Equals and GetHashCode are not overridden, so a lookup
        /// with a new instance never finds an existing key.
        /// </summary>
        private class ComponentInfo
        {
            public string RepositoryUrl { get; private set; }
            public string WorkspaceId { get; private set; }
            public string ComponentId { get; private set; }
            public string WorkspaceName { get; set; }
            public string ComponentName { get; set; }

            public ComponentInfo(string repositoryUrl, string workspaceId, string componentId)
            {
                this.RepositoryUrl = repositoryUrl;
                this.WorkspaceId = workspaceId;
                this.ComponentId = componentId;
            }

            public bool Matches(string repositoryUrl, string workspaceId, string componentId)
            {
                // Ordinal, case-sensitive comparison of all three ids, starting with the component
                // id.
                return this.ComponentId.Equals(componentId) && this.WorkspaceId.Equals(workspaceId) && this.RepositoryUrl.Equals(repositoryUrl);
            }
        }
    }
}
