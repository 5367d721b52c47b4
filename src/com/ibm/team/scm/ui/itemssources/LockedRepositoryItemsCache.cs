using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.ui.resources;

using System.Windows; //Weird - have this after SCM UI Resources. Else it is giving error

namespace com.ibm.team.scm.ui.itemssources
{

    /// <summary>
    ///  Wrapper class to fetch locked items for a workspace. This stores a cache which is tied to the life of Pending Changes.<br/>
    ///  It fetches the locks of a component from the lock target of the ParentWorkspace and keeps the result per component. This is so that when the user moves to another component under
    ///  the same workspace, no extra server hit is needed for components already cached.<br/>
    ///  However if the user toggles the workspace changes (say from Component X to Y in Workspace W), this cache is going to be invalidated and a fresh cache for the Workspace W will be created
    /// </summary>
    public class LockedRepositoryItemsCache
    {

        /// <summary>
        /// Repository and parent workspace id are fixed for the life of the cache; ClearCache
        /// resets everything else but never these two.
        /// </summary>
        private readonly ITeamRepository repository;
        private readonly string parentWorkspaceItemId;

        //Backward refs from Component -> Versionable -> LockedResourceInfo
        private readonly Dictionary<string, Dictionary<string, LockedResourcesCache.LockedResourcesInfo>> compIdToLockedResourceCache = new Dictionary<string, Dictionary<string, LockedResourcesCache.LockedResourcesInfo>>();

        /// <summary>
        /// Shared by both cache methods, so a name fetched while caching one component is reused
        /// for the others.
        /// </summary>
        private readonly Dictionary<string, string> contributorIdToNameDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Unknown until ExtractTargetDetails runs; Stream or Workspace once the parent workspace
        /// details come back.
        /// </summary>
        private ParentItemType parentItemType;
        private ParentItemType targetItemType;
        private string targetWorkspaceItemId;
        /// <summary>
        /// Set before the extraction runs, so a failed extraction is not retried until ClearCache
        /// resets it.
        /// </summary>
        private bool targetDetailsExtracted;

        private string streamName;

        /// <summary>
        /// Exception if the target workspace for an operation is not a stream
        /// </summary>
        internal class LockTargetNotStreamException : System.Exception
        {

            /// <summary>
            /// Message
            /// </summary>
            public string Message { get; private set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="message">Message</param>
            public LockTargetNotStreamException(string message)
            {
                Message = message;
            }
        }

        private enum ParentItemType
        {
            Stream,
            Workspace,
            Unknown,
            None,
        };

        private readonly object lockInstance = new object();


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="repository">team repository</param>
        /// <param name="parentWorkspaceItemId">item id of the parent workspace</param>
        public LockedRepositoryItemsCache(ITeamRepository repository, string parentWorkspaceItemId)
        {
            this.parentWorkspaceItemId = parentWorkspaceItemId;
            this.repository = repository;
            Initialize();

        }

        /// <summary>
        /// find if the contributor is current user
        /// </summary>
        /// <param name="currentUser"></param>
        /// <param name="lockedByContributor"></param>
        /// <returns></returns>
        private bool IsLockHeldByCurrentUser(Contributor currentUser, IContributorHandle lockedByContributor)
        {
            // A null on either side counts as not held, so a lock whose owner is unknown is never
            // shown as the user's own.
            return currentUser != null && lockedByContributor != null && currentUser.ItemId.Equals(lockedByContributor.ItemId);
        }


        /// <summary>
        /// Initialize all the variables here
        /// </summary>
        private void Initialize()
        {
            // Unknown, not None, so IsLockUnlockOperationNotOnStream returns false until the
            // target has been looked up.
            parentItemType = ParentItemType.Unknown;
            targetItemType = ParentItemType.Unknown;
            targetWorkspaceItemId = null;
            targetDetailsExtracted = false;
            streamName = string.Empty;

            // Clear is used here instead of new instances because both dictionaries are readonly.
            compIdToLockedResourceCache.Clear();
            contributorIdToNameDictionary.Clear();
        }

        /// <summary>
        /// Refresh lock status for a particular versionable.
        /// Use this method in case the lock status for a particular resource is known to be changed. So we don't need to refresh the entire Component<br/>
        /// However refreshing the entire workspace is not done as it is assumed that the lock status changed within a component
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="versionableId"></param>
        /// <param name="versionableItemType"></param>
        /// <param name="versionableItemTypeNamespace"></param>
        /// <param name="monitor"></param>
        public void RefreshLockStatusForVersionable(string componentId, string versionableId, string versionableItemType, string versionableItemTypeNamespace, IProgressMonitor monitor)
        {
            // Ten units in all: five for finding the target, three for the lock query, and the
            // rest is never reported.
            monitor.BeginWork(SCMUILibraryResources.GettingLockInformation, 10);
            try
            {

                string workspaceId = FindTargetStreamId(new SubProgressMonitor(monitor, 5));
                // A null id means there is no stream to read locks from, so the cache is left as
                // it is.
                if (workspaceId != null)
                {
                    //Get the data from the repository
                    var retrievedLocks = ScmClient.DefaultInstance.FindLockForVersionable(repository, workspaceId, componentId, versionableId, versionableItemType, versionableItemTypeNamespace, new SubProgressMonitor(monitor, 3));

                    LockedResourcesCache.LockedResourcesInfo lockedResource=null; // no support for remote lock for now as client has no PVID info
                    if (retrievedLocks != null && retrievedLocks.Length > 0)
                    {
                        foreach (WorkspaceLocks wsLocks in retrievedLocks)
                        {
                            // A null workspace or component in the result is taken as matching, so
                            // only results for a different id are skipped.
                            if ((wsLocks.Workspace == null) || (wsLocks.Workspace.ItemId.Equals(workspaceId)))
                            {
                                if (wsLocks.ComponentLocks != null && wsLocks.ComponentLocks.Length > 0)
                                {
                                    foreach (ComponentLocks compLocks in wsLocks.ComponentLocks)
                                    {
                                        if (compLocks.Component == null || compLocks.Component.ItemId.Equals(componentId))
                                        {
                                            ContributorLocks[] contributorLocksList = compLocks.ContributorLocks;
                                            if (contributorLocksList != null && contributorLocksList.Length > 0)
                                            {
                                                foreach (ContributorLocks contributorLocks in contributorLocksList)
                                                {
                                                    IContributorHandle contributorOwner = contributorLocks.Contributor;
                                                    IVersionableHandle[] versionablesLocked = contributorLocks.Versionables;
                                                    if (versionablesLocked != null && versionablesLocked.Length > 0)
                                                    {
                                                        foreach (IVersionableHandle handle in versionablesLocked)
                                                        {
                                                            // The break leaves only the innermost loop; if
                                                            // another contributor also holds the same
                                                            // versionable, the later entry replaces the earlier
                                                            // one.
                                                            if (handle.ItemId.Equals(versionableId))
                                                            {

                                                                // The current user is added to the name map so that
                                                                // GetContributorName can resolve a lock held by this
                                                                // user without another server call.
                                                                Contributor currentUser = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repository);
                                                                if (currentUser != null && !contributorIdToNameDictionary.ContainsKey(currentUser.ItemId))
                                                                {
                                                                    contributorIdToNameDictionary.Add(currentUser.ItemId, currentUser.Name);
                                                                }

                                                                lockedResource = new LockedResourcesCache.LockedResourcesInfo()
                                                                {
                                                                    ComponentId = componentId,
                                                                    ContributorId = contributorOwner.ItemId,
                                                                    ContributorName = GetContributorName(contributorOwner.ItemId),
                                                                    FileId = handle.ItemId,
                                                                    IsUserLock = IsLockHeldByCurrentUser(currentUser, contributorOwner),
                                                                    StreamId = targetWorkspaceItemId,
                                                                    StreamName = streamName
                                                                };
                                                                break;
                                                            }
                                                        }

                                                    }
                                                }
                                            }

                                        }
                                    }

                                }
                            }

                        }
                    }

                    // Remove comes before Add, so a versionable that is already cached does not
                    // cause a duplicate-key exception.
                    if (lockedResource != null)
                    {
                        if (compIdToLockedResourceCache.ContainsKey(componentId))
                        {
                            var folderToLockInfoMap = compIdToLockedResourceCache[componentId];
                            if (folderToLockInfoMap != null)
                            {
                                folderToLockInfoMap.Remove(versionableId);
                                folderToLockInfoMap.Add(lockedResource.FileId, lockedResource);
                            }
                        }
                        else
                        {
                            // If the component was never cached, this map holds only the one
                            // versionable, so the component stays partly cached.
                            var fileIdVsLockedResMap = new Dictionary<string, LockedResourcesCache.LockedResourcesInfo>(1);
                            fileIdVsLockedResMap.Add(lockedResource.FileId, lockedResource);
                            compIdToLockedResourceCache.Add(componentId, fileIdVsLockedResMap);
                        }
                    }
                    else
                    {
                        // No lock was found, so any stale cached entry for this versionable is
                        // dropped.
                        if (compIdToLockedResourceCache.ContainsKey(componentId))
                        {
                            Dictionary<string, LockedResourcesCache.LockedResourcesInfo> folderLocksMap = compIdToLockedResourceCache[componentId];
                            if (folderLocksMap != null)
                            {
                                folderLocksMap.Remove(versionableId);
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
        /// Cache the locks for an entire component. Assumption: If lock status needs to be refreshed on a particular component, then even similar items under other components need to be refreshed. Hence only component based caching is supported.
        /// </summary>
        /// <param name="componentId">component item to fetch locked items from</param>
        /// <param name="monitor">progress</param>
        public void CacheLocksForComponent(string componentId, IProgressMonitor monitor)
        {
            if (compIdToLockedResourceCache.ContainsKey(componentId))
            {
                // The component's entry is removed before any server call, so an exception or a
                // null target leaves it uncached and not stale.
                compIdToLockedResourceCache.Remove(componentId);
            }
            
            monitor.BeginWork(SCMUILibraryResources.GettingLockInformation, 10);
            try
            {

                string workspaceId = FindTargetStreamId(new SubProgressMonitor(monitor, 5));
                if (workspaceId != null)
                {
                    WorkspaceLocks[] workspaceLocks = null; 
                    workspaceLocks = ScmClient.DefaultInstance.FindLocksInComponent(repository, workspaceId, componentId, new SubProgressMonitor(monitor, 3));

                    //parse the result into an in-mem dictionary of component -> versionable id based map 
                    if (workspaceLocks != null && workspaceLocks.Length > 0)
                    {
                        //store the combined map from ROOT in to the cache at first
                        var folderLocksMap = new Dictionary<string, LockedResourcesCache.LockedResourcesInfo>();
                        // The map is registered at once and then filled in place, so lookups see
                        // it even though it is filled later.
                        compIdToLockedResourceCache.Add(componentId, folderLocksMap);
                        
                        Contributor currentUser = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repository);
                        if (currentUser != null && !contributorIdToNameDictionary.ContainsKey(currentUser.ItemId))
                        {
                            contributorIdToNameDictionary.Add(currentUser.ItemId, currentUser.Name);
                        }

                        List<string> unfetchedContributorIdList = new List<string>();

                        foreach (WorkspaceLocks wsLocks in workspaceLocks)
                        {
                            if (wsLocks.ComponentLocks != null && wsLocks.ComponentLocks.Length > 0)
                            {
                                foreach (ComponentLocks compLocks in wsLocks.ComponentLocks)
                                {
                                    ContributorLocks[] contributorLocksList = compLocks.ContributorLocks;
                                    if (contributorLocksList != null && contributorLocksList.Length > 0)
                                    {
                                        foreach (ContributorLocks contributorLocks in contributorLocksList)
                                        {
                                            IContributorHandle contributorOwner = contributorLocks.Contributor;
                                            IVersionableHandle[] versionablesLocked = contributorLocks.Versionables;
                                            if (versionablesLocked != null && versionablesLocked.Length > 0)
                                            {
                                                foreach (IVersionableHandle handle in versionablesLocked)
                                                {
                                                    // Names for contributors fetched only later in this
                                                    // call are still null here; entries keep the name
                                                    // that was known at creation.
                                                    var lockedResource = new LockedResourcesCache.LockedResourcesInfo()
                                                    {
                                                        ComponentId = componentId,
                                                        ContributorId = contributorOwner.ItemId,
                                                        ContributorName = GetContributorName(contributorOwner.ItemId),
                                                        FileId = handle.ItemId,
                                                        IsUserLock = IsLockHeldByCurrentUser(currentUser, contributorOwner),
                                                        StreamId = targetWorkspaceItemId,
                                                        StreamName = streamName
                                                    };

                                                    // Add throws if the same versionable comes back
                                                    // twice, for example under two contributors.
                                                    folderLocksMap.Add(handle.ItemId, lockedResource);
                                                }
                                            }
                                            // The list keeps the batch request free of duplicates,
                                            // so each missing contributor is fetched once.
                                            if (!contributorIdToNameDictionary.ContainsKey(contributorOwner.ItemId) && !unfetchedContributorIdList.Contains(contributorOwner.ItemId))
                                            {
                                                unfetchedContributorIdList.Add(contributorOwner.ItemId);
                                            }
                                        }
                                    }

                                }

                            }

                        }
                        if (unfetchedContributorIdList.Count > 0)
                        {
                            // All names are requested in one call, which uses the last two units
                            // of progress.
                            var allLocksContributorInfo = ScmClient.DefaultInstance.GetUserDetails(repository, unfetchedContributorIdList, new SubProgressMonitor(monitor, 2));
                            if(allLocksContributorInfo != null && allLocksContributorInfo.Contributors != null && allLocksContributorInfo.Contributors.Length > 0)
                            foreach(var contrib in allLocksContributorInfo.Contributors)
                            {
                                if (!contributorIdToNameDictionary.ContainsKey(contrib.ItemId))
                                {
                                    contributorIdToNameDictionary.Add(contrib.ItemId, contrib.Name);
                                }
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
        /// Clear internal cache. 
        /// COnsumers should invoke this when the view is leaving focus. e.g. switching from Jazz to Eclipse or switching away from a workspace : Eg Workspace X to Y => cache fro Y as a whole needs to be fetched again
        /// </summary>

        public void ClearCache()
        {
            Initialize();
        }

        /// <summary>
        /// Checks if the lock is being queried for a stream and not a workspace
        /// </summary>
        /// <returns>true if lock target is not a stream</returns>
        public bool IsLockUnlockOperationNotOnStream()
        {
            // True when the parent is not a stream and its outgoing target is a workspace or there
            // is none; false while still Unknown.
            return parentItemType != ParentItemType.Stream && (targetItemType == ParentItemType.Workspace || targetItemType == ParentItemType.None);
        }


        /// <summary>
        /// Check if the resource has been locked in the cache
        /// </summary>
        /// <param name="componentId">Mandatory item. The component under which the lock is defined</param>
        /// <param name="versionableId">The actual item which is expected to be locked</param>
        /// <param name="lockInfo">lock info object</param>
        /// <returns>true if the resource (versionable) is locked</returns>
        public bool IsResourceLocked(string componentId, string versionableId, out LockedResourcesCache.LockedResourcesInfo lockInfo)
        {
            lockInfo = null;
            // Null or empty ids are never in the cache, so they report not locked.
            if (string.IsNullOrEmpty(versionableId) || string.IsNullOrEmpty(componentId))
            {
                return false;
            }

            if (compIdToLockedResourceCache.ContainsKey(componentId))
            {
                var folderResMap = compIdToLockedResourceCache[componentId];
                if (folderResMap != null && folderResMap.ContainsKey(versionableId))
                {
                    lockInfo = folderResMap[versionableId];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prime contributor Name. If the corresponding contributor name exists, this method fetches it from the internal cache
        /// </summary>
        /// <param name="contributorId">contributor UUID</param>
        /// <returns>contributor name if exists. If contributor name does not exists in internal cache, then null</returns>
        public string GetContributorName(string contributorId)
        {
            // Returns null for ids that have not been fetched yet; callers must allow for a
            // missing name.
            if (contributorIdToNameDictionary.ContainsKey(contributorId))
            {
                return contributorIdToNameDictionary[contributorId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Method to extract the parent and target details. If details not already done
        /// </summary>
        /// <param name="monitor">progress monitor</param>
        private void ExtractTargetDetails(IProgressMonitor monitor)
        {
            monitor.BeginWork(SCMUILibraryResources.FETCHING, 10);
            try
            {
                // The types are reset first, so an exception or a null response leaves them
                // Unknown and FindTargetStreamId returns null.
                parentItemType = targetItemType = ParentItemType.Unknown;

                WorkspaceDetailsDTO scmWorkspace = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, parentWorkspaceItemId, false, true, new SubProgressMonitor(monitor, 5));
                if (scmWorkspace != null)
                {
                    // A stream is its own lock target, so no flow lookup is needed.
                    parentItemType = scmWorkspace.Stream ? ParentItemType.Stream : ParentItemType.Workspace;
                    if (parentItemType == ParentItemType.Stream)
                    {
                        streamName = scmWorkspace.Name;
                        return;
                    }

                    if (scmWorkspace.FlowEntries != null && scmWorkspace.FlowEntries.Length > 0)
                    {
                        foreach (WorkspaceFlowEntryDTO flowEntry in scmWorkspace.FlowEntries)
                        {
                            // Only the first flow marked as current outgoing is used.
                            if (flowEntry.CurrentOutgoingFlow)
                            {
                                targetWorkspaceItemId = flowEntry.WorkspaceItemId;
                                break;
                            }
                        }
                        // None unless the target is resolved below, for example when no flow is
                        // current.
                        targetItemType = ParentItemType.None;
                        if (targetWorkspaceItemId != null)
                        {
                            WorkspaceDetailsDTO sourceWorkspace = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, targetWorkspaceItemId, false, false, new SubProgressMonitor(monitor, 5));
                            if (sourceWorkspace != null)
                            {
                                targetItemType = sourceWorkspace.Stream ? ParentItemType.Stream : ParentItemType.Workspace;
                                // A workspace target gets an empty stream name, so
                                // GetTargetStreamName returns empty for it.
                                streamName = targetItemType == ParentItemType.Stream ? sourceWorkspace.Name : string.Empty;
                            }
                        }
                    }
                    else
                    {
                        targetItemType = ParentItemType.None;
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Find the target workspace id only
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public string FindTargetStreamId(IProgressMonitor monitor)
        {
            monitor.BeginWork(SCMUILibraryResources.GettingLockInformation, 10);
            try
            {
                // The flag is checked and set under the lock, so concurrent callers run the
                // extraction only once. The switch below reads the fields outside the lock.
                lock (lockInstance)
                {
                    if (!targetDetailsExtracted)
                    {
                        targetDetailsExtracted = true;
                        ExtractTargetDetails(new SubProgressMonitor(monitor, 7));
                    }
                }

                switch (parentItemType)
                {
                    case ParentItemType.Stream://For a stream, it is straight forward. Fetch Locks for the input workspace
                        return parentWorkspaceItemId;
                    case ParentItemType.Workspace://For a workspace it is a bit more interesting
                        //Fetch locks from the outgoing workspace only if it is a stream.
                        return targetWorkspaceItemId != null && targetItemType == ParentItemType.Stream ? targetWorkspaceItemId : null;
                    default:
                        return null;
                }
            }
            finally
            {
                // The remaining three units are reported here, on return and on exception alike.
                monitor.Worked(3);
                monitor.Done();
            }
        }

        public string FindTargetStreamInBackground(DependencyObject parentControl)
        {
            string targetStreamId = null;
            var dialog = new ProgressMonitorDialog(parentControl, SCMUILibraryResources.FETCHING);
            var opRunner = new OperationRunner<object, string>(dialog);
            // Blocking means Run returns only after the completion delegate has stored the result.
            opRunner.IsBlocking = true;
            opRunner.Run(
                delegate(object input, IProgressMonitor monitor)
                {
                    monitor.BeginWork(SCMUILibraryResources.FetchingLockTarget, 10);
                    try
                    {
                        return FindTargetStreamId(new SubProgressMonitor(monitor, 8));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                null,
                delegate(object input, string output, bool isCancelled, System.Exception error)
                {
                    // On cancel or error the result stays null, the same as having no stream
                    // target.
                    if (!isCancelled && error == null)
                    {
                        targetStreamId = output;
                    }
                }
            );
            return targetStreamId;
        }

        /// <summary>
        /// Find the stream which is the base for cache
        /// </summary>
        /// <param name="monitor">progress monitor. Callers should show UI for this to happen asynchronously</param>
        /// <returns>name of the stream if the target points to a stream. Else an empty string</returns>
        public string GetTargetStreamName(IProgressMonitor monitor)
        {
            // Called only for its side effect of loading target details; the stream name comes
            // from the field.
            FindTargetStreamId(monitor);
            return streamName;
        }


}
}
