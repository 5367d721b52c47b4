/*
 * Fills an observable list of lock rows for a search view from one of two sources. If a
 * stream-to-repository map is given, Compute reads locks from the shared LockedResourcesCache, can
 * limit them to a list of file ids, and resolves each stream id to a repository URL. Otherwise it
 * sends the search criteria to the SCM rich-client REST service and gathers the workspace,
 * component, contributor and file ids from the returned lock tree. It looks up their display names
 * in batches and joins those names back onto each locked file. Both paths clear and refill the one
 * resultCollection that SearchEntries exposes. The nested LocksInfo carries the lock tree and the
 * id-to-name map from the fetch step to the row-building step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using repo = com.ibm.team.repository.common;
using workspace = com.ibm.team.scm.client;
using component = com.ibm.team.scm.client;
using contributor = com.ibm.team.scm.client;
using client = com.ibm.team.scm.client;
using common = com.ibm.team.scm.common;
using ibmscm = com.ibm.team.scm.common;
using changeset = com.ibm.team.scm.common;
using itemhistory = com.ibm.team.scm.common;
using compare = com.ibm.team.scm.common;
using versioncompare = com.ibm.team.scm.common;
using com.ibm.team.scm;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.process.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.repository.common.transport;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.filesystem.ui.searchdata
{
    public class LocksSearchData : ISearchInput
    {
        readonly String id;
        readonly String rURL;
        readonly ParmsLockSearchCriteria searchCriteria;
        /// <summary>
        /// Created once and only ever cleared and refilled, never replaced, so anything observing
        /// SearchEntries keeps watching the same collection.
        /// </summary>
        readonly ObservableCollection<ISearchResultObject> resultCollection;
        readonly repo.ITeamRepository repository;
        /// <summary>
        /// Chooses the path in Compute: true reads the local lock cache, false queries the
        /// repository with searchCriteria.
        /// </summary>
        readonly Boolean showFlowTargetLocks;
        /// <summary>
        /// Maps stream ids to repository URLs; only the cache path reads it, and null is allowed.
        /// </summary>
        readonly IDictionary<String, String> streamRepoMap;
        /// <summary>
        /// Null means no filtering: every cached lock is shown.
        /// </summary>
        readonly IList<String> fileIds;

        /// <summary>
        /// Every other constructor chains here; fileIds always starts null and only the
        /// four-argument cache constructor sets it.
        /// </summary>
        public LocksSearchData(String id, IDictionary<String, String> streamRepoMap, ParmsLockSearchCriteria searchCriteria, repo.ITeamRepository repository, String rUrl, Boolean showFlowTargetLocks) 
        {
            this.id = id;
            this.rURL = rUrl;
            this.searchCriteria = searchCriteria;
            this.repository = repository;
            this.showFlowTargetLocks = showFlowTargetLocks;
            this.streamRepoMap = streamRepoMap;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
            this.fileIds = null;
        }

        /// <summary>
        /// Repository-query variant: repository must be non-null because its ConnectionInfo is read
        /// before the body runs, and that URI becomes rURL for every row.
        /// </summary>
        public LocksSearchData(String id, ParmsLockSearchCriteria searchCriteria, repo.ITeamRepository repository)
            : this(id, null, searchCriteria, repository, repository.ConnectionInfo.RepositoryURI, false)
        {
        }

        /// <summary>
        /// Cache variant with no repository, criteria or base URL; each row's URL comes from
        /// streamRepoMap instead.
        /// </summary>
        public LocksSearchData(String id, IDictionary<String, String> streamRepoMap)
            : this(id, streamRepoMap, null, null, null, true)
        {
        }

        public LocksSearchData(String id, IDictionary<String, String> streamRepoMap, IList<String> fileIds) 
            : this(id, streamRepoMap)
        {
            // Overwrites the null set by the chained constructor; assigning a readonly field is
            // allowed here because this is still a constructor body.
            this.fileIds = fileIds;
        }

        public String Description { get { return id; } }

        public ObservableCollection<ISearchResultObject> SearchEntries { get { return resultCollection; } }

        /// <summary>
        /// Runs synchronously on the caller's thread and reports 110 units of work, 10 at once and
        /// 100 given to the repository fetch; the cache path reports no further progress.
        /// </summary>
        public void Compute(IProgressMonitor topMonitor)
        {
            IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUILibraryResources.FetchingLocksSets, 110);
            monitor.Worked(10);

            if (showFlowTargetLocks)
            {
                // GetFlowTargetLocks always returns a list, so on this path the collection is
                // always cleared, even when nothing matches.
                CreateResultCollection(GetFlowTargetLocks(fileIds));
            }
            else
            {
                LocksInfo locksInfo = GetLocks(repository, searchCriteria, new SubProgressMonitor(monitor, 100));

                // A null result, meaning no service or no lock list, leaves whatever rows were
                // already in the collection in place.
                if (locksInfo != null)
                {
                    CreateResultCollection(locksInfo.Locks, locksInfo.Keys);
                }
            }

            // Cancellation is checked only after the rows are built, not between the fetch and the
            // build.
            ProgressMonitorUtil.CheckCancel(monitor);

            monitor.Done();
        }

        /// <summary>
        /// Static and public so callers can fetch raw locks and names without building rows. The
        /// 110 units are split as 50 for the find call and 50 for the name lookups. It returns null
        /// when the REST service cannot be obtained or the server returns no workspace lock list.
        /// </summary>
        public static LocksInfo GetLocks(repo.ITeamRepository repository, ParmsLockSearchCriteria searchCriteria, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingLocksSets, 110);

            try
            {
                IScmRichClientRestService scmService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
                ProgressMonitorUtil.CheckCancel(monitor);

                if (scmService == null)
                {
                    // The finally block still closes the monitor on this early return.
                    return null;
                }

                ScmWorkspaceLocksResult result = scmService.postFindLocks(searchCriteria, new SubProgressMonitor(monitor, 50));
                ProgressMonitorUtil.CheckCancel(monitor);

                if (result == null || result.WorkspaceLocksList == null)
                {
                    return null;
                }

                // At this point result.WorkspaceLocksList is known to be non-null, which
                // GetQueryArguments relies on when it calls ToArray.
                return GetLocksDetails(result, repository, new SubProgressMonitor(monitor, 50));
            }
            finally
            {
                // Runs on every exit, including the null returns and any exception from the
                // service call or a cancel check.
                monitor.Done();
            }
        }

        /// <summary>
        /// Resolves display names in four stages: file paths, workspace details, components and
        /// contributors. All names go into one shared map, with file names filled first.
        /// </summary>
        private static LocksInfo GetLocksDetails(ScmWorkspaceLocksResult locks, repo.ITeamRepository repository, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingLocksSets, 470);

                // One map for every id kind; each Fill method skips ids already present, so the
                // first stage to name an id wins.
                IDictionary<String, String> dictionary = new Dictionary<String, String>();
                IScmRichClientRestService scmService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
                monitor.Worked(10);

                List<String> workspaces;
                List<String> components;
                List<String> contributors;
                // Flattens the lock tree into one path query per component with locks, plus
                // de-duplicated workspace, component and contributor id lists; the out lists are
                // never null.
                List<ParmsGetPaths> queryArgs = GetQueryArguments(locks.WorkspaceLocksList.ToArray(), out workspaces, out components, out contributors);
                monitor.Worked(10);

                if (queryArgs.Count > 0)
                {
                    // The path queries share 100 units; for example, 3 queries get 100 / 3 = 33
                    // each through integer division.
                    int workAmount = 100 / queryArgs.Count;

                    foreach (ParmsGetPaths parms in queryArgs)
                    {
                        FillFileKeyMap(scmService.postGetVersionablePaths(parms, new SubProgressMonitor(monitor, workAmount)), dictionary);
                        monitor.Worked(workAmount);
                    }
                }

                if (workspaces != null && workspaces.Count > 0)
                {
                    List<QueryWorkspace> queryWorkspaces = new List<QueryWorkspace>(workspaces.Count);
                    foreach (String workspace in workspaces) 
                    {
                        // Every workspace is looked up in the same repository, identified by its
                        // URI.
                        queryWorkspaces.Add(new QueryWorkspace(repository.ConnectionInfo.RepositoryURI, workspace, false, false));
                    }

                    FillWorkspaceKeyMap(FilesystemClient.DefaultInstance.GetWorkspaceDetails(queryWorkspaces, new SubProgressMonitor(monitor, 100)), dictionary);
                }

                if (components != null && components.Count > 0)
                {
                    FillComponentKeyMap(scmService.postGetComponents2(new ParmsGetComponents() { componentItemIds = components.ToArray() }, new SubProgressMonitor(monitor, 100)), dictionary);
                }

                if (contributors != null && contributors.Count > 0)
                {
                    FillContributorKeyMap(scmService.getContributors(new ParmsGetContributors() { contributorItemIds = contributors.ToArray() }, new SubProgressMonitor(monitor, 100)), dictionary);
                }

                // Pairs an array copy of the lock list with the name map; ids that were never
                // resolved are simply absent from the map.
                return new LocksInfo((locks != null && locks.WorkspaceLocksList != null) ? locks.WorkspaceLocksList.ToArray() : null, dictionary);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Adds workspace id to name entries, skipping null entries and ids already in the map; a
        /// null list adds nothing.
        /// </summary>
        private static void FillWorkspaceKeyMap(IEnumerable<com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO> workspaces, IDictionary<String, String> dictionary)
        {
            if (workspaces != null) 
            {
                foreach (com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspace in workspaces)
                {
                    if (workspace != null && !dictionary.ContainsKey(workspace.ItemId))
                    {
                        dictionary[workspace.ItemId] = workspace.Name;
                    }
                }            
            }
        }

        /// <summary>
        /// Same rule for contributors: the first name seen for an id is kept, and a null list or
        /// null inner list adds nothing.
        /// </summary>
        private static void FillContributorKeyMap(ScmContributorList contributors, IDictionary<String, String> dictionary)
        {
            if (contributors != null && contributors.Contributors != null)
            {
                foreach (ScmContributor contributor in contributors.Contributors)
                {
                    if (!dictionary.ContainsKey(contributor.ItemId))
                    {
                        dictionary[contributor.ItemId] = contributor.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for components, using each component's ItemId as the key.
        /// </summary>
        private static void FillComponentKeyMap(ScmComponent2List components, IDictionary<String, String> dictionary)
        {
            if (components != null && components.Components != null)
            {
                foreach (ScmComponent component in components.Components)
                {
                    if (!dictionary.ContainsKey(component.ItemId))
                    {
                        dictionary[component.ItemId] = component.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Names a file by the last segment of its path. For example, segments ["src", "ui",
        /// "Main.cs"] give "Main.cs".
        /// </summary>
        private static void FillFileKeyMap(ScmVersionablePathList result, IDictionary<String, String> dictionary)
        {
            if (result != null && result.Paths != null)
            {
                foreach (ScmVersionablePath scmPath in result.Paths.Where(scmPath =>
                {
                    // Skips paths with no versionable, no segments or an empty last segment, and
                    // ids already named, so a later path never replaces an earlier name.
                    return (scmPath.Versionable != null &&
                            scmPath.Segments != null &&
                            scmPath.Segments.Length > 0 &&
                            !String.IsNullOrEmpty(scmPath.Segments[scmPath.Segments.Length - 1]) &&
                            !dictionary.ContainsKey(scmPath.Versionable.ItemId));
                }))
                {
                    dictionary[scmPath.Versionable.ItemId] = scmPath.Segments[scmPath.Segments.Length - 1];
                }
            }
        }

        /// <summary>
        /// Walks workspace, then component, then contributor, then file. It builds one
        /// ParmsGetPaths per workspace component that has contributor locks, listing every locked
        /// file of every contributor under that component. Workspace, component and contributor ids
        /// are kept unique with List.Contains, which is a linear scan. File ids are not
        /// de-duplicated within a query.
        /// </summary>
        private static List<ParmsGetPaths> GetQueryArguments(ScmWorkspaceLocks[] locks, out List<String> workspaces, out List<String> components, out List<String> contributors)
        {
            List<ParmsGetPaths> result = new List<ParmsGetPaths>();
            workspaces = new List<String>();
            components = new List<String>();
            contributors = new List<String>();

            if (locks != null)
            {
                for (int i = 0; i < locks.Length; i++)
                {
                    ScmWorkspaceLocks wsLocks = locks[i];

                    // Reads Workspace.ItemId with no null check, so each lock entry must carry a
                    // workspace.
                    if (!workspaces.Contains(wsLocks.Workspace.ItemId))
                    {
                        workspaces.Add(wsLocks.Workspace.ItemId);
                    }

                    if (wsLocks.ComponentLocks != null)
                    {
                        foreach (ScmComponentLocks compLocks in wsLocks.ComponentLocks)
                        {
                            if (!components.Contains(compLocks.Component.ItemId))
                            {
                                components.Add(compLocks.Component.ItemId);
                            }

                            if (compLocks.ContributorLocks != null)
                            {
                                // Paths are requested in the context of the owning workspace and
                                // component, so names reflect that workspace's view of the file.
                                ParmsGetPaths args = new ParmsGetPaths();
                                args.contextItemNamespace = "com.ibm.team.scm";
                                args.contextItemType = "Workspace";
                                args.contextItemId = wsLocks.Workspace.ItemId;
                                args.componentItemId = compLocks.Component.ItemId;

                                List<String> itemNamespaces = new List<String>();
                                List<String> itemTypes = new List<String>();
                                List<String> itemIds = new List<String>();

                                foreach (ScmContributorLocks contLocks in compLocks.ContributorLocks)
                                {
                                    if (!contributors.Contains(contLocks.Contributor.ItemId))
                                    {
                                        contributors.Add(contLocks.Contributor.ItemId);
                                    }

                                    if (contLocks.Versionables != null)
                                    {
                                        foreach (IVersionableHandle versionable in contLocks.Versionables)
                                        {
                                            // The three lists grow together, so index i in each
                                            // describes the same file.
                                            itemNamespaces.Add("com.ibm.team.filesystem");
                                            itemTypes.Add("FileItem");
                                            itemIds.Add(versionable.ItemId);
                                        }
                                    }
                                }

                                args.versionableItemNamespaces = itemNamespaces.ToArray();
                                args.versionableItemTypes = itemTypes.ToArray();
                                args.versionableItemIds = itemIds.ToArray();

                                // Added even if no contributor had versionables, giving a query
                                // with empty id arrays.
                                result.Add(args);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps cache keys whose FileId is in fileIds (all keys when fileIds is null). It looks up
        /// each key's info and drops keys the cache returns null for. The cache singleton is read
        /// twice, once for keys and once per key, so the two reads are not done as one snapshot.
        /// </summary>
        private static List<LockedResourcesCache.LockedResourcesInfo> GetFlowTargetLocks(IList<String> fileIds)
        {
            LockedResourcesCache lockCache = LockedResourcesCache.Instance;
            List<LockedResourcesCache.LockedResourcesInfo> locks = new List<LockedResourcesCache.LockedResourcesInfo>(lockCache.AllLockedResourcesKeys.Count);
            
            locks.AddRange(lockCache.AllLockedResourcesKeys
                    .Where(lockedResourcesKey =>
                    {
                        return (fileIds == null || fileIds.Contains(lockedResourcesKey.FileId));
                    })
                    .Select(lockedResourcesKey =>
                    {
                        LockedResourcesCache.LockedResourcesInfo info = lockCache.GetLockInfo(lockedResourcesKey);
                        return info;
                    })
                    .Where(info =>
                    {
                        return (info != null);
                    }));
            
            return locks;
        }

        /// <summary>
        /// Builds one row per cached lock. A row is still added when its stream has no known
        /// repository URL, but its wrapper is then null and its RepositoryURL is null or empty.
        /// </summary>
        private void CreateResultCollection(IEnumerable<LockedResourcesCache.LockedResourcesInfo> locks)
        {
            if (locks != null) 
            {
                resultCollection.Clear();

                foreach (LockedResourcesCache.LockedResourcesInfo lockInfo in locks)
                {
                    String testRepoURI = GetRepoURL(lockInfo.StreamId);
                    LockWrapper wrapper = null;
                    if (!String.IsNullOrEmpty(testRepoURI))
                    {
                        wrapper = new LockWrapper(testRepoURI, lockInfo.FileId, lockInfo.FileName, lockInfo.ComponentId, lockInfo.StreamId, lockInfo.ContributorId);
                    }

                    // Display names come straight from the cache entry; only the file name is
                    // stripped of control characters.
                    LocksViewObject obj =
                        new LocksViewObject(wrapper, testRepoURI)
                        {
                            Name = LabelUtil.RemoveControlCharacters(lockInfo.FileName),
                            Component = lockInfo.ComponentName,
                            Owner = lockInfo.ContributorName,
                            Stream = lockInfo.StreamName
                        };

                    resultCollection.Add(obj);
                }            
            }
        }

        /// <summary>
        /// Returns null when the map is null or lacks the id, because TryGetValue sets the out
        /// value to its default on a miss.
        /// </summary>
        private String GetRepoURL(String id)
        {
            String repoURL = null;

            // If we can't find the repo URL then just return null
            if (streamRepoMap != null)
            {
                streamRepoMap.TryGetValue(id, out repoURL);
            }

            return repoURL;
        }

        /// <summary>
        /// Builds one row per locked versionable, walking the same tree shape as GetQueryArguments
        /// and skipping null sub-lists. All rows share rURL, and keys must be non-null.
        /// </summary>
        private void CreateResultCollection(ScmWorkspaceLocks[] result, IDictionary<String, String> keys)
        {
            if (result != null)
            {
                resultCollection.Clear();

                for (int i = 0; i < result.Length; i++)
                {
                    ScmWorkspaceLocks wsLocks = result[i];

                    if (wsLocks.ComponentLocks != null)
                    {
                        foreach (ScmComponentLocks compLocks in wsLocks.ComponentLocks)
                        {
                            if (compLocks.ContributorLocks != null)
                            {
                                foreach (ScmContributorLocks contLocks in compLocks.ContributorLocks)
                                {
                                    if (contLocks.Versionables != null)
                                    {
                                        foreach (IVersionableHandle versionable in contLocks.Versionables)
                                        {
                                            // Every id for the wrapper comes from the lock tree,
                                            // so it does not depend on whether name lookups
                                            // succeeded.
                                            LockWrapper wrapper = new LockWrapper(
                                                rURL, 
                                                versionable.ItemId, 
                                                versionable.ItemId, 
                                                compLocks.Component.ItemId, 
                                                wsLocks.Workspace.ItemId, 
                                                contLocks.Contributor.ItemId);

                                            String wsName;
                                            // Each of the four names falls back to the localized
                                            // Unknown text when its id is missing from keys.
                                            if (!keys.TryGetValue(wsLocks.Workspace.ItemId, out wsName))
                                            {
                                                wsName = FilesystemUILibraryResources.Unknown;
                                            }
                                            String compName;
                                            if (!keys.TryGetValue(compLocks.Component.ItemId, out compName))
                                            {
                                                compName = FilesystemUILibraryResources.Unknown;
                                            }
                                            String contName;
                                            if (!keys.TryGetValue(contLocks.Contributor.ItemId, out contName))
                                            {
                                                contName = FilesystemUILibraryResources.Unknown;
                                            }
                                            String versName;
                                            if (!keys.TryGetValue(versionable.ItemId, out versName))
                                            {
                                                versName = FilesystemUILibraryResources.Unknown;
                                            }

                                            LocksViewObject obj =
                                                new LocksViewObject(wrapper, rURL)
                                                {
                                                    Name = LabelUtil.RemoveControlCharacters(versName),
                                                    Component = compName,
                                                    Owner = contName,
                                                    Stream = wsName,
                                                };

                                            resultCollection.Add(obj);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries the result of GetLocks; Locks may be null and Keys is the shared id-to-name map.
        /// </summary>
        public class LocksInfo
        {
            public ScmWorkspaceLocks[] Locks { get; private set; }

            public IDictionary<String, String> Keys { get; private set; }

            public LocksInfo(ScmWorkspaceLocks[] locks, IDictionary<String, String> keys) 
            {
                this.Locks = locks;
                this.Keys = keys;
            }
        }
    }
}
