/*
 * Builds lock requests for files and sends them to the server in one
 * FilesystemClient.LockResources call. There are three entry paths: the instance Run works on file
 * or lock wrappers; one static Run pairs given resources with given streams; the path-based Run
 * fetches resource properties from the REST client and finds each file's flow target stream.
 * Finding a flow target takes two workspace-details calls: one on the source workspace to choose
 * the current or default outgoing flow entry, and one on that target to confirm it is a stream,
 * which throws FlowTargetIsNotStreamException if it is not. Every request carries a dilemma
 * handler that turns the two continue flags into the CONTINUE or CANCEL answer, and every method
 * ends its progress monitor in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Locks files in their flow target streams on the server
    /// </summary>
    public class LockResourcesOperation
        : com.ibm.team.foundation.core.operations.AbstractOperation
    {
        #region Private Attributes

        /// <summary>
        /// The answers placed in the dilemma handler's two fields; each flag picks one of these two
        /// strings.
        /// </summary>
        private const string CONTINUE = "continue";
        private const string CANCEL = "cancel";

        /// <summary>
        /// Only one of these two lists is set, depending on which constructor was used, and the
        /// other stays null; Run checks this one first.
        /// </summary>
        private readonly List<FileItemWrapper> fileItemWrappers;
        private readonly List<LockWrapper> lockWrappers;

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates an instance of Lock Resouces Operation for file wrappers
        /// </summary>
        /// <param name="fileItemWrappers">List of file ids to lock</param>
        public LockResourcesOperation(List<FileItemWrapper> fileItemWrappers)
        {
            this.fileItemWrappers = fileItemWrappers;
        }

        /// <summary>
        /// Creates an instance of Lock Resouces Operation for lock wrappers
        /// </summary>
        /// <param name="lockWrappers">List of locks to acquire</param>
        public LockResourcesOperation(List<LockWrapper> lockWrappers)
        {
            this.lockWrappers = lockWrappers;
        }

        #endregion

        #region Public Attributes

        /// <summary>
        /// Set by the instance Run from the server reply; it is not assigned when Run returns early
        /// because no lock requests were built, or when an exception is thrown before the server
        /// call.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO resultDTO;

        /// <summary>
        ///  Continue locking when an incoming change affects a file to lock
        /// </summary>
        public bool ContinueOnIncoming = false;

        /// <summary>
        ///  Continue locking when the current user doesn't own the lock
        /// </summary>
        public bool ContinueOnOtherUserLock = false;

        #endregion

        #region AbstractOperation API

        /// <summary>
        /// Returns false when no lock request could be built or when the server reports
        /// cancellation, and true otherwise. The 100 progress units split as 5 at the start, 50 for
        /// preparing requests, 40 for the server call and 5 in the finally block.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 100);
            monitor.Worked(5);

            try
            {
                com.ibm.team.foundation.core.operationrunner.SubProgressMonitor subMonitor;
                // Stays zero when both lists are null, which leaves an empty request array and
                // makes Run return false without calling the server.
                int resourceCount = 0;

                subMonitor = new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 50);

                // prepare the resource list
                if (fileItemWrappers != null)
                {
                    resourceCount = fileItemWrappers.Count;
                }
                else if (lockWrappers != null)
                {
                    resourceCount = lockWrappers.Count;
                }

                // Sized for the largest possible count, because file wrappers with no flow target
                // are skipped and leave unused null slots at the end.
                ParmsLock[] changes = new ParmsLock[resourceCount];
                int currentResource = 0;

                try
                {
                    // Each resource gets 10 units. A file wrapper uses 8 for the flow target
                    // lookup and 2 once its request is built; a lock wrapper uses all 10 at once.
                    subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10 * resourceCount);

                    if (fileItemWrappers != null)
                    {
                        // prepare params for locking a list of file item wrappers
                        foreach (FileItemWrapper wrapper in fileItemWrappers)
                        {
                            // Can throw FlowTargetIsNotStreamException when the flow target is a
                            // workspace rather than a stream; the exception leaves Run, but the
                            // finally blocks still end both monitors.
                            string flowTargetId = GetFlowTargetStreamId(wrapper, new SubProgressMonitor(subMonitor, 8));
                            if (!string.IsNullOrEmpty(flowTargetId))
                            {
                                ParmsLock lockParams = new ParmsLock();
                                lockParams.workspace = new ParmsWorkspace();
                                ComponentWrapper componentWrapper = wrapper.ComponentWrapper;
                                // With component sync data, the request uses the outgoing target
                                // repository, which is the same repository the flow target was
                                // found in; otherwise it falls back to the file's own repository
                                // URL.
                                if (componentWrapper != null && (componentWrapper.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO))
                                {
                                    com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentDTO = componentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
                                    lockParams.workspace.repositoryUrl = componentDTO.TargetOutgoingRepositoryUrl;
                                }
                                else
                                {
                                    lockParams.workspace.repositoryUrl = wrapper.RepositoryURL;
                                }
                                lockParams.workspace.workspaceItemId = flowTargetId;
                                lockParams.componentItemId = wrapper.ComponentId;
                                lockParams.versionable = new ParmsVersionable();
                                lockParams.versionable.itemId = wrapper.FileItemId;
                                lockParams.versionable.versionableItemType = "file";
                                // The source workspace is the workspace that owns the component,
                                // and it is sent only when that workspace is known.
                                WorkspaceWrapper workspaceWrapper = componentWrapper != null ? componentWrapper.WorkspaceWrapper : null;
                                if (workspaceWrapper != null)
                                {
                                    ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                                    parmsWorkspace.repositoryUrl = workspaceWrapper.RepositoryURL;
                                    parmsWorkspace.workspaceItemId = workspaceWrapper.ItemId;
                                    lockParams.sourceWorkspace = parmsWorkspace;
                                }
                                changes[currentResource++] = lockParams;

                                subMonitor.Worked(2);
                                // Cancellation is checked after each built request, so a cancel
                                // stops preparation before the server is contacted.
                                ProgressMonitorUtil.CheckCancel(subMonitor);
                            }
                        }
                    }
                    else if (lockWrappers != null)
                    {
                        // prepare params for locking a list of lock wrappers
                        foreach (LockWrapper wrapper in lockWrappers)
                        {
                            // Lock wrappers already name their stream, so no flow target lookup is
                            // made here; the sync cache supplies the loaded workspace for that
                            // stream and component as the source, when one exists.
                            ParmsLock lockParams = NewParmsLock(wrapper);
                            WorkspaceSyncDTO source = SyncCache.Instance.GetLoadedWorkspaceForStream(wrapper.StreamItemId, wrapper.ComponentItemId, false, true);
                            if (source != null)
                            {
                                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                                parmsWorkspace.repositoryUrl = source.RepositoryUrl;
                                parmsWorkspace.workspaceItemId = source.WorkspaceItemId;
                                lockParams.sourceWorkspace = parmsWorkspace;
                            }
                            // Unlike the file branch, every lock wrapper fills a slot, so no
                            // trimming is needed for this list.
                            changes[currentResource++] = lockParams;

                            subMonitor.Worked(10);
                        }
                    }
                }
                finally
                {
                    subMonitor.Done();
                }

                // drop the slots of files without a flow target
                if (currentResource < changes.Length)
                {
                    // Slots are filled in order, so unused ones are only at the end. For example,
                    // with 3 file wrappers where the second has no flow target, currentResource
                    // ends at 2, and the array of length 3 is resized to 2.
                    Array.Resize(ref changes, currentResource);
                }

                // check for changes
                if (changes.Length == 0)
                {
                    // With no requests, the server is never called and resultDTO keeps whatever
                    // value it had before.
                    return false;
                }


                ProgressMonitorUtil.CheckCancel(monitor);

                // set up params object for lock resources
                ParmsLockResources parms = new ParmsLockResources();
                parms.locks = changes;

                // create ParmsLockDilemmaHandler
                ParmsLockDilemmaHandler lockDilemmaHandler = new ParmsLockDilemmaHandler();
                // With the flag false, the server is told to cancel the lock when another user
                // holds it.
                lockDilemmaHandler.currentUserDoesntOwnLock = (ContinueOnOtherUserLock ? LockResourcesOperation.CONTINUE : LockResourcesOperation.CANCEL);                        
                lockDilemmaHandler.incomingChangeAffectsFileToLock = (ContinueOnIncoming ? LockResourcesOperation.CONTINUE : LockResourcesOperation.CANCEL);

                // build lockDilemmaHandler
                parms.lockDilemmaHandler = lockDilemmaHandler;

                // The server call takes the 40 units left after preparation.
                resultDTO = FilesystemClient.DefaultInstance.LockResources(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 40));

                // check for cancellation
                if (resultDTO.Cancelled)
                {
                    // Even when Run returns false here, resultDTO holds the cancelled reply for
                    // the caller to inspect.
                    return false;
                }
            }
            finally
            {
                // The last 5 units are reported on every exit path, including the early returns
                // and exceptions.
                monitor.Worked(5);
                monitor.Done();
            }

            return true;
        }

        /// <summary>
        /// Lock specified paths in the specified streams (UI-less API)
        /// </summary>
        public static com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO Run(ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams, bool continueOnOtherUserLock, bool continueOnIncoming, IProgressMonitor monitor)
        {
            // Builds one lock request for each pair of stream and resource, with no flow target
            // lookup, because the given streams are locked in directly. Either array being null
            // returns null before the monitor is started.
            if (resources == null || streams == null)
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 100);
            monitor.Worked(5);
            try
            {
                // create change DTOs
                #region prepare the ParmsLock[] for the LockResourcesOperation
                ParmsLock[] changes = new ParmsLock[resources.Length * streams.Length];
                int currentResourceIndex = 0;
                var subMonitor = new SubProgressMonitor(monitor, 30);
                try
                {
                    // One unit per pair. For example, 2 resources and 3 streams give 6 units and 6
                    // requests, ordered by stream first: the two resources in the first stream,
                    // then the two in the second, and so on.
                    subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_Operation_LockingResources, resources.Length * streams.Length);
                    foreach (WorkspaceWrapper stream in streams)
                    {
                        foreach (ResourcePropertiesDTO @params in resources)
                        {
                            ParmsLock lockParams = new ParmsLock();
                            lockParams.workspace = new ParmsWorkspace();
                            lockParams.workspace.repositoryUrl = stream.RepositoryURL;
                            lockParams.workspace.workspaceItemId = stream.ItemId; 
                            // The component comes from the resource's share, so every resource
                            // must carry share data.
                            lockParams.componentItemId = @params.Share.ComponentItemId;
                            lockParams.versionable = new ParmsVersionable();
                            lockParams.versionable.itemId = @params.ItemId;
                            lockParams.versionable.versionableItemType = "file";

                            
                            // When the share has a context item, it becomes the source workspace,
                            // and its repository URL is resolved from the share's repository id.
                            string contextItemId = @params.Share.ContextItemId;
                            if (!string.IsNullOrEmpty(contextItemId))
                            {
                                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                                parmsWorkspace.repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(@params.Share.RepositoryId);
                                parmsWorkspace.workspaceItemId = contextItemId;
                                lockParams.sourceWorkspace = parmsWorkspace;
                            }
                            changes[currentResourceIndex++] = lockParams;
                            subMonitor.Worked(1);
                        } // foreach (ResourcePropertiesDTO @params in resources)
                    } // foreach (WorkspaceWrapper stream in streams)
                }
                finally
                {
                    subMonitor.Done();
                }
                
                // check for changes
                if (changes.Length == 0)
                {
                    // The array is empty only when either input array is empty, and in that case
                    // null is returned without a server call.
                    return null;
                }
                #endregion
                
                ProgressMonitorUtil.CheckCancel(monitor);

                // set up params object for lock resources
                ParmsLockResources parms = new ParmsLockResources();
                parms.locks = changes;

                // create ParmsLockDilemmaHandler
                ParmsLockDilemmaHandler lockDilemmaHandler = new ParmsLockDilemmaHandler();
                lockDilemmaHandler.currentUserDoesntOwnLock = (continueOnOtherUserLock ? LockResourcesOperation.CONTINUE : LockResourcesOperation.CANCEL);                        
                lockDilemmaHandler.incomingChangeAffectsFileToLock = (continueOnIncoming ? LockResourcesOperation.CONTINUE : LockResourcesOperation.CANCEL);

                // build lockDilemmaHandler
                parms.lockDilemmaHandler = lockDilemmaHandler;

                // perform lock changes
                com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO result = FilesystemClient.DefaultInstance.LockResources(parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 50));

                // The reply is returned as is, including a cancelled one; the caller decides what
                // cancellation means.
                return result;
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Lock specified paths in their default flow targets (UI-less API)
        /// This method relies on the server to obtain correct flow targets
        /// </summary>
        public static com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO RunInDefaultFlowTarget(IList<string> resourcesFullPath, bool continueOnOtherUserLock, bool continueOnIncoming, IProgressMonitor monitor)
        {
            // Passing true makes the lookup pick the flow entry marked as default outgoing rather
            // than the current one.
            return Run(resourcesFullPath, true, continueOnOtherUserLock, continueOnIncoming, monitor);
        }

        /// <summary>
        /// Lock specified paths in the current flow scope (UI-less API)
        /// </summary>
        /// 
        public static bool Run(IList<string> resourcesFullPath, IProgressMonitor monitor)
        {
            // Both flags are false, so the server cancels on either dilemma. False is returned
            // both when nothing could be locked (null result) and when the server reports
            // cancellation.
            LockResourcesResultDTO result = Run(resourcesFullPath, false, false, monitor);
            if (result == null || result.Cancelled)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lock specified paths in the current flow scope (UI-less API)
        /// </summary>
        /// 
        public static com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO Run(IList<string> resourcesFullPath, bool continueOnOtherUserLock, bool continueOnIncoming, IProgressMonitor monitor)
        {
            // Passing false makes the lookup use the flow entry marked as the current outgoing
            // flow.
            return Run(resourcesFullPath, false, continueOnOtherUserLock, continueOnIncoming, monitor);
        }

        /// <summary>
        /// Shared implementation of the path-based entries. Progress splits as 5 at the start, 20
        /// to fetch properties, 30 to build requests, 40 for the server call and 5 at the end.
        /// </summary>
        private static com.ibm.team.filesystem.rest.client.locks.LockResourcesResultDTO Run(IList<string> resourcesFullPath, bool defaultFlow, bool continueOnOtherUserLock, bool continueOnIncoming, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 100);
            monitor.Worked(5);
            try
            {
                // Get information about the given resources
                ResourcesDTO resourceProperties = GetResourcesDTO(resourcesFullPath, new SubProgressMonitor(monitor, 20));

                // Returns null without a server call when the paths resolve to no resource
                // properties.
                if (resourceProperties == null || resourceProperties.ResourceProperties == null || resourceProperties.ResourceProperties.Length == 0)
                {
                    return null;
                }

                // create change DTOs
                var subMonitor = new SubProgressMonitor(monitor, 30);
                // A list is used because files with no flow target are skipped, so the final count
                // is unknown in advance.
                List<ParmsLock> changes = new List<ParmsLock>();
                try
                {
                    // Each file gets 10 units: 8 for the flow target lookup and 2 once its request
                    // is built.
                    subMonitor.BeginWork(FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10 * resourceProperties.ResourceProperties.Length);
                    foreach (var @params in resourceProperties.ResourceProperties)
                    {
                        // Find flow target streams to lock in them
                        String flowTargetId = GetFlowTargetStreamId(@params, defaultFlow, new SubProgressMonitor(subMonitor, 8));
                        
                        // Files with no share, no known repository or no flow target come back as
                        // null or empty and are skipped with no error.
                        if (!string.IsNullOrEmpty(flowTargetId))
                        {
                            // Here both the target workspace and the source workspace use the
                            // share's repository URL.
                            string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(@params.Share.RepositoryId);
                            ParmsLock changeDTO = new ParmsLock();
                            changeDTO.workspace = new ParmsWorkspace();
                            changeDTO.workspace.repositoryUrl = repositoryUrl;
                            changeDTO.workspace.workspaceItemId = flowTargetId;
                            changeDTO.componentItemId = @params.Share.ComponentItemId;
                            changeDTO.versionable = new ParmsVersionable();
                            changeDTO.versionable.itemId = @params.ItemId;
                            changeDTO.versionable.versionableItemType = "file";

                            string contextItemId = @params.Share.ContextItemId;
                            if (!string.IsNullOrEmpty(contextItemId))
                            {
                                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                                parmsWorkspace.repositoryUrl = repositoryUrl;
                                parmsWorkspace.workspaceItemId = contextItemId;
                                changeDTO.sourceWorkspace = parmsWorkspace;
                            }

                            changes.Add(changeDTO);
                            subMonitor.Worked(2);
                            ProgressMonitorUtil.CheckCancel(subMonitor);
                        }
                    }
                }
                finally
                {
                    subMonitor.Done();
                }

                // check for changes
                if (changes.Count == 0)
                {
                    // Null means no file had a usable flow target, so nothing was sent to the
                    // server.
                    return null;
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                // set up params object for lock resources
                ParmsLockResources parms = new ParmsLockResources();
                // The list is copied to an array because the request type holds the locks as an
                // array.
                parms.locks = changes.ToArray();

                // create ParmsLockDilemmaHandler
                ParmsLockDilemmaHandler lockDilemmaHandler = new ParmsLockDilemmaHandler();
                lockDilemmaHandler.currentUserDoesntOwnLock = (continueOnOtherUserLock ? LockResourcesOperation.CONTINUE : LockResourcesOperation.CANCEL);                        
                lockDilemmaHandler.incomingChangeAffectsFileToLock = (continueOnIncoming ? LockResourcesOperation.CONTINUE : LockResourcesOperation.CANCEL);

                // build lockDilemmaHandler
                parms.lockDilemmaHandler = lockDilemmaHandler;

                // perform lock changes
                LockResourcesResultDTO result = FilesystemClient.DefaultInstance.LockResources(parms, new SubProgressMonitor(monitor, 40));

                return result;
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Asks the REST service for the properties of the given paths. Of the 10 units, 2 go to
        /// getting the REST client and 8 to the fetch.
        /// </summary>
        private static ResourcesDTO GetResourcesDTO(IList<string> resourcesFullPaths, IProgressMonitor monitor)
        {
            // subMonitor split - 2a,8b
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10);       
            try
            {
                // 2a
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                // 8b
                ParmsResourceProperties properties = new ParmsResourceProperties();
                // The path list is copied into an array of the same length, starting at index 0,
                // so paths keep their order.
                properties.fullResourcePaths = new string[resourcesFullPaths.Count];
                resourcesFullPaths.CopyTo(properties.fullResourcePaths, 0);
                properties.computeFully = false; // we don't need to know the file state (locally modified, etc.)
                return restClient.postFetchResourceProperties(properties, new SubProgressMonitor(monitor, 8));     
            }
            finally
            { 
                monitor.Done();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The lock of the wrapper's file in its stream and component, without a source workspace;
        /// transferring locks sends it as it is.
        /// </summary>
        internal static ParmsLock NewParmsLock(LockWrapper wrapper)
        {
            // Used by the instance Run for lock wrappers, which then add a source workspace when
            // the sync cache has one.
            ParmsLock lockParams = new ParmsLock();
            lockParams.workspace = new ParmsWorkspace();
            lockParams.workspace.repositoryUrl = wrapper.RepositoryURL;
            lockParams.workspace.workspaceItemId = wrapper.StreamItemId;
            lockParams.componentItemId = wrapper.ComponentItemId;
            lockParams.versionable = new ParmsVersionable();
            lockParams.versionable.itemId = wrapper.FileItemId;
            lockParams.versionable.versionableItemType = "file";
            return lockParams;
        }

        /// <summary>
        /// Find the flow targets to lock files in. The flow target of the component is chosen.
        /// The flow target of the workspace is used if the component is not found (i.e. when component flow wasn't previously discovered)
        /// </summary>
        /// <param name="wrapper">File wrapper for which we want to discover the flow target id</param>
        private static string GetFlowTargetStreamId(FileItemWrapper wrapper, IProgressMonitor monitor)
        {
            // A null wrapper yields null, which the caller treats as a file to skip.
            if (wrapper == null)
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, wrapper.Name), 10);
            try
            {
                string repositoryUrl = null;
                string flowTargetId = null;

                // Find flow target streams to lock in them
                if (wrapper.ComponentWrapper != null && (wrapper.ComponentWrapper.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO))
                {
                    // The component's sync data already names the outgoing target, so no server
                    // lookup is needed, and the 4 lookup units are reported directly.
                    com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentDTO = wrapper.ComponentWrapper.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
                    flowTargetId = componentDTO.TargetOutgoingWorkspaceItemId;
                    repositoryUrl = componentDTO.TargetOutgoingRepositoryUrl;
                    monitor.Worked(4);
                }
                else
                {
                    // Otherwise the server is asked for the wrapper's workspace details, and the
                    // current outgoing flow is chosen (defaultFlow is false).
                    flowTargetId = GetFlowTargetId(wrapper.Name, wrapper.RepositoryURL, wrapper.WorkspaceId, false, out repositoryUrl, new SubProgressMonitor(monitor, 4));
                }

                // Both the repository URL and the target id are needed for the second lookup; if
                // either is missing, the file has no flow target.
                if (!string.IsNullOrEmpty(repositoryUrl) && !string.IsNullOrEmpty(flowTargetId))
                {
                    return GetFlowTargetStreamId(wrapper.Name, repositoryUrl, flowTargetId, new SubProgressMonitor(monitor, 6));
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        private static string GetFlowTargetStreamId(ResourcePropertiesDTO propertiesDTO, bool defaultFlow, IProgressMonitor monitor)
        {
            // Only the file name is kept, for progress messages and the trace warning.
            String name = System.IO.Path.GetFileName(propertiesDTO.FullPath);
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, name), 10);
            try
            {
                // Resources that are not shared, or whose repository id has no known URL, yield
                // null.
                if (propertiesDTO.Share != null)
                {
                    string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(propertiesDTO.Share.RepositoryId);
                    if (repositoryUrl != null)
                    {
                        string targetRepositoryUrl;
                        // The share's context item is the workspace whose flow entries are
                        // searched.
                        string flowTargetId = GetFlowTargetId(name, repositoryUrl, propertiesDTO.Share.ContextItemId, defaultFlow, out targetRepositoryUrl, new SubProgressMonitor(monitor, 4));
                        if (!string.IsNullOrEmpty(targetRepositoryUrl) && !string.IsNullOrEmpty(flowTargetId))
                        {
                            // The flow target's own repository URL is used for the details lookup,
                            // since it can differ from the share's repository.
                            return GetFlowTargetStreamId(name, targetRepositoryUrl, flowTargetId, new SubProgressMonitor(monitor, 6));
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
        /// Find out what is the flow target for a given context
        /// </summary>
        private static string GetFlowTargetId(string fileName, string repositoryUrl, string workspaceId, bool defaultFlow, out string targetRepositoryUrl, IProgressMonitor monitor)
        {
            // Of the 10 units, 8 go to the workspace-details call. The out parameter holds the
            // target's repository URL, which can differ from repositoryUrl.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, fileName), 10);
            try
            {
                // The out parameter is assigned first so that it stays null whenever no flow entry
                // matches.
                targetRepositoryUrl = null;
                string flowTargetId = null;

                // Find flow target stream
                WorkspaceDetailsDTO source = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, workspaceId, false, true, new SubProgressMonitor(monitor, 8));
                if (source != null && source.FlowEntries != null)
                {
                    foreach (WorkspaceFlowEntryDTO entryDTO in source.FlowEntries)
                    {
                        // The first matching entry wins. For example, with entries [A marked
                        // current, B marked default], defaultFlow true picks B and false picks A.
                        if ((defaultFlow && entryDTO.DefaultOutgoingFlow) || (!defaultFlow && entryDTO.CurrentOutgoingFlow))
                        {
                            targetRepositoryUrl = entryDTO.RepositoryURL;
                            flowTargetId = entryDTO.WorkspaceItemId;
                            break;
                        }
                    }
                }
                // A missing target is only traced as a warning; the caller gets null or empty and
                // skips the file.
                if (string.IsNullOrEmpty(flowTargetId))
                {
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("LockResourcesOperation.GetFlowTargetId(): Cound not found flow target for resource {0}.", fileName));
                }
                return flowTargetId;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Looks up the flow target's own details to confirm it is a stream. It returns the
        /// stream's item id, throws if the target is a plain workspace, and returns null when no
        /// details come back.
        /// </summary>
        private static string GetFlowTargetStreamId(string fileName, string repositoryUrl, string flowTargetId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_Operation_LockingFile, fileName), 10);
            try
            {
                WorkspaceDetailsDTO flowTarget = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, flowTargetId, false, false, new SubProgressMonitor(monitor, 8));
                if (flowTarget != null)
                {
                    if (flowTarget.Stream)
                    {
                        // The id is taken from the returned details, not from the flowTargetId
                        // argument.
                        return flowTarget.ItemId;
                    }
                    else
                    {
                        // The exception message names both the file and the target workspace, and
                        // the exception ends the whole locking run.
                        throw new com.ibm.team.filesystem.common.exceptions.FlowTargetIsNotStreamException(
                            string.Format(com.ibm.team.filesystem.client.resources.FilesystemClientResources.LockError_FlowTargetIsNotStreamMessage, fileName, flowTarget.Name)
                            );
                    }
                }

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion


    }
}
