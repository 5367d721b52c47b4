using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.corruption;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using ITeamRepository = com.ibm.team.repository.common.ITeamRepository;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Filesystem Client API class.  This class
    /// serves as a singleton that can be used to access
    /// all of the underlying capabilities provided
    /// by the Filesystem Client.
    /// </summary>
    public partial class FilesystemClient
    {
        #region Repair Metadata / Area Management

        /// <summary>
        /// Repair the sandbox.  Calling this method will
        /// rebuild the metadata of the sandbox and optionally
        /// reset the current sandbox afterwards.
        /// </summary>
        /// <param name="copyFileArea">the sandbox to be repaired</param>
        /// <param name="restartSandbox">whether or not to restart the sandbox when the repair is done</param>
        ///  <param name="monitor">the monitor used to indicate progress during the operation</param>
        /// <returns>whether or not there were any errors</returns>
        public bool Repair(string copyFileArea, bool restartSandbox, IProgressMonitor monitor)
        {
            // Ten units of work: two for finding the client, two reported directly, five for the
            // rebuild and one for the optional reset.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.REPAIRING_METADATA, 10);
            try
            {
                ParmsRebuildSandbox parms = new ParmsRebuildSandbox();
                parms.sandboxPath = copyFileArea;
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 2));
                monitor.Worked(2);
                RebuildCopyFileAreaDTO result = filesystemRestClient.postRebuildCopyFileArea(parms, new SubProgressMonitor(monitor, 5));
                // Restarting reloads the current sandbox so the rebuilt metadata is picked up by
                // the running engine.
                if (restartSandbox) //need to restart the engine so the .metadata is loaded
                {
                    try
                    {
                        // A failure to reset is only traced; the rebuild has already succeeded, so
                        // the repair result is still returned.
                        SyncCache.Instance.ResetCurrentCopyFileArea(new SubProgressMonitor(monitor, 1));
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, e.Message);
                        RTCTrace.Msg(TraceLevel.Verbose, e.StackTrace);
                    }
                }
                // True means the rebuild finished without errors it had to skip; false means some
                // errors were ignored.
                return !result.IgnoredErrors;
            }
            catch (TeamRepositoryException te)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Exception occured while repairing sandbox: \n");
                RTCTrace.Msg(TraceLevel.Warning, te.ToString());
                // The exception is traced here and then rethrown unchanged, so callers still see
                // the failure.
                throw;
            }
            finally
            {
                monitor.Done();
            }
        }

		/// <summary>
		/// This method is used to retrieve the locked resources of the given copy file area.
		/// </summary>
		/// <param name="cfa">the associated copy file area</param>
		/// <param name="monitor">the monitor used to indicate progress during the operation</param>
		/// <returns>A collection of results specifying the locked resources</returns>
		public LockedResourcesDTO GetLockedResources(string cfa, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_compute_locked_resources, 10);
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
                return filesystemRestClient.getLockedResources(new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This method provides a mechanism to lock a series of resources for editing.
        /// </summary>
        /// <param name="parms">the parameter object used to specify the details needed to lock resources</param>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        /// <returns>the object used to indicate what happened while locking resources.</returns>
        public LockResourcesResultDTO LockResources(ParmsLockResources parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10);
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                return filesystemRestClient.postLockResources(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Hands locks the current user holds over to another contributor.
        /// </summary>
        /// <param name="parms">the locks and the contributor who takes them</param>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        public void TransferLocks(ParmsTransferLocks parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_LockingResources, 10);
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                filesystemRestClient.postTransferLocks(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This method provides a mechanism to unlock a series of resources.
        /// The resource unlocked event is raised for every resource that was actually unlocked.
        /// </summary>
        /// <param name="currentDispatcher">the dispatcher to invoke the resource unlock event on, this allows
        /// the event to occur on the calling thread.</param>
        /// <param name="parms">the parameter object used to specify the details needed to unlock resources</param>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        /// <returns>the object used to indicate what happened while unlocking resources.</returns>
        public UnlockResourcesResultDTO UnlockResources(Dispatcher currentDispatcher, ParmsUnlockResources parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_UnlockingResources, 10);
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                UnlockResourcesResultDTO result = filesystemRestClient.postUnlockResources(parms, new SubProgressMonitor(monitor, 8));
                // The event is raised before the result is returned, and only from the data the
                // server sent back.
                RaiseUnlockEvent(currentDispatcher, result, parms);
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        //raise the resource unlocked event
        private void RaiseUnlockEvent(Dispatcher currentDispatcher, UnlockResourcesResultDTO result, ParmsUnlockResources parms)
        {
            //This is required because the unlock event requires the resource data (resource URI, etc.)
            //Unfortunately, when unlocking there is no context information only the resource itself and
            //the resource ID associated with it.  Therefore we need to re-obtian the URI of the resource
            //that's being unlocked
            if (currentDispatcher == null || result == null || result.Cancelled)
            {
                return;
            }
            List<ResourceUnlockEventArgs.ResourceData> resList = new List<ResourceUnlockEventArgs.ResourceData>();
            foreach (ParmsUnlock param in parms.locks)
            {
                // A lock counts as released unless the server lists it among the locks the current
                // user does not own, so every requested lock the server did not refuse ends up in
                // the event data.
                if (IfUnlocked(param, result.CurrentUserDoesntOwnLocks))
                {
                    // The event data is built from the request parameters rather than from the
                    // server result, because the result does not carry the repository URL of each
                    // unlocked item.
                    ResourceUnlockEventArgs.ResourceData resData = new ResourceUnlockEventArgs.ResourceData(param.workspace.repositoryUrl, param.versionable.itemId, param.componentItemId, param.workspace.workspaceItemId);
                    resList.Add(resData);
                }
            }

            //if any of the resources were actually unlocked
            if (resList.Count > 0)
            {
                // The sender passed to the event is the boxed Cancelled flag, which is always
                // false here because a cancelled result returned earlier. Invoke blocks this
                // thread until listeners on the dispatcher's thread have run, so the event fires
                // before UnlockResources returns its result.
                currentDispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => InvokeResourceUnlockedEvent(result.Cancelled, resList)));
            }
        }

        /// <summary>
        /// The sender is passed through to the mediator as given; here it is the cancelled flag of
        /// the unlock result.
        /// </summary>
        private void InvokeResourceUnlockedEvent(object sender, List<ResourceUnlockEventArgs.ResourceData> reslist)
        {
            ScmEventMediator.DefaultInstance.OnResourcesUnlocked(sender, reslist);
        }

        /// <summary>
        /// This method checks whether the given items is unlocked or not.
        /// </summary>
        private bool IfUnlocked(ParmsUnlock rItem, LockEntryDTO[] lockEntryDTO)
        {
            // A null or empty list means the server refused nothing, so every requested lock is
            // reported as unlocked.
            if (lockEntryDTO != null && lockEntryDTO.Length > 0)
            {
                foreach (LockEntryDTO lockEntry in lockEntryDTO)
                {
                    // A lock entry matches only when versionable, component and workspace ids are
                    // all equal; the same file locked in another workspace or component is treated
                    // as a different lock.
                    if (lockEntry.VersionableItemId.Equals(rItem.versionable.itemId) && lockEntry.ComponentItemId.Equals(rItem.componentItemId) && lockEntry.WorkspaceItemId.Equals(rItem.workspace.workspaceItemId))
                    {
                        return false;
                    }
                }
            }
            // No matching entry was found, so this lock is treated as released.
            return true;
        }

        /// <summary>
        /// Gets the permission patterns for the given repo and sandbox
        /// </summary>
        /// <returns>A list of string matchers, or null if no flow target is found</returns>
        /// <param name="sandbox">the destination sandbox</param>
        /// <param name="repo">the destination repo</param>
        /// <param name="dto">the original resource DTO</param>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        public List<StringMatcher> GetLockedPatterns(String sandbox, ITeamRepository repo, ResourcePropertiesDTO dto, IProgressMonitor monitor)
        {
            try
            {
                // BeginWork sits inside the try, so Done in the finally still runs if starting the
                // monitor throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 2);
                List<StringMatcher> patterns = new List<StringMatcher>();
                string flowTargetRepoUrl;
                string flowTargetId;
                string flowTargetName;
                string componentId;
                string componentName;
                string type;
                bool alwaysIncludeXmlFiles;
                bool alwaysIncludeTextFilesPresent;
                GetFlowTargetInfo(repo, sandbox, dto.Share.SandboxPath, dto.Share.ContextItemId, dto.Share.ComponentItemId, out flowTargetRepoUrl, out alwaysIncludeXmlFiles, out flowTargetId, out flowTargetName, out componentId, out alwaysIncludeTextFilesPresent, out type, out componentName, new SubProgressMonitor(monitor, 2));
                // A null flow target id means the workspace has no flow target, which is reported
                // as null rather than as an empty list.
                if (flowTargetId == null)
                {
                    return null;
                }
                WorkspaceDetailsDTO @this = GetWorkspaceDetails(repo, flowTargetId, true,
                    true, new SubProgressMonitor(monitor, 2));
                if (@this != null && @this.ExclusiveFileLockPatterns != null && @this.ExclusiveFileLockPatterns.Length > 0)
                {
                    // The exclusive lock patterns are stored as one comma-separated string; each
                    // entry is trimmed, so "*.doc, *.xls" yields the two patterns "*.doc" and
                    // "*.xls".
                    String[] patternArray = @this.ExclusiveFileLockPatterns.Split(',');
                    patterns.AddRange(patternArray.Select(pattern => new StringMatcher(pattern.Trim(), true, false)));
                }
                // An empty list means a flow target exists but defines no exclusive lock patterns.
                return patterns;
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion
        #region Finding Shareables in Workspaces or Sandboxes

        /// <summary>
        /// Find shareables in either a given workspace itself or (more commonly) a sandbox (which is based on a workspace).
        /// </summary>
        /// <param name="searchTuples">all the things we want to find</param>
        /// <returns>the paths found within the sandbox, or null if the search returned no results</returns>
        public VersionableFullPath[] FindShareablesInSandbox(String sandbox,
			VersionableSearchTuple[] searchTuples, 
                                                               IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 102);
            List<VersionableFullPath> searchResults = new List<VersionableFullPath>();
			const int MAX_PER_REQUEST = 50;
            // Requests are split into chunks of at most 50 tuples so that one find request never
            // carries more entries than that; 120 tuples give chunks of 50, 50 and 20.
            List<List<VersionableSearchTuple>> biggerListChunks = GetSmallLists(new List<VersionableSearchTuple>(searchTuples), MAX_PER_REQUEST);
            try
            {
                // Progress per chunk is 50 divided by the chunk count plus one, so with 3 chunks
                // each request reports 17 units and the total of 51 fits inside the 100 units left
                // after the client lookup; with 1 chunk it is 51.
                int workPerIteration = MAX_PER_REQUEST / Math.Max(biggerListChunks.Count, 1) + 1;
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 2));
                monitor.Worked(2);

                foreach (var smallerSearchTuples in biggerListChunks)
                {
                    ParmsFindShareablesList parms = new ParmsFindShareablesList();
                    parms.entries = new ParmsFindShareablesList.ParmsFindShareable[smallerSearchTuples.Count];
                    int index = 0;
                    foreach (VersionableSearchTuple tuple in smallerSearchTuples)
                    {
                        ParmsFindShareablesList.ParmsFindShareable parm = new ParmsFindShareablesList.ParmsFindShareable();
                        ParmsWorkspace ws = new ParmsWorkspace();
                        ws.repositoryUrl = tuple.RepositoryUri;
                        ws.workspaceItemId = tuple.WorkspaceId;
                        parm.workspace = ws;
                        parm.componentItemId = tuple.ComponentId;
                        parm.versionableItemId = tuple.VersionableId;
                        parm.versionableItemType = tuple.VersionableType;
                        parms.entries[index] = parm;
                        index++;
                    }

					FindShareablesDTO attributes = filesystemRestClient.getFindShareables(parms, new SubProgressMonitor(monitor, workPerIteration));
					FindShareableDTO[] results = attributes.Results;

                    if (results == null)
                    {
                        // A null result list from any chunk ends the whole search with null,
                        // discarding results already collected from earlier chunks.
                        return null;
                    }

                    // The array is sized to the chunk so that result positions line up with the
                    // tuples that were sent; slots with no match in this sandbox stay null and are
                    // still added to the output.
                    var iterationReturnResults = new VersionableFullPath[smallerSearchTuples.Count];
                    index = 0;
					foreach (FindShareableDTO currentResult in results)
					{
						ShareableDTO[] currentShareables = currentResult.Shareables;
						if (currentShareables != null)
                        {
							foreach (ShareableDTO currentShareable in currentShareables)
							{
								// Only shareables loaded in this sandbox are kept; matches loaded
								// in other sandboxes are skipped without using up a slot.
								if (ResilientPath.Equals(sandbox, currentShareable.SandboxPath))
								{
                                    iterationReturnResults[index] = new VersionableFullPath();
                                    iterationReturnResults[index].FullPath = ResilientPath.Combine(sandbox, PathUtil.GetResourcePath(currentShareable.RelativePath));
									// Each found path is paired with the versionable id of the
									// tuple at the same position, which relies on the server
									// returning matches in request order.
									iterationReturnResults[index].VersionableId = smallerSearchTuples[index].VersionableId;
									break;
								}
							}
						}
						index++;
					}

					// Null slots are added too, so the returned array has one entry per search
					// tuple in the original order.
					searchResults.AddRange(iterationReturnResults);
                    monitor.Worked(workPerIteration);
                }
                return searchResults.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }
		
        /// <summary>
        /// Obtains a resilient copy file area path for a versionable ID, repository URL, workspace item ID, 
        /// and component ID.  If unable to find one, returns null.  There may be more than one, in which case
        /// the first one will be returned
        /// </summary>
        public String FindShareableInSandbox(String sandbox, String repositoryUrl, String workspaceId,
                                             String componentId, String versionableId, String versionableType, IProgressMonitor monitor)
        {
            // Treats the id as a workspace id; use the overload with a context type for baselines.
            return FindShareableInSandbox(sandbox, repositoryUrl, "Workspace", workspaceId,
                componentId, versionableId, versionableType, monitor);

        }
        /// <summary>
        /// Obtains a resilient copy file area path for a versionable ID, repository URL, item ID, 
        /// and component ID.  If unable to find one, returns null.  There may be more than one, in which case
        /// the first one will be returned
        /// </summary>
        /// <param name="contextType"> contextType User-readable version of either "Workspace"
        /// or "Baseline"</param>
        public String FindShareableInSandbox(String sandbox, String repositoryUrl, String contextType, String contextId,
                                             String componentId, String versionableId, String versionableType, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);
            try
            {
                // A null or empty sandbox returns null without contacting the server.
                if (String.IsNullOrEmpty(sandbox))
                {
                    return null;
                }
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, new SubProgressMonitor(monitor, 2));
                ParmsFindShareablesList parms = new ParmsFindShareablesList();

                ParmsFindShareablesList.ParmsFindShareable parm = new ParmsFindShareablesList.ParmsFindShareable();
                // The context type is mapped before comparing, so the human-readable name selects
                // whether the id is sent as a workspace or a baseline; any other value sends only
                // the repository URL.
                if (ScmCommonConstants.MapContextTypeId(contextType) == "Workspace")
                {
                    ParmsWorkspace ws = new ParmsWorkspace();
                    ws.repositoryUrl = repositoryUrl;
                    ws.workspaceItemId = contextId;
                    parm.workspace = ws;
                }
                else if (ScmCommonConstants.MapContextTypeId(contextType) == "Baseline")
                {
                    ParmsBaseline ws = new ParmsBaseline();
                    ws.repositoryUrl = repositoryUrl;
                    ws.baselineItemId = contextId;
                    parm.baseline = ws;
                }
                else
                {
                    parm.repositoryURL = repositoryUrl;
                }

                parm.componentItemId = componentId;
                parm.versionableItemId = versionableId;
				parm.versionableItemType = versionableType;
				parms.entries = new ParmsFindShareablesList.ParmsFindShareable[]{parm};
                FindShareablesDTO attributes = filesystemRestClient.getFindShareables(parms, new SubProgressMonitor(monitor, 8));
                FindShareableDTO[] results = attributes.Results;
                if (results == null)
                {
                    return null;
                }
                foreach (FindShareableDTO result in results)
                {
                    ShareableDTO[] shareables = result.Shareables;
					if (shareables != null) {
						foreach (ShareableDTO shareable in shareables) {
							// The first shareable loaded in this sandbox wins; later matches in
							// the same or other results are ignored.
							if (ResilientPath.Equals(sandbox, shareable.SandboxPath)) {
								return PathUtil.GetResourcePath (shareable.RelativePath);
							}
						}
					}
                }
            }
            finally
            {
                monitor.Done();
            }
            // Reached when no result had a shareable in this sandbox.
            return null;
        }

        #endregion
        
        #region Get Blame

        /// <summary>
        /// This method gets blame for a given file
        /// </summary>
        /// <param name="parms">the parameter object off of which we get versionable items id, target versionable item id and target repo url</param>
        /// <returns>an array of strings describing the blame of the file</returns>
        public String[] GetBlame(com.ibm.team.filesystem.rest.ParmsGetBlame parms, ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Annotation_GettingDetails, 10);
            try
            {
				// Blame goes through the service interface of the given repository rather than
				// through the local filesystem client.
				ServiceInterfaceManager connectionManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
				IFilesystemRichClientRestService routerRest = connectionManager.GetModeledRestServiceInterface<IFilesystemRichClientRestService>();
                monitor.Worked(2);
                // The monitor is handed on whole, so the remaining eight units are used up by the
                // blame request itself.
                return routerRest.getBlame(parms, monitor);
            }
            finally
            {
                monitor.Done();
            }
        }
        #endregion

        #region ChangeRequests

        /// <summary>
        /// Links a change set to a change request (the change set's side of the link).
        /// </summary>
        /// <param name="parms">the change set and the change request</param>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        public AddChangeRequestDTO AddChangeRequest(ParmsPostAddChangeRequest parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.AssociateChangeRequestProgress, 10);
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                return filesystemRestClient.postAddChangeRequest(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The RemoveChangeRequest command allows a RTC client to remove a change set
        /// from a contribution.
        /// </summary>
        /// <param name="repositoryUrl">the source repository</param>
        /// <param name="changeSetId">the ID of the change set you want to be removed</param>
        /// <param name="targetRepositoryUrl">the target repository</param>
        /// <param name="targetOslcResourceUri">result of the URI being returned from the repository</param>
        /// <param name="force">if you wish to force the change</param>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        public RemoveChangeRequestDTO RemoveChangeRequest(String repositoryUrl, string changeSetId, string targetRepositoryUrl, string targetOslcResourceUri, bool force, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.RemovingChangeRequest, 10);
            ParmsPostRemoveChangeRequest parms = new ParmsPostRemoveChangeRequest();
            parms.repositoryUrl = repositoryUrl;
            parms.changeSetId = changeSetId;
            parms.targetRepositoryUrl = targetRepositoryUrl;
            parms.targetOslcResourceUri = targetOslcResourceUri;
            parms.force = force;
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                return filesystemRestClient.postRemoveChangeRequest(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion

        #region SandboxListening

        /// <summary>
        /// Starts the sandbox listener.
        /// </summary>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        public void EnableSandboxListening(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.EnableSandboxListening, 10);
            ParmsSandboxListening parms = new ParmsSandboxListening();
            parms.enable = true;
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                filesystemRestClient.postSandboxListeningEnablement(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Stops the sandbox listener.
        /// </summary>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        public void DisableSandboxListening(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.DisableSandboxListening, 10);
            ParmsSandboxListening parms = new ParmsSandboxListening();
            parms.enable = false;
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                filesystemRestClient.postSandboxListeningEnablement(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion
        #region Shares

        ///  <summary>
        ///  Given the permissions read flag and/or the permissions write flag and a path, set the permissions of the shared items.
        /// </summary>
        /// <param name="parms"> the parameter object used to specify the details needed to set version able permissions</param>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        public void SetVersionablePermissions(ParmsSetVersionablePermissionsRequest parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.AccessPermission_SetAccess, 10);
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                filesystemRestClient.postSetVersionablePermissions(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion
        public String GetRepositoryUrl(String repositoryId)
        {
            // Returns null when no connected repository has this id.
            var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(repositoryId);
            if (repo != null)
            {
                return repo.ConnectionInfo.RepositoryURI;
            }
            return null;
        }

        #region Miscellaneous

        /// <summary>
        /// Retrieve a full list of all top level folders of the shares within the given sandbox.
        /// </summary>
        /// <param name="sandbox">the sandbox in which we are searching</param>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        /// <returns>the list of top level folders</returns>
        public String[] GetTopLevelFolders(String sandbox, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
                ParmsGetShares parms = new ParmsGetShares();
            parms.sandboxPath = sandbox;
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                ShareDTO[] results = filesystemRestClient.getShares(parms, new SubProgressMonitor(monitor, 8));
                // Null is returned both when the server sends no shares and when it sends an empty
                // list.
                if (results != null && results.Length != 0)
                {
                    String[] paths = new String[results.Length];
                    int index = 0;
                    foreach (ShareDTO result in results)
                    {
                        // Share paths are converted to resource paths, in the same order the
                        // server returned the shares.
                        paths[index] = PathUtil.GetResourcePath(result.Path);
                        index++;
                    }
                    return paths;
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Retrieve the versionable root item ids of the current shares.
        /// </summary>
        public String[] GetRootVersionableIds(String sandbox, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
            ParmsGetShares parms = new ParmsGetShares();
            parms.sandboxPath = sandbox;
            
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                ShareDTO[] results = filesystemRestClient.getShares(parms, new SubProgressMonitor(monitor, 8));
                if (results != null && results.Length != 0)
                {
                    String[] ids = new String[results.Length];
                    int index = 0;
                    foreach (ShareDTO result in results)
                    {
                        // Ids are returned in the order of the shares from the server, one per
                        // share.
                        ids[index] = result.RootVersionableItemId;
                        index++;
                    }
                    return ids;
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Determines if the given resilient path is a top level folder.  The path relative to the sandbox
        /// is compared with the path of each share in the sandbox.
        /// </summary>
        /// <returns>true if the resilient path is a top level folder we track, false otherwise</returns>
        /// <param name="sandbox">the current sandbox we are searching within</param>
        /// <param name="resilientPath">the resilient path we are searching for</param>
        /// <param name="loadedAsAnotherName">output property indicating if the share was loaded with a different name</param>
        /// <param name="monitor">the monitor used to indicate progress during the operation</param>
        public bool IsTopLevelFolder(String sandbox, String resilientPath, out bool loadedAsAnotherName, IProgressMonitor monitor)
        {
            loadedAsAnotherName = false;
            monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
            ParmsGetShares parms = new ParmsGetShares();
            parms.sandboxPath = sandbox;
            try
            {
                var filesystemRestClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                ShareDTO[] results = filesystemRestClient.getShares(parms, new SubProgressMonitor(monitor, 8));
                if (results != null && results.Length != 0)
                {
                    String[] paths = new String[results.Length];
                    int index = 0;
                    foreach (ShareDTO result in results)
                    {
                        paths[index] = PathUtil.GetResourcePath(result.Path);
                        // The path is made relative to the sandbox before comparing, because share
                        // paths are relative to the sandbox root.
                        String relativePath = ResilientPath.GetResilientPath(ResilientPath.GetRelativePath(resilientPath, sandbox));
                        if (ResilientPath.Equals(ResilientPath.GetResilientPath(paths[index]), relativePath))
                        {
                            // Only set when a share matches; otherwise it keeps the false it was
                            // given at the start.
                            loadedAsAnotherName = result.IsLoadedWithAnotherName;
                            return true;
                        }
                    }
                    return false;
                }
            }
            finally
            {
                monitor.Done();
            }
            // Reached when the server returned no shares, so nothing can be a top-level folder.
            return false;
        }
        #endregion
    }
}
