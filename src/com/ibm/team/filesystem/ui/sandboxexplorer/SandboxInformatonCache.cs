/*
 * Keeps one lazily created, process-wide cache of sandbox state for the explorer UI. It holds
 * per-path sync flags, locked and ignored paths, versionable-to-path mappings, structural change
 * hints and per-component change set summaries. The private constructor subscribes to the sync and
 * filesystem mediators, so the cache fills only through their events. A sync view event rebuilds
 * the path flags from scratch, diffs them against the previous set and publishes refresh,
 * conflict, incoming and auto check-in notifications; a sync status event recomputes locks; a
 * disconnect clears the path, move, structural and lock caches. Folder queries merge a folder's
 * own entry, server resource properties and the entries of everything beneath it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.ui.resources;
using  com.ibm.team.foundation.core.operationrunner;
using  com.ibm.team.foundation.core.io;
using  com.ibm.team.RTC.NET.diagnostic;

namespace  com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Sealed with a private constructor, so the instance DefaultInstance creates is the one used.
    /// Its public list and dictionary fields are read and replaced directly by other code. Lock,
    /// ignore and auto check-in updates each take their own lock object, while the sync view
    /// rebuild takes none.
    /// </summary>
    public sealed class SandboxInformatonCache
    {
        /// <summary>
        /// Guards lazy creation in DefaultInstance; being public and static, other code can lock on
        /// it as well.
        /// </summary>
        public static object lockClass = new object();
        /// <summary>
        /// Stays null until the first DefaultInstance access, so no mediator subscriptions exist
        /// before that point.
        /// </summary>
        private static SandboxInformatonCache instance = null;

        /// <summary>
        /// Full paths of locked items as the status handler last computed them. The handler
        /// compares this list with the fresh lock list to find locks that appeared or vanished,
        /// then replaces it as a whole. Lookups use List.Contains, so matching is ordinal and
        /// case-sensitive, unlike the case-insensitive dictionaries below.
        /// </summary>
        public List<string> LockedItemsCache = new List<string>();
        /// <summary>
        /// Full paths found under folders whose ignore file changed, as UpdateIgnoredResources last
        /// computed them; that method replaces it after each completed run for a non-empty sandbox.
        /// </summary>
        public List<string> IgnoredItemsCache = new List<string>();
        /// <summary>
        /// Versionable id to a former full path, filled by AddProspectiveMoveVictims. The outgoing
        /// pass reads it to give a deleted item with no sandbox path a location, and to list a
        /// moved item's old location as a move victim. Keys compare case-insensitively.
        /// </summary>
        public Dictionary<string, string> MovedItemsCache = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Paths of incoming-added folders that ProcessAddedFoldersIfNeeded found in the sandbox;
        /// cleared at the start of each sync view rebuild and on disconnect.
        /// </summary>
        public List<string> AcceptedFoldersCache = new List<string>();
        /// <summary>
        /// Parent folder path to the first unresolved addition or deletion seen in it during a
        /// rebuild; later changes in the same folder do not replace that entry.
        /// </summary>
        public Dictionary<string, ChildHierarchicalChangeInformation> StructurallyUnresolvedFoldersCache = new Dictionary<string, ChildHierarchicalChangeInformation>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Versionable id to resolved full path. It survives rebuilds, so known items skip the
        /// sandbox search, and only a disconnect clears it. When an item's original path was moved,
        /// the entry is rewritten to the moved path.
        /// </summary>
        public Dictionary<string, string> FullPathsByVersionableCache = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Parent folder paths touched by structural changes; after the component loop each gets a
        /// full aggregated sync entry.
        /// </summary>
        public List<string> FolderUpdates = new List<string>();
        /// <summary>
        /// Active outgoing change sets grouped by component and workspace. Each rebuild replaces
        /// the whole dictionary instead of editing it in place.
        /// </summary>
        public Dictionary<ChangeSetKey, List<ChangesetInfo>> ChangesetInformationCache = new Dictionary<ChangeSetKey, List<ChangesetInfo>>();
        /// <summary>
        /// Incoming folder additions waiting for a sandbox lookup, by versionable id. An entry
        /// leaves only when ProcessAddedFoldersIfNeeded finds the folder, so folders not yet on
        /// disk are retried on later rebuilds. Neither the rebuild nor the disconnect handler
        /// clears it.
        /// </summary>
        public Dictionary<string, FilesystemClient.VersionableSearchTuple> PotentialAcceptedFolders = new Dictionary<string, FilesystemClient.VersionableSearchTuple>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Raised with statusUpdate true after a scheduled update that flags ignored resources, and
        /// with false after a sync view rebuild.
        /// </summary>
        public event EventHandler<SandboxCacheEventArgs> SandboxCacheUpdated;

        /// <summary>
        /// Raises SandboxCacheUpdated synchronously on the caller's thread; with no subscribers
        /// nothing happens.
        /// </summary>
        public void OnSandboxCacheUpdated(bool statusUpdate)
        {
            if (SandboxCacheUpdated != null) SandboxCacheUpdated(this, new SandboxCacheEventArgs(statusUpdate));
        }

        /// <summary>
        /// Records how a child item changed within a parent. In AddedDeletedChildInformationById
        /// one instance can be stored under both the before and after parent ids of a move, so
        /// setting FullPath through one key changes what the other key sees.
        /// </summary>
        public class ChildHierarchicalChangeInformation
        {
            public bool Added { get; set; }
            public bool Removed { get; set; }
            public bool Incoming { get; set; }
            public bool Outgoing { get; set; }
            public bool Moved { get; set; }
            /// <summary>
            /// Path of the parent folder, set later by FillupStructurallyChangedPaths once the
            /// sandbox search resolves it. It stays empty until then, and deep-structure checks
            /// skip entries whose path is empty.
            /// </summary>
            public String FullPath;
            public ChildHierarchicalChangeInformation()
            {
                Added = false;
                Removed = false;
                Incoming = false;
                Outgoing = false;
                Moved = false;
                FullPath = string.Empty;
            }
        }

        /// <summary>
        /// Paths whose sync entry differs between the previous and the current rebuild; exposed
        /// through CacheUpdates and cleared at the start of each rebuild.
        /// </summary>
        private List<string> cacheUpdates = new List<string>();
        /// <summary>
        /// Serializes lock-status recomputation, so two status events cannot interleave their reads
        /// and their replacement of LockedItemsCache.
        /// </summary>
        private object lockStatusLock = new object();
        /// <summary>
        /// Serializes ignore recomputation in UpdateIgnoredResources, so IgnoredItemsCache is
        /// compared and replaced by one run at a time.
        /// </summary>
        private object ignoredStatusLock = new object();

        /// <summary>
        /// Old locations of moved items gathered during a rebuild, exposed through MoveVictims.
        /// Entries are appended without checks, so a path can appear more than once.
        /// </summary>
        private List<string> moveVictims = new List<string>();
        /// <summary>
        /// Parent folder item id to the change information of a child added, deleted or moved under
        /// it. Keys compare ordinally, and the first entry per parent wins. For example, an
        /// outgoing entry keeps a later incoming one for the same parent from being stored. The
        /// folder queries read their Incoming and Outgoing flags from here.
        /// </summary>
        private Dictionary<string, ChildHierarchicalChangeInformation> AddedDeletedChildInformationById = new Dictionary<string, ChildHierarchicalChangeInformation>();
        /// <summary>
        /// Current per-path sync flags, keyed case-insensitively. A rebuild fills a new dictionary
        /// and diffs it against this one, then clears this one and swaps the new one in.
        /// </summary>
        private Dictionary<string, SandboxItemSyncInfo> syncInfos = new Dictionary<string, SandboxItemSyncInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Guards the auto check-in delegate field; the event accessors, the add and remove helpers
        /// and the invocation snapshot all take it.
        /// </summary>
        private readonly object _autoCheckinEventLock;
        /// <summary>
        /// Backing delegate for AutoCheckinChanges, kept as an explicit field so subscription
        /// changes and raising can share one lock.
        /// </summary>
        private EventHandler<AutoCheckinEventArgs> _autoCheckinChanges;

        /// <summary>
        /// Wires the cache to the mediators' default instances. The handlers then run on whatever
        /// thread raises those events.
        /// </summary>
        private SandboxInformatonCache()
        {
            SyncEventsMediator.DefaultInstance.SyncViewEvent += new SyncEventsMediator.SyncViewHandler(SyncViewEventHandler);
            SyncEventsMediator.DefaultInstance.SyncStatusEvent += new SyncEventsMediator.SyncStatusHandler(SyncStatusEventHandler);
            SyncEventsMediator.DefaultInstance.ScheduledUpdatesEvent += new SyncEventsMediator.ScheduledUpdatesHandler(SyncStatusUpdateEventHandler);
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += new EventHandler<SandboxEventArgs>(DefaultInstance_SandboxDisconnected);
            this._autoCheckinEventLock = new object();
        }

        /// <summary>
        /// On disconnect, drops versionable paths, move hints, structural and accepted-folder
        /// state, and locks. syncInfos, IgnoredItemsCache, ChangesetInformationCache and
        /// PotentialAcceptedFolders are left as they are, and no cache update event is raised.
        /// </summary>
        private void DefaultInstance_SandboxDisconnected(object sender, SandboxEventArgs e)
        {
            FullPathsByVersionableCache.Clear();
            MovedItemsCache.Clear();
            ClearSyncViewCache();
            ClearSyncStatusCache();
        }

        /// <summary>
        /// A scheduled update matters here only when it flags ignored resources; in that case
        /// listeners get a status-only cache update.
        /// </summary>
        private void SyncStatusUpdateEventHandler(Object o, SyncEventsMediator.ScheduledUpdatesEventArgs e)
        {
            if (e.IgnoredResources)
            {
                this.OnSandboxCacheUpdated(true);
            }
        }

        /// <summary>
        /// Recomputes locked items and refreshes the affected views. The work runs through an
        /// OperationRunner with a hidden progress viewer, under lockStatusLock. Progress is split
        /// as 2 units up front, 2 for the lock query, 6 for the folder refresh, 6 for the item
        /// refresh and 2 at the end.
        /// </summary>
        private void SyncStatusEventHandler(Object o, SyncEventsMediator.SyncStatusEventArgs e)
        {
            // A fresh runner for each event; the delegate's input argument is an unused
            // placeholder object.
            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
            runner.Run(delegate(Object input, IProgressMonitor monitor)
            {
                lock (lockStatusLock)
                {
                    // BeginWork wraps the incoming monitor in a 15-unit task, and the finally
                    // block reports the closing units and calls Done even if a step inside throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.REFRESH_LOCAL_CHANGES_MESSAGE, 15);
                    try
                    {
                        monitor.Worked(2);
                        // Folders here are deduplicated with ResilientPath.Equals by a linear
                        // scan, so the cost grows with the number of locks times the number of
                        // distinct folders.
                        List<string> pathsToRefreshFolders = new List<string>(); //Collect dirs of all the items which are locked or ignored
                        List<string> lockedItems = new List<string>();
                        // When locks are not being updated, lockedItems keeps the previously
                        // cached locks, so the lock cache is left as it was.
                        if (e.updateLocks)
                        {
                            //Get the locks.
                            LockedShareableDTO[] lockedItemsList = FilesystemClient.DefaultInstance.GetLockedResources(FilesystemClient.DefaultInstance.CurrentSandbox, new SubProgressMonitor(monitor, 2)).LockedShareables;
                            // A null or empty lock result leaves lockedItems empty, so every
                            // cached lock counts as removed below and gets refreshed.
                            if (lockedItemsList != null && lockedItemsList.Length > 0)
                            {
                                foreach (LockedShareableDTO item in lockedItemsList)
                                {
                                    // Example: if the sandbox path is C:\s and the resource path
                                    // is a\b.txt, the locked item is C:\s\a\b.txt, and folder
                                    // C:\s\a is queued unless an equal folder is already listed.
                                    String fullPathOfLockedItem = ResilientPath.Combine(item.LockedShareable.SandboxPath, PathUtil.GetResourcePath(item.LockedShareable.RelativePath));
                                    lockedItems.Add(fullPathOfLockedItem);
                                    String dir = ResilientPath.GetDirectoryName(fullPathOfLockedItem);
                                    if (dir != null)
                                    {
                                        bool valueAlreadyExists = false;
                                        foreach (String s in pathsToRefreshFolders)
                                        {
                                            if (ResilientPath.Equals(s, dir))
                                            {
                                                valueAlreadyExists = true;
                                                break;
                                            }
                                        }
                                        if (!valueAlreadyExists) pathsToRefreshFolders.Add(dir);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Because of this copy, the diff below finds nothing to refresh, and
                            // only folder refreshes run.
                            lockedItems.AddRange(this.LockedItemsCache);
                        }

                        // Ignored resource entries are appended as given, without the duplicate
                        // check used for lock folders.
                        if (e.ignoredResources != null)
                        {
                            pathsToRefreshFolders.AddRange(e.ignoredResources);
                        }

                        // Folders of the locks cached before this run are queued too, so a folder
                        // whose item lost its lock is still redrawn. This local list is separate
                        // from the field of the same name.
                        List<string> cacheUpdates = new List<string>();
                        cacheUpdates.AddRange(this.LockedItemsCache);
                        foreach (String s in cacheUpdates)
                        {
                            String dir = ResilientPath.GetDirectoryName(s);
                            bool valueAlreadyExists = false;
                            foreach (String ss in pathsToRefreshFolders)
                            {
                                if (ResilientPath.Equals(ss, dir))
                                {
                                    valueAlreadyExists = true;
                                    break;
                                }
                            }
                            if (!valueAlreadyExists) pathsToRefreshFolders.Add(dir);
                        }

                        // Folder refresh runs before item refresh and before the cache is
                        // replaced, so handlers of either event still see the previous
                        // LockedItemsCache.
                        if (pathsToRefreshFolders.Count > 0)
                        {
                            SandboxExplorerEventMediator.DefaultInstance.OnRefreshFolders(this, SyncCache.Instance.CurrentSandbox, pathsToRefreshFolders,
                                                                                                       new SubProgressMonitor(monitor, 6));
                        }

                        //Fire events for the changed/modified items
                        List<string> itemsToBeRefreshed = new List<string>();
                        // The items to refresh are the symmetric difference of new and cached
                        // locks. Example: cache {A, B} and fresh {B, C} give C from this loop and
                        // A from the next one, while B is left alone.
                        foreach (string sh in lockedItems)
                        {
                            if (!this.LockedItemsCache.Contains(sh))
                            {
                                itemsToBeRefreshed.Add(sh);
                            }
                        }
                        foreach (string item in this.LockedItemsCache)
                        {
                            if (!lockedItems.Contains(item))
                            {
                                //The Lock has been removed from a file.
                                itemsToBeRefreshed.Add(item);
                            }
                        }

                        if (itemsToBeRefreshed.Count > 0)
                        {
                            SandboxExplorerEventMediator.DefaultInstance.OnRefreshItems(this, SyncCache.Instance.CurrentSandbox, itemsToBeRefreshed, new SubProgressMonitor(monitor, 6));
                        }

                        // Replaced instead of edited, so code still holding the old list reference
                        // keeps the old contents.
                        this.LockedItemsCache = lockedItems;

                        return null;
                    }
                    finally
                    {
                        monitor.Worked(2);
                        monitor.Done();
                    }
                }
            }, new Object(), null);
        }

        /// <summary>
        /// Rebuilds all per-path sync state from a sync view. First it clears the per-view caches,
        /// then walks each workspace and component collecting unresolved changes, conflicts, local
        /// conflicts, and outgoing and incoming change sets, resolving unknown paths in batches
        /// with FindShareablesInSandbox. It then settles accepted and structurally changed folders,
        /// diffs against the previous entries, swaps them in and raises events. With a null view or
        /// workspace array the caches are cleared and nothing is raised.
        /// </summary>
        private void SyncViewEventHandler(Object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            SyncViewDTO syncView = e.SyncViewDTO;
            // Sandbox root that the relative change paths in the view are combined with to form
            // the cache's full-path keys.
            String cfa = e.CFA;
            // Original full path to current full path for unresolved local changes whose original
            // path differs. Later path lookups consult it, so a conflict or change set item found
            // at its old location is recorded at its new one. Example: cfa C:\s, Path b/x.txt and
            // OriginalPath a/x.txt map C:\s\a\x.txt to C:\s\b\x.txt.
            Dictionary<String, String> tempPaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            //clear all the older information collected for this sync view. We are gonna update the cache completely.
            ClearSyncViewCache();
            // The new entries. The field this.syncInfos still holds the previous rebuild's entries
            // until the swap near the end, and the diff needs both.
            Dictionary<string, SandboxItemSyncInfo> syncInfos = new Dictionary<string, SandboxItemSyncInfo>(StringComparer.OrdinalIgnoreCase);
            Dictionary<ChangeSetKey, List<ChangesetInfo>> changesetInfos = new Dictionary<ChangeSetKey, List<ChangesetInfo>>();
            // Unresolved local changes other than additions, by full path, handed to auto check-in
            // subscribers at the end; a later change for the same path replaces the earlier one.
            Dictionary<string, UnresolvedFileSyncInfo> changesThatCanBeAutoCheckedIn = new Dictionary<string, UnresolvedFileSyncInfo>(StringComparer.OrdinalIgnoreCase);
            if (syncView != null && syncView.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
                {
                    if (workspace.Components != null)
                    {
                        foreach (ComponentSyncDTO component in workspace.Components)
                        {
                            //Process Unresolved stuff
                            if (component.Unresolved != null)
                            {
                                // Each unresolved folder contributes local changes, then
                                // conflicts, then local conflicts, in that order, so tempPaths
                                // entries from local changes of this folder are known before its
                                // conflicts are placed.
                                foreach (UnresolvedFolderSyncDTO unresolvedFolder in component.Unresolved)
                                {
                                    //Processing all local changes
                                    if (unresolvedFolder.LocalChanges != null)
                                    {
                                        foreach (LocalChangeSyncDTO localChange in unresolvedFolder.LocalChanges)
                                        {
                                            // Separators are normalized to the platform one before
                                            // ResilientPath processing, so a/b and a\b give the
                                            // same key, and the dictionary keys also ignore case.
                                            String path = ResilientPath.GetResilientPath(localChange.Path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
                                            String fullpath = ResilientPath.Combine(cfa, path);
                                            bool isFile = FilesystemClient.IsFile(localChange);
                                            bool isSymLink = FilesystemClient.IsSymLink(localChange);
                                            bool isAddition = localChange.AdditionType;
                                            bool isDeletion = localChange.DeletionType;
                                            bool isMove = localChange.MoveType;

                                            //Some unresolved changes are children of unresolved folders and hence may not have been tracked.
                                            //We need to ensure that the folder containing these children are tracked so that the UI decorators show them properly.
                                            if (syncInfos.ContainsKey(fullpath))
                                            {
                                                syncInfos[fullpath].Unresolved = true;
                                            }
                                            else
                                            {
                                                SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
                                                sis.Unresolved = true;
                                                syncInfos.Add(fullpath, sis);
                                                // Move data is recorded only when the path is first
                                                // seen. The original and current paths are compared
                                                // ordinally and case-sensitively, so a rename that
                                                // changes only letter case also counts.
                                                if (localChange.OriginalPath != null && !String.Equals(localChange.OriginalPath, localChange.Path))
                                                {
                                                    String origPath = ResilientPath.GetResilientPath(localChange.OriginalPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
                                                    String origFullPath = ResilientPath.Combine(cfa, origPath);
                                                    if (!tempPaths.ContainsKey(origFullPath))
                                                    {
                                                        tempPaths.Add(origFullPath, fullpath);
                                                    }
                                                    else
                                                    {
                                                        tempPaths[origFullPath] = fullpath;
                                                    }
                                                    // The original location is also kept as a move
                                                    // victim for decoration. Moved copies the change's
                                                    // move flag, which can be false for a path change
                                                    // not marked as a move.
                                                    moveVictims.Add(origFullPath);
                                                    syncInfos[fullpath].Moved = localChange.MoveType;
                                                }
                                            }

                                            //Set up the structural changes
                                            if (isAddition || isDeletion)
                                            {
                                                // The changed item's parent folder is marked. Only
                                                // the first addition or deletion per folder is kept,
                                                // because existing keys are not overwritten.
                                                String parentDir = ResilientPath.GetDirectoryName(fullpath);
                                                ChildHierarchicalChangeInformation child = new ChildHierarchicalChangeInformation();
                                                child.Added = isAddition;
                                                child.Removed = isDeletion;
                                                if (!StructurallyUnresolvedFoldersCache.ContainsKey(parentDir))
                                                {
                                                    StructurallyUnresolvedFoldersCache.Add(parentDir, child);
                                                }
                                            }

                                            // Snapshot of the local change together with its
                                            // workspace, component and repository, for auto
                                            // check-in handlers.
                                            UnresolvedFileSyncInfo ufsi = new UnresolvedFileSyncInfo
                                            {
                                                added = localChange.AdditionType,
                                                deleted = localChange.DeletionType,
                                                moved = localChange.MoveType,
                                                originalPath = localChange.OriginalPath,
                                                resultingPath = localChange.ResultingPath,
                                                path = localChange.Path,
                                                sandboxPath = localChange.SandboxPath,
                                                versionId = localChange.TargetVersionableItemId,
                                                versionableItemType = localChange.VersionableItemType,
                                                workspaceItemId = workspace.WorkspaceItemId,
                                                componentItemId = component.ComponentItemId,
                                                repositoryUrl = workspace.RepositoryUrl
                                            };

                                            // Additions are left out of the auto check-in set;
                                            // every other local change, including deletions and
                                            // moves, is offered.
                                            if (!isAddition)
                                            {
                                                changesThatCanBeAutoCheckedIn[fullpath] = ufsi;
                                            }
                                            // Added and Deleted are overwritten by the latest
                                            // local change for this path, while Unresolved and
                                            // Moved keep what earlier steps set.
                                            syncInfos[fullpath].Added = isAddition;
                                            syncInfos[fullpath].Deleted = isDeletion;
                                        }
                                    }

                                    //Process all conflicts
                                    if (unresolvedFolder.Conflicts != null)
                                    {
                                        // Conflicts whose versionable path is not cached are
                                        // queued in two parallel lists; the search result at index
                                        // i is read as the path of conflictList[i].
                                        List<FilesystemClient.VersionableSearchTuple> versionableList = new List<FilesystemClient.VersionableSearchTuple>();
                                        List<ConflictSyncDTO> conflictList = new List<ConflictSyncDTO>();
                                        foreach (ConflictSyncDTO conflict in unresolvedFolder.Conflicts)
                                        {
                                            String versionID = conflict.VersionableItemId;
                                            // A known versionable reuses its cached path,
                                            // redirected through tempPaths, with no server search.
                                            if (!FullPathsByVersionableCache.ContainsKey(versionID))
                                            {
                                                FilesystemClient.VersionableSearchTuple versionableTuple =
                                                    new FilesystemClient.VersionableSearchTuple(workspace.RepositoryUrl,
                                                                                                workspace.WorkspaceItemId,
                                                                                                component.ComponentItemId, versionID, conflict.VersionableItemType);
                                                versionableList.Add(versionableTuple);
                                                conflictList.Add(conflict);
                                            }
                                            else
                                            {
                                                //Set the proper conflict information
                                                String pth = FullPathsByVersionableCache[versionID];
                                                if (tempPaths.ContainsKey(pth))
                                                {
                                                    pth = tempPaths[pth];
                                                }

                                                if (syncInfos.ContainsKey(pth))
                                                {
                                                    syncInfos[pth].Unresolved = true;
                                                    syncInfos[pth].Conflict = true;
                                                }
                                                else
                                                {
                                                    // A new entry gets only Conflict, while an existing
                                                    // entry is also marked Unresolved.
                                                    SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
                                                    sis.Conflict = true;
                                                    syncInfos.Add(pth, sis);
                                                }
                                                // The cache is rewritten with the redirected path,
                                                // so later lookups go straight to the current
                                                // location.
                                                FullPathsByVersionableCache[versionID] = pth;
                                            }
                                        }

                                        // A failed search is logged at warning level, and the
                                        // queued conflicts then get no entries in this rebuild.
                                        FilesystemClient.VersionableFullPath[] conflictedShareableDTOs = null;

                                        try
                                        {
                                            conflictedShareableDTOs = FilesystemClient.DefaultInstance.FindShareablesInSandbox(cfa, versionableList.ToArray(), new NullProgressMonitor());
                                        }
                                        catch (Exception e0)
                                        {
                                            conflictedShareableDTOs = null;
                                            RTCTrace.Msg(TraceLevel.Warning, "Unable to fetch data for versionables " + e0);
                                        }

                                        // A null slot means the versionable was not found in the
                                        // sandbox. A null normalized path is skipped as well, and
                                        // neither case stops the rest of the loop.
                                        if (conflictedShareableDTOs != null && conflictedShareableDTOs.Length > 0)
                                        {
                                            for (int i = 0; i < conflictList.Count; i++)
                                            {
                                                if (conflictedShareableDTOs[i] == null) continue;
                                                String pth = ResilientPath.GetResilientPath(conflictedShareableDTOs[i].FullPath.Replace(Path.AltDirectorySeparatorChar,
                                                                                                              Path.DirectorySeparatorChar));
                                                if (pth == null) continue;
                                                String versionID = conflictList[i].VersionableItemId;
                                                if (tempPaths.ContainsKey(pth))
                                                {
                                                    pth = tempPaths[pth];
                                                }
                                                if (syncInfos.ContainsKey(pth))
                                                {
                                                    syncInfos[pth].Unresolved = true;
                                                    syncInfos[pth].Conflict = true;
                                                }
                                                else
                                                {
                                                    SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
                                                    sis.Conflict = true;
                                                    syncInfos.Add(pth, sis);
                                                }
                                                FullPathsByVersionableCache[versionID] = pth;
                                            }
                                        }
                                    }

                                    //Process all local conflicts
                                    if (unresolvedFolder.LocalConflicts != null)
                                    {
                                        // Local conflicts follow the same cached-or-searched flow
                                        // as conflicts but set LocalConflict instead of Conflict.
                                        List<FilesystemClient.VersionableSearchTuple> versionableList = new List<FilesystemClient.VersionableSearchTuple>();
                                        List<LocalConflictSyncDTO> conflictList = new List<LocalConflictSyncDTO>();
                                        foreach (LocalConflictSyncDTO conflict in unresolvedFolder.LocalConflicts)
                                        {
                                            String versionID = conflict.VersionableItemId;
                                            if (!FullPathsByVersionableCache.ContainsKey(versionID))
                                            {
                                                FilesystemClient.VersionableSearchTuple versionableTuple =
                                                    new FilesystemClient.VersionableSearchTuple(workspace.RepositoryUrl,
                                                                                                workspace.WorkspaceItemId,
                                                                                                component.ComponentItemId, versionID, conflict.VersionableItemType);
                                                versionableList.Add(versionableTuple);
                                                conflictList.Add(conflict);
                                            }
                                            else
                                            {
                                                //Set the proper conflict information
                                                String pth = FullPathsByVersionableCache[versionID];
                                                if (tempPaths.ContainsKey(pth))
                                                {
                                                    pth = tempPaths[pth];
                                                }
                                                if (syncInfos.ContainsKey(pth))
                                                {
                                                    syncInfos[pth].Unresolved = true;
                                                    syncInfos[pth].LocalConflict = true;
                                                }
                                                else
                                                {
                                                    SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
                                                    sis.LocalConflict = true;
                                                    syncInfos.Add(pth, sis);
                                                }
                                                FullPathsByVersionableCache[versionID] = pth;
                                            }
                                        }

                                        FilesystemClient.VersionableFullPath[] conflictedLocalShareableDTOs = null;

                                        try
                                        {
                                            conflictedLocalShareableDTOs = FilesystemClient.DefaultInstance.FindShareablesInSandbox(cfa, versionableList.ToArray(), new NullProgressMonitor());
                                        }
                                        catch (Exception e0)
                                        {
                                            conflictedLocalShareableDTOs = null;
                                            RTCTrace.Msg(TraceLevel.Warning, "Unable to fetch data for versionables " + e0);
                                        }

                                        if (conflictedLocalShareableDTOs != null && conflictedLocalShareableDTOs.Length > 0)
                                        {
                                            for (int i = 0; i < conflictList.Count; i++)
                                            {
                                                if (conflictedLocalShareableDTOs[i] == null) continue;
                                                String pth = ResilientPath.GetResilientPath(conflictedLocalShareableDTOs[i].FullPath.Replace(Path.AltDirectorySeparatorChar,
                                                                                                              Path.DirectorySeparatorChar));
                                                if (pth == null) continue;
                                                String versionID = conflictList[i].VersionableItemId;
                                                if (tempPaths.ContainsKey(pth))
                                                {
                                                    pth = tempPaths[pth];
                                                }
                                                if (syncInfos.ContainsKey(pth))
                                                {
                                                    syncInfos[pth].Unresolved = true;
                                                    syncInfos[pth].LocalConflict = true;
                                                }
                                                else
                                                {
                                                    SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
                                                    sis.LocalConflict = true;
                                                    syncInfos.Add(pth, sis);
                                                }
                                                FullPathsByVersionableCache[versionID] = pth;
                                            }
                                        }
                                    }
                                }
                            }

                            //Process all the outgoing structural and non-structural changes
                            if (component.OutgoingChangeSetsAfterBasis != null)
                            {
                                // Each outgoing change set adds path flags and, when it is active,
                                // a ChangesetInfo entry.
                                foreach (ChangeSetSyncDTO changeSet in component.OutgoingChangeSetsAfterBasis)
                                {
                                    // Starts true and becomes false once any folder group in the
                                    // set has at least one change. Example: a set whose Changes is
                                    // null, or whose groups all have empty Changes, reports
                                    // structural changes; a set with one non-empty group does not.
                                    bool hasStructuralChanges = true;
                                    if (changeSet.Changes != null)
                                    {
                                        foreach (ChangeFolderSyncDTO parentFolder in changeSet.Changes)
                                        {
                                            if (parentFolder.Changes != null)
                                            {
                                                //Search for non structural changes to resolve the full path (because we want resource path)
                                                List<FilesystemClient.VersionableSearchTuple> versionableList = new List<FilesystemClient.VersionableSearchTuple>();
                                                List<ChangeSyncDTO> syncDTOsPassedForSearch = new List<ChangeSyncDTO>();
                                                //Search for all parents (affected by the structural aspect of the change) to figure out the full path
                                                List<FilesystemClient.VersionableSearchTuple> parentsOfAffectedItemsList = new List<FilesystemClient.VersionableSearchTuple>();
                                                // Change id to versionable id for changes sent to
                                                // the uncached search. The structural branch below
                                                // checks it so that a change id already queued by
                                                // that branch in this folder group is not queued
                                                // twice.
                                                Dictionary<int, string> itemIdMapping = new Dictionary<int, string>();
                                                if (parentFolder.Changes.Length > 0)
                                                {
                                                    //If parent folder has changes. then it implies that we don't have any structural changes
                                                    hasStructuralChanges = false;
                                                }
                                                foreach (ChangeSyncDTO change in parentFolder.Changes)
                                                {
                                                    //Track the structural changes associated with the child
                                                    String versionID = change.VersionableItemId;

                                                    // Adds, deletes and moves register one shared
                                                    // ChildHierarchicalChangeInformation under both
                                                    // parent ids and queue each parent folder for a path
                                                    // search. A parent id that already has an entry
                                                    // keeps its older one.
                                                    if (change.AddType || change.DeleteType || change.MoveType)
                                                    {
                                                        ChildHierarchicalChangeInformation child = new ChildHierarchicalChangeInformation();
                                                        child.Added = change.AddType;
                                                        child.Removed = change.DeleteType;
                                                        //this information is useful when the parent wants to know how a particular vID was modified.
                                                        child.Moved = change.MoveType;
                                                        child.Outgoing = true;
                                                        if (change.AfterParentItemId != null)
                                                        {
                                                            if (!AddedDeletedChildInformationById.ContainsKey(change.AfterParentItemId))
                                                            {
                                                                AddedDeletedChildInformationById.Add(change.AfterParentItemId, child);
                                                            }
                                                            //If the RMS cannot find the parent which is passed in the batche hydration, then we get a NPE, which fails the command overall.
                                                            AddParentSearchTuple(workspace.RepositoryUrl, workspace.WorkspaceItemId, component.ComponentItemId, change.AfterParentItemId, parentsOfAffectedItemsList);
                                                        }
                                                        if (change.BeforeParentItemId != null)
                                                        {
                                                            if (!AddedDeletedChildInformationById.ContainsKey(change.BeforeParentItemId))
                                                            {
                                                                AddedDeletedChildInformationById.Add(change.BeforeParentItemId, child);
                                                            }
                                                            //If the RMS cannot find the parent which is passed in the batche hydration, then we get a NPE, which fails the command overall.
                                                            AddParentSearchTuple(workspace.RepositoryUrl, workspace.WorkspaceItemId, component.ComponentItemId, change.BeforeParentItemId, parentsOfAffectedItemsList);
                                                        }
                                                    }

                                                    // Unknown versionables are searched. Known ones
                                                    // without a structural change only get Outgoing on
                                                    // their cached path, and known ones with a
                                                    // structural change are searched again.
                                                    if (!FullPathsByVersionableCache.ContainsKey(versionID))
                                                    {
                                                        FilesystemClient.VersionableSearchTuple versionableTuple =
                                                            new FilesystemClient.VersionableSearchTuple(workspace.RepositoryUrl,
                                                                                                        workspace.WorkspaceItemId,
                                                                                                        component.ComponentItemId,
                                                                                                        versionID, change.VersionableItemType);
                                                        versionableList.Add(versionableTuple);
                                                        syncDTOsPassedForSearch.Add(change);
                                                        if (!itemIdMapping.ContainsKey(change.Id))
                                                            itemIdMapping.Add(change.Id, versionID);
                                                        else
                                                            itemIdMapping[change.Id] = versionID;
                                                    }
                                                    else
                                                    {
                                                        //cache already has the resource path computed for this item
                                                        //We just need to set the proper dirty (outgoing) bit for this item, on the resource path
                                                        if (change.AddType || change.DeleteType || change.MoveType)
                                                        {
                                                            //Item has structural changes, we need to recompute the fullpath. we cannot use cached path
                                                            //hence we don't use existing cache for structural changes
                                                            if (!itemIdMapping.ContainsKey(change.Id))
                                                            {
                                                                FilesystemClient.VersionableSearchTuple versionableTuple =
                                                                    new FilesystemClient.VersionableSearchTuple(workspace.RepositoryUrl,
                                                                                                                workspace.WorkspaceItemId,
                                                                                                                component.ComponentItemId,
                                                                                                                versionID, change.VersionableItemType);
                                                                versionableList.Add(versionableTuple);
                                                                syncDTOsPassedForSearch.Add(change);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A new entry made in this branch also copies Added
                                                            // and Deleted from the change, while an existing
                                                            // entry gains only Outgoing, plus PotentialConflict
                                                            // when the change carries it.
                                                            String pth = FullPathsByVersionableCache[versionID];
                                                            if (tempPaths.ContainsKey(pth))
                                                            {
                                                                pth = tempPaths[pth];
                                                            }

                                                            if (syncInfos.ContainsKey(pth))
                                                            {
                                                                syncInfos[pth].Outgoing = true;
                                                            }
                                                            else
                                                            {
                                                                SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
                                                                sis.Outgoing = true;
                                                                sis.Added = change.AddType;
                                                                sis.Deleted = change.DeleteType;
                                                                syncInfos.Add(pth, sis);
                                                            }

                                                            if (change.PotentialConflict)
                                                            {
                                                                syncInfos[pth].PotentialConflict = true;
                                                            }
                                                            FullPathsByVersionableCache[versionID] = pth;
                                                        }
                                                    }
                                                }
                                                // Both searches share one try block. If the first
                                                // throws, the parent search is skipped, and any
                                                // failure nulls both results, so neither set of
                                                // paths is applied for this folder group.
                                                FilesystemClient.VersionableFullPath[] changedShareableDTOs;
                                                FilesystemClient.VersionableFullPath[] parentVersionableFullPathDTOs;
                                                try
                                                {
                                                    changedShareableDTOs = FilesystemClient.DefaultInstance.FindShareablesInSandbox(cfa, versionableList.ToArray(), new NullProgressMonitor());
                                                    parentVersionableFullPathDTOs = FilesystemClient.DefaultInstance.FindShareablesInSandbox(cfa, parentsOfAffectedItemsList.ToArray(), new NullProgressMonitor());
                                                }
                                                catch (Exception e0)
                                                {
                                                    changedShareableDTOs = null;
                                                    parentVersionableFullPathDTOs = null;
                                                    RTCTrace.Msg(TraceLevel.Warning, "Unable to fetch data for versionables " + e0);
                                                }
                                                // Results are matched to syncDTOsPassedForSearch by
                                                // index, so the two lists must be filled in step.
                                                if (changedShareableDTOs != null && changedShareableDTOs.Length > 0)
                                                {
                                                    for (int i = 0; i < syncDTOsPassedForSearch.Count; i++)
                                                    {
                                                        String versionID = syncDTOsPassedForSearch[i].VersionableItemId;
                                                        String pth = null;
                                                        if (changedShareableDTOs[i] == null)
                                                        {
                                                            //this would happen in the case where the item is deleted, so we need something to map the folder
                                                            //to show the outgoing change on it.
                                                            if (syncDTOsPassedForSearch[i].DeleteType && MovedItemsCache.ContainsKey(versionID))
                                                            {
                                                                // A deleted item with no sandbox path falls back to
                                                                // the old location recorded by
                                                                // AddProspectiveMoveVictims. That path is only
                                                                // listed as a move victim and gets no sync entry
                                                                // here.
                                                                pth = MovedItemsCache[versionID];
                                                                pth = ResilientPath.GetResilientPath(pth.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
                                                                moveVictims.Add(pth);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            pth = ResilientPath.GetResilientPath(changedShareableDTOs[i].FullPath.Replace(Path.AltDirectorySeparatorChar,
                                                                                                         Path.DirectorySeparatorChar));
                                                            // For a moved item, the earlier recorded location
                                                            // becomes a move victim, while the flags go on the
                                                            // newly found path.
                                                            if (syncDTOsPassedForSearch[i].MoveType && MovedItemsCache.ContainsKey(versionID))
                                                            {
                                                                String tPath = MovedItemsCache[versionID];
                                                                tPath = ResilientPath.GetResilientPath(tPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
                                                                moveVictims.Add(tPath);
                                                            }
                                                            if (pth != null)
                                                            {
                                                                if (tempPaths.ContainsKey(pth))
                                                                {
                                                                    pth = tempPaths[pth];
                                                                }

                                                                if (syncInfos.ContainsKey(pth))
                                                                {
                                                                    syncInfos[pth].Outgoing = true;
                                                                }
                                                                else
                                                                {
                                                                    SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
                                                                    sis.Outgoing = true;
                                                                    sis.Added = syncDTOsPassedForSearch[i].AddType;
                                                                    sis.Deleted = syncDTOsPassedForSearch[i].DeleteType;
                                                                    sis.Moved = syncDTOsPassedForSearch[i].MoveType;
                                                                    syncInfos.Add(pth, sis);
                                                                }

                                                                if (syncDTOsPassedForSearch[i].PotentialConflict)
                                                                {
                                                                    syncInfos[pth].PotentialConflict = true;
                                                                }

                                                                // The cache learns the resolved path, so the next
                                                                // rebuild skips the search for this versionable
                                                                // unless the item changes structurally.
                                                                if (!FullPathsByVersionableCache.ContainsKey(versionID))
                                                                {
                                                                    FullPathsByVersionableCache.Add(versionID, pth);
                                                                }
                                                                else
                                                                {
                                                                    FullPathsByVersionableCache[versionID] = pth;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // Found parents first receive their paths in
                                                // AddedDeletedChildInformationById and are then
                                                // queued in FolderUpdates for aggregation after the
                                                // loop.
                                                if (parentVersionableFullPathDTOs != null && parentVersionableFullPathDTOs.Length > 0)
                                                {
                                                    FillupStructurallyChangedPaths(parentVersionableFullPathDTOs);
                                                    foreach (FilesystemClient.VersionableFullPath pDTO in parentVersionableFullPathDTOs)
                                                    {
                                                        if (pDTO != null && !string.IsNullOrEmpty(pDTO.FullPath))
                                                        {
                                                            FolderUpdates.Add(pDTO.FullPath);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Only active change sets are summarized. A change set counts
                                    // as current when its id equals the component's current
                                    // outgoing change set id, and its work item labels are kept in
                                    // view order.
                                    if (changeSet.IsActive)
                                    {
                                        //First collect all wids into a list - doesnt matter which becomes the key - haveno way of telling yet
                                        List<string> workItemLabels = new List<string>();
                                        if (changeSet.WorkItems != null)
                                        {
                                            foreach (WorkItemSyncDTO workItem in changeSet.WorkItems)
                                            {
                                                workItemLabels.Add(workItem.Label);
                                            }
                                        }
                                        //Track the key for this item
                                        ChangeSetKey key = new ChangeSetKey(component.ComponentItemId, workspace.WorkspaceItemId);
                                        ChangesetInfo info = new ChangesetInfo(changeSet.ChangeSetItemId, 
                                                                                changeSet.ChangeSetComment, 
                                                                                workItemLabels.ToArray(), 
                                                                                changeSet.IsActive, 
                                                                                changeSet.ChangeSetItemId.Equals(component.CurrentOutgoingChangeSetItemId), 
                                                                                hasStructuralChanges);
                                        // Change sets whose keys are equal, as ChangeSetKey
                                        // decides, accumulate in one list in view order.
                                        List<ChangesetInfo> cis = null;
                                        if (changesetInfos.ContainsKey(key))
                                        {
                                            cis = changesetInfos[key];
                                        }
                                        else
                                        {
                                            cis = new List<ChangesetInfo>();
                                        }
                                        cis.Add(info);
                                        changesetInfos[key] = cis;
                                    }
                                }
                            }
                            //Process all the incoming structural and non-structural changes
                            if (component.IncomingChangeSetsAfterBasis != null)
                            {
                                // Incoming change sets follow the outgoing flow but set Incoming,
                                // overwrite Added and Deleted from each change, and produce no
                                // change set summaries.
                                foreach (ChangeSetSyncDTO changeSet in component.IncomingChangeSetsAfterBasis)
                                {
                                    if (changeSet.Changes != null)
                                    {
                                        foreach (ChangeFolderSyncDTO parentFolder in changeSet.Changes)
                                        {
                                            if (parentFolder.Changes != null)
                                            {
                                                //Search for non structural changes to resolve the full path (because we want resource path)
                                                List<FilesystemClient.VersionableSearchTuple> versionableList = new List<FilesystemClient.VersionableSearchTuple>();
                                                //Search for all parents (affected by the structural aspect of the change) to figure out the full path
                                                List<FilesystemClient.VersionableSearchTuple> parentsOfAffectedItemsList = new List<FilesystemClient.VersionableSearchTuple>();
                                                List<ChangeSyncDTO> syncDTOsPassedForSearch = new List<ChangeSyncDTO>();
                                                foreach (ChangeSyncDTO change in parentFolder.Changes)
                                                {
                                                    //If a particular folder is added by  any user, add it to the list of potential accepted folders
                                                    String versionID = change.VersionableItemId;
                                                    // Each incoming folder addition is remembered once
                                                    // per versionable id, so ProcessAddedFoldersIfNeeded
                                                    // can look for it on disk after the loop.
                                                    if (FilesystemClient.IsFolder(change) && change.AddType)
                                                    {
                                                        if (!PotentialAcceptedFolders.ContainsKey(versionID))
                                                        {
                                                            FilesystemClient.VersionableSearchTuple versionableTuple =
                                                                    new FilesystemClient.VersionableSearchTuple(workspace.RepositoryUrl,
                                                                                                                workspace.WorkspaceItemId,
                                                                                                                component.ComponentItemId,
                                                                                                                versionID, change.VersionableItemType);
                                                            PotentialAcceptedFolders.Add(versionID, versionableTuple);
                                                        }
                                                    }
                                                    //Track the structural changes associated with the child
                                                    if (change.AddType || change.DeleteType)
                                                    {
                                                        // Unlike the outgoing pass, an incoming change that
                                                        // is only a move registers no parent information;
                                                        // Moved is recorded only together with an add or a
                                                        // delete.
                                                        ChildHierarchicalChangeInformation child = new ChildHierarchicalChangeInformation();
                                                        child.Added = change.AddType;
                                                        child.Removed = change.DeleteType;
                                                        //this information is useful when the parent wants to know how a particular vID was modified.
                                                        child.Moved = change.MoveType;
                                                        child.Incoming = true;
                                                        if (change.AfterParentItemId != null)
                                                        {
                                                            if (!AddedDeletedChildInformationById.ContainsKey(change.AfterParentItemId))
                                                            {
                                                                AddedDeletedChildInformationById.Add(change.AfterParentItemId, child);
                                                            }
                                                            AddParentSearchTuple(workspace.RepositoryUrl, workspace.WorkspaceItemId, component.ComponentItemId, change.AfterParentItemId, parentsOfAffectedItemsList);
                                                        }
                                                        if (change.BeforeParentItemId != null)
                                                        {
                                                            if (!AddedDeletedChildInformationById.ContainsKey(change.BeforeParentItemId))
                                                            {
                                                                AddedDeletedChildInformationById.Add(change.BeforeParentItemId, child);
                                                            }
                                                            AddParentSearchTuple(workspace.RepositoryUrl, workspace.WorkspaceItemId, component.ComponentItemId, change.BeforeParentItemId, parentsOfAffectedItemsList);
                                                        }
                                                    }

                                                    // An incoming item with a cached path is not
                                                    // searched again here, even when it changes
                                                    // structurally.
                                                    if (!FullPathsByVersionableCache.ContainsKey(versionID))
                                                    {
                                                        FilesystemClient.VersionableSearchTuple versionableTuple =
                                                            new FilesystemClient.VersionableSearchTuple(workspace.RepositoryUrl,
                                                                                                        workspace.WorkspaceItemId,
                                                                                                        component.ComponentItemId,
                                                                                                        versionID, change.VersionableItemType);
                                                        versionableList.Add(versionableTuple);
                                                        syncDTOsPassedForSearch.Add(change);
                                                    }
                                                    else
                                                    {
                                                        //cache already has the resource path computed for this item
                                                        //We just need to set the proper dirty (incoming) bit for this item, on the resource path
                                                        String pth = FullPathsByVersionableCache[versionID];
                                                        bool isAdd = change.AddType;
                                                        bool isDelete = change.DeleteType;

                                                        if (tempPaths.ContainsKey(pth))
                                                        {
                                                            pth = tempPaths[pth];
                                                        }
                                                        if (syncInfos.ContainsKey(pth))
                                                        {
                                                            syncInfos[pth].Incoming = true;
                                                        }
                                                        else
                                                        {
                                                            SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
                                                            sis.Incoming = true;
                                                            syncInfos.Add(pth, sis);
                                                        }

                                                        // Added and Deleted are overwritten from this
                                                        // change, so for an existing entry the last change
                                                        // in view order decides them.
                                                        syncInfos[pth].Added = isAdd;
                                                        syncInfos[pth].Deleted = isDelete;
                                                        //Add it to the cache
                                                        FullPathsByVersionableCache[versionID] = pth;
                                                    }
                                                }
                                                FilesystemClient.VersionableFullPath[] changedShareableDTOs;
                                                FilesystemClient.VersionableFullPath[] parentVersionableFullPathDTOs;
                                                try
                                                {
                                                    changedShareableDTOs = FilesystemClient.DefaultInstance.FindShareablesInSandbox(cfa, versionableList.ToArray(), new NullProgressMonitor());
                                                    parentVersionableFullPathDTOs = FilesystemClient.DefaultInstance.FindShareablesInSandbox(cfa, parentsOfAffectedItemsList.ToArray(), new NullProgressMonitor());
                                                }
                                                catch (Exception e0)
                                                {
                                                    changedShareableDTOs = null;
                                                    parentVersionableFullPathDTOs = null;
                                                    RTCTrace.Msg(TraceLevel.Warning, "Unable to fetch data for versionables " + e0);
                                                }
                                                // Found items are marked Incoming. Missing results
                                                // and paths that normalize to null are skipped and
                                                // get no entry.
                                                if (changedShareableDTOs != null && changedShareableDTOs.Length > 0)
                                                {
                                                    for (int i = 0; i < syncDTOsPassedForSearch.Count; i++)
                                                    {
                                                        if (changedShareableDTOs[i] == null) continue;
                                                        String versionID = syncDTOsPassedForSearch[i].VersionableItemId;
                                                        String pth = ResilientPath.GetResilientPath(changedShareableDTOs[i].FullPath.Replace(Path.AltDirectorySeparatorChar,
                                                                                                     Path.DirectorySeparatorChar));
                                                        if (pth == null) continue;
                                                        bool isAdd = syncDTOsPassedForSearch[i].AddType;
                                                        bool isDelete = syncDTOsPassedForSearch[i].DeleteType;
                                                        if (tempPaths.ContainsKey(pth))
                                                        {
                                                            pth = tempPaths[pth];
                                                        }
                                                        //Mark that version as modified, so that the next query can consume this information to show the item as dirty.
                                                        if (syncInfos.ContainsKey(pth))
                                                        {
                                                            syncInfos[pth].Incoming = true;
                                                        }
                                                        else
                                                        {
                                                            SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
                                                            sis.Incoming = true;
                                                            syncInfos.Add(pth, sis);
                                                        }

                                                        syncInfos[pth].Added = isAdd;
                                                        syncInfos[pth].Deleted = isDelete;

                                                        //Add it to the cache
                                                        if (!FullPathsByVersionableCache.ContainsKey(versionID))
                                                        {
                                                            FullPathsByVersionableCache.Add(versionID, pth);
                                                        }
                                                        else
                                                        {
                                                            FullPathsByVersionableCache[versionID] = pth;
                                                        }
                                                    }
                                                }
                                                if (parentVersionableFullPathDTOs != null && parentVersionableFullPathDTOs.Length > 0)
                                                {
                                                    FillupStructurallyChangedPaths(parentVersionableFullPathDTOs);
                                                    foreach (FilesystemClient.VersionableFullPath pDTO in parentVersionableFullPathDTOs)
                                                    {
                                                        // Each parent folder is added once, compared with
                                                        // List.Contains, which is ordinal and
                                                        // case-sensitive.
                                                        if (pDTO != null && !string.IsNullOrEmpty(pDTO.FullPath) && !FolderUpdates.Contains(pDTO.FullPath))
                                                        {
                                                            FolderUpdates.Add(pDTO.FullPath);
                                                        }
                                                    }
                                                }
                                            }
                                        } //The outer for loop
                                    } //The if(changeSet.Chages) loop
                                } //The for loop for each changeset
                            } //The if(compDTO.IncomingChanges) loop
                        } //The for loop for Components
                    }//The if(compDTO) loop
                } //The for loop for repos

                // Runs once per rebuild, after all components, so the folder additions from every
                // component go to the server in one search.
                ProcessAddedFoldersIfNeeded();

                // Each touched parent folder gets a full aggregate entry that replaces any flags
                // set above. GetSandboxItemSyncInfoForFolder reads the field syncInfos, which
                // still holds the previous rebuild's entries, together with the server's resource
                // properties. A failure for one folder is logged and leaves that path's entry from
                // this rebuild as it was.
                foreach (String path in FolderUpdates)
                {
                    try
                    {
                        SandboxItemSyncInfo childInfo = GetSandboxItemSyncInfoForFolder(path);
                        if (!syncInfos.ContainsKey(path))
                        {
                            syncInfos.Add(path, childInfo);
                        }
                        else
                        {
                            syncInfos[path] = childInfo;
                        }
                    }
                    catch (Exception e0)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Unable to get syncInfo for folder : " + path + (e0 == null || string.IsNullOrEmpty(e0.Message) ? "" : e0.Message));
                    }
                }

                //Check what changed from the previous cachefor the issue that have shown that info
                foreach (KeyValuePair<string, SandboxItemSyncInfo> keyValue in syncInfos)
                {
                    // Keys that exist only in the new set, or whose entry differs as
                    // SandboxItemSyncInfo.Match decides, go into CacheUpdates.
                    SandboxItemSyncInfo referenceSyncInfo = null;
                    if (!this.syncInfos.TryGetValue(keyValue.Key, out referenceSyncInfo) || !SandboxItemSyncInfo.Match(keyValue.Value, referenceSyncInfo))
                    {
                        //new issue added . or , old issue not there or old issue has different sync info
                        CacheUpdates.Add(keyValue.Key);
                    }
                }

                //Now check for removed issues
                foreach (KeyValuePair<string, SandboxItemSyncInfo> keyValue in this.syncInfos)
                {
                    // The reverse pass adds keys that vanished. A key that changed is added by
                    // both passes, so CacheUpdates can hold it twice.
                    SandboxItemSyncInfo newSyncInfo = null;
                    if (!syncInfos.TryGetValue(keyValue.Key, out newSyncInfo) || !SandboxItemSyncInfo.Match(keyValue.Value, newSyncInfo))
                    {
                        //Old issue removed . or , new issue is not there or new issue has updated sync info
                        CacheUpdates.Add(keyValue.Key);
                    }
                }

                // newUnresolved lists every current path, and oldUnresolved keeps only the changed
                // paths that no longer exist. Example: old {A, B} and new {B, C} with B unchanged
                // give CacheUpdates {C, A} and oldUnresolved {A}.
                List<string> newUnresolved = new List<string>();
                newUnresolved.AddRange(syncInfos.Keys);

                List<string> oldUnresolved = new List<string>();

                foreach (String s in CacheUpdates)
                {
                    if (!newUnresolved.Contains(s))
                    {
                        oldUnresolved.Add(s);
                    }
                }

                List<String> newChanges;
                List<String> incomingChanges;
                List<String> conflictChanges;
                List<String> localConflictChanges;
                // Runs before the swap, because it uses the previous entries as its baseline.
                GetNewChanges(out newChanges, out incomingChanges, out conflictChanges, out localConflictChanges, this.syncInfos, syncInfos);
                // Vanished and current paths go to the ignore recompute, which acts only on paths
                // naming an ignore file.
                UpdateIgnoredResources(oldUnresolved, newUnresolved);
                // The old dictionary object is emptied before it is replaced, so code holding a
                // reference to it sees no entries afterwards.
                this.syncInfos.Clear();
                this.syncInfos = syncInfos;
                this.ChangesetInformationCache = changesetInfos;
                // Listeners hear of the general update before the lists of new, incoming, conflict
                // and local conflict paths, and auto check-in subscribers are notified last.
                OnSandboxCacheUpdated(false);
                SandboxExplorerEventMediator.DefaultInstance.OnNewUnresolvedItems(this, SyncCache.Instance.CurrentSandbox, newChanges, new NullProgressMonitor());
                SandboxExplorerEventMediator.DefaultInstance.OnIncomingChanges(this, SyncCache.Instance.CurrentSandbox, incomingChanges, new NullProgressMonitor());
                SandboxExplorerEventMediator.DefaultInstance.OnConflictChanges(this, SyncCache.Instance.CurrentSandbox, conflictChanges, new NullProgressMonitor());
                SandboxExplorerEventMediator.DefaultInstance.OnLocalConflictChanges(this, SyncCache.Instance.CurrentSandbox, localConflictChanges, new NullProgressMonitor());
                this.OnAutoCheckInChanges(changesThatCanBeAutoCheckedIn);
            }
        }

        /// <summary>
        /// Works out, for each path in the new set, which states are new. A path with an old entry
        /// is listed when a flag has turned on since then; a path without one is listed for every
        /// flag it has. Added counts only without Outgoing. Example: old {p: Incoming false} and
        /// new {p: Incoming true, Conflict true} put p in the incoming and conflict lists. Flags
        /// that turn off are not reported.
        /// </summary>
        private void GetNewChanges(out List<String> newUnresolvedChanges, out List<String> incomingChanges, out List<String> conflictChanges, out List<String> localConflictChanges, Dictionary<string, SandboxItemSyncInfo> oldSyncInfos, Dictionary<string, SandboxItemSyncInfo> newSyncInfos)
        {
            newUnresolvedChanges = new List<string>();
            incomingChanges = new List<string>();
            conflictChanges = new List<string>();
            localConflictChanges = new List<string>();
            foreach (KeyValuePair<String, SandboxItemSyncInfo> keyValue in newSyncInfos)
            {
                SandboxItemSyncInfo oldSyncInfo;
                bool keyFound = oldSyncInfos.TryGetValue(keyValue.Key, out oldSyncInfo);
                if (keyFound)
                {
                    //We have an existing syncInfo entry for this key (or path)
                    //so check what we would have here.
                    if(oldSyncInfo == null || keyValue.Value == null)
                    {
                        // A null entry on either side is logged and skipped, so that path appears
                        // in no list.
                        if(oldSyncInfo == null)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "Sandbox syncInformation is empty for  old syncInfo. Unable to compute the list of incoming/unresolved and conflict changes");
                        }
                        if(keyValue.Value == null)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "Sandbox syncInformation is empty for  new syncInfo. Unable to compute the list of incoming/unresolved and conflict changes");
                        }
                        continue;
                    }
                    
                    if(keyValue.Value.Conflict && !oldSyncInfo.Conflict)
                    {
                        conflictChanges.Add(keyValue.Key);
                    }
                    if(keyValue.Value.LocalConflict && !oldSyncInfo.LocalConflict)
                    {
                        localConflictChanges.Add(keyValue.Key);
                    }
                    if(keyValue.Value.Incoming && !oldSyncInfo.Incoming)
                    {
                        incomingChanges.Add(keyValue.Key);
                    }
                    // Added counts as new unresolved only when the entry lacks Outgoing and the
                    // old entry was not already Added.
                    if (keyValue.Value.Added && !keyValue.Value.Outgoing && !oldSyncInfo.Added)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Adding to new list in the keyfound loop, " + keyValue.Key);
                        newUnresolvedChanges.Add(keyValue.Key);
                    }
                }
                if (!keyFound)
                {
                    //there was no old sync info for this key (or path) (which implies that this is probably a new entry being added)
                    //so check what we would have here.
                    if (keyValue.Value == null)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Sandbox syncInformation is empty. Unable to compute the list of incoming/unresolved and conflict changes");
                    }
                    else
                    {
                        if (keyValue.Value.Conflict)
                        {
                            conflictChanges.Add(keyValue.Key);
                        }
                        if (keyValue.Value.LocalConflict)
                        {
                            localConflictChanges.Add(keyValue.Key);
                        }
                        if (keyValue.Value.Incoming)
                        {
                            incomingChanges.Add(keyValue.Key);
                        }
                        //if no key then there should have been no old unresolved
                        if (keyValue.Value.Added && !keyValue.Value.Outgoing)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "Adding to new list in the not keyfound loop, " + keyValue.Key);
                            newUnresolvedChanges.Add(keyValue.Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes items under folders whose ignore file changed. The first list holds vanished
        /// paths and the second current paths, each scanned by GetIgnoredItems. Refreshed items are
        /// those found through either list that are not cached yet, plus cached items found through
        /// neither. Only the current-path results are cached. It runs under ignoredStatusLock
        /// through an OperationRunner, and errors are traced with the cache left unchanged.
        /// </summary>
        private void UpdateIgnoredResources(List<string> cacheUpdates, List<string> newSyncInfos)
        {
            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
            runner.Run(delegate(Object input, IProgressMonitor monitor)
            {
                lock (ignoredStatusLock)
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.REFRESH_LOCAL_CHANGES_MESSAGE, 15);
                    List<string> itemsToRefresh = new List<string>();
                    try
                    {
                        monitor.Worked(2);
                        String cfa = FilesystemClient.DefaultInstance.CurrentSandbox;
                        // With no current sandbox nothing is queried and the cache stays as it is.
                        if (String.IsNullOrEmpty(cfa)) return null;
                        List<String> ignoredItemsDownOld = GetIgnoredItems(cfa, cacheUpdates, new SubProgressMonitor(monitor, 10));
                        List<String> ignoredItemsDownNew = GetIgnoredItems(cfa, newSyncInfos, new SubProgressMonitor(monitor, 10));

                        // Example: cache {X}, new results {Y} and old results {} refresh Y and X,
                        // and the cache becomes {Y}.
                        foreach (String ss in ignoredItemsDownNew)
                        {
                            if (!IgnoredItemsCache.Contains(ss))
                            {
                                itemsToRefresh.Add(ss);
                            }
                        }

                        foreach (string ss in ignoredItemsDownOld)
                        {
                            if (!IgnoredItemsCache.Contains(ss))
                            {
                                itemsToRefresh.Add(ss);
                            }
                        }

                        foreach (string item in IgnoredItemsCache)
                        {
                            if ((!ignoredItemsDownNew.Contains(item)) && (!ignoredItemsDownOld.Contains(item)))
                            {
                                itemsToRefresh.Add(item);
                            }
                        }

                        if (itemsToRefresh.Count > 0)
                        {
                            SandboxExplorerEventMediator.DefaultInstance.OnRefreshItems(this, SyncCache.Instance.CurrentSandbox, itemsToRefresh, new SubProgressMonitor(monitor, 6));
                        }

                        // Results from the vanished paths are used for refreshing but are not kept
                        // in the cache.
                        IgnoredItemsCache = ignoredItemsDownNew;
                        return null;
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Exception(e);
                        return null;
                    }
                }
            }, new Object(), null);
        }

        //This method adds the parentItemInformation to the parentTuple list if its not already present.
        private void AddParentSearchTuple(String repositoryUrl, String workspaceId, String componentId, String parentItemId, List<FilesystemClient.VersionableSearchTuple> parentTuples)
        {
            // A folder-typed search tuple is added only when the scan finds no tuple with the same
            // versionable id. The ids are compared ordinally with string Equals in a linear scan.
            bool isItemInList = true;
            foreach (FilesystemClient.VersionableSearchTuple tuple in parentTuples)
            {
                if (tuple.VersionableId.Equals(parentItemId))
                {
                    isItemInList = false;
                    break;
                }
            }
            if (isItemInList)
            {
                FilesystemClient.VersionableSearchTuple parentTuple = new FilesystemClient.VersionableSearchTuple(repositoryUrl, workspaceId, componentId, parentItemId, "folder");
                parentTuples.Add(parentTuple);
            }
        }

        /// <summary>
        /// Returns the first DTO in list order whose versionable id is ordinally equal, or null
        /// when none matches or the list is empty.
        /// </summary>
        private ChangeSyncDTO GetMatchingSyncDTO(List<ChangeSyncDTO> syncDTOsPassedForSearch, String versionableId)
        {
            foreach (ChangeSyncDTO syncDTO in syncDTOsPassedForSearch)
            {
                if (syncDTO.VersionableItemId.Equals(versionableId))
                {
                    return syncDTO;
                }
            }
            return null;

        }

        /// <summary>
        /// Stores each found parent's normalized path in the matching
        /// AddedDeletedChildInformationById entry. One entry can sit under two parent ids, so both
        /// keys see the path of whichever parent is processed later.
        /// </summary>
        private void FillupStructurallyChangedPaths(FilesystemClient.VersionableFullPath[] parentVersionableFullPaths)
        {
            if (parentVersionableFullPaths == null)
            {
                return;
            }
            foreach (FilesystemClient.VersionableFullPath versionableFullPath in parentVersionableFullPaths)
            {
                if (versionableFullPath == null)
                {
                    continue;
                }
                //Get the resource path
                String path = ResilientPath.GetResilientPath(versionableFullPath.FullPath.Replace(Path.AltDirectorySeparatorChar,
                                                                                                     Path.DirectorySeparatorChar));
                foreach (String id in AddedDeletedChildInformationById.Keys)
                {
                    if (id.Equals(versionableFullPath.VersionableId))
                    {
                        AddedDeletedChildInformationById[id].FullPath = path;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up all pending incoming folder additions in one search against the current
        /// sandbox's display name. Found folders move from PotentialAcceptedFolders to
        /// AcceptedFoldersCache, and folders not found stay pending for the next rebuild. A failure
        /// is logged at warning level and stops the loop where it happened.
        /// </summary>
        private void ProcessAddedFoldersIfNeeded()
        {
            FilesystemClient.VersionableFullPath[] foldersAdded;
            try
            {
                if (PotentialAcceptedFolders.Count == 0)
                {
                    return;
                }
                List<FilesystemClient.VersionableSearchTuple> argumentsList = new List<FilesystemClient.VersionableSearchTuple>();
                // The values are copied out first because the loop below removes entries, and
                // removing from a dictionary while enumerating it would throw.
                System.Collections.IEnumerator ie = (System.Collections.IEnumerator)PotentialAcceptedFolders.Values.GetEnumerator();
                while (ie.MoveNext())
                {
                    argumentsList.Add((FilesystemClient.VersionableSearchTuple)ie.Current);
                }

                foldersAdded = FilesystemClient.DefaultInstance.FindShareablesInSandbox(SyncCache.Instance.CurrentSandbox.DisplayName, argumentsList.ToArray(), new NullProgressMonitor());

                if (foldersAdded == null || foldersAdded.Length == 0) return;
                for (int i = 0; i < foldersAdded.Length; i++)
                {
                    if (foldersAdded[i] == null)
                    {
                        continue;
                    }
                    // AcceptedFoldersCache is appended without a duplicate check; it is emptied at
                    // the start of each rebuild.
                    String pth = ResilientPath.GetResilientPath(foldersAdded[i].FullPath.Replace(Path.AltDirectorySeparatorChar,
                                                             Path.DirectorySeparatorChar));
                    //Remove the folder from the list of potential folders.
                    PotentialAcceptedFolders.Remove(foldersAdded[i].VersionableId);
                    //add the folder to the list of accepted folders.
                    AcceptedFoldersCache.Add(pth);
                }
            }
            catch (Exception e0)
            {
                foldersAdded = null;
                RTCTrace.Msg(TraceLevel.Warning, "Unable to fetch data for versionables " + e0);
            }
        }

        /// <summary>
        /// Returns the entry for the path from the current set, matched case-insensitively, or
        /// null. The object returned is the cached one, not a copy.
        /// </summary>
        public SandboxItemSyncInfo GetSandboxItemSyncInfo(String path)
        {
            if (syncInfos.ContainsKey(path))
                return syncInfos[path];
            return null;
        }

        //Sync info for self item
        public SandboxItemSyncInfo GetOwnSandboxItemSyncInfoForFolder(String path)
        {
            // Starts from a blank entry when the path has none. Ignored, Shared and Unresolved are
            // always taken from the server's resource properties, overriding cached values, and a
            // failing properties call propagates to the caller.
            SandboxItemSyncInfo sis = new SandboxItemSyncInfo();
            if (syncInfos.ContainsKey(path))
            {
                // When a cached entry exists, a copy of it is taken, so the assignments below
                // change only the returned value and not the cached entry.
                sis = syncInfos[path].Copy();
            }
            ResourcePropertiesDTO resource = FilesystemClient.DefaultInstance.GetResourceProperties(SyncCache.Instance.GetCopyFileArea(), path, new NullProgressMonitor());
            sis.Ignored = resource.Ignored;
            sis.Shared = resource.Shared;
            sis.Unresolved = resource.Dirty;
            //Check if someone changed by adding or deleting this folder.
            if (resource.ItemId != null && AddedDeletedChildInformationById.ContainsKey(resource.ItemId))
            {
                // When this folder is itself a recorded parent of a changed child, its direction
                // comes from that child record. Otherwise it is marked deep-structural when a
                // recorded parent path lies under it, as ResilientPath.IsChildOf judges. Example:
                // a child added in C:\s\a\b marks C:\s\a deep-structural when only b's id was
                // recorded.
                sis.Incoming = AddedDeletedChildInformationById[resource.ItemId].Incoming;
                sis.Outgoing = AddedDeletedChildInformationById[resource.ItemId].Outgoing;
                sis.StructuralChanges = true;
            }
            else
            {
                foreach (ChildHierarchicalChangeInformation child in AddedDeletedChildInformationById.Values)
                {
                    if (string.IsNullOrEmpty(child.FullPath)) continue;
                    if (ResilientPath.IsChildOf(child.FullPath, path))
                    {
                        sis.DeepStructuralChanges = true;
                    }
                }
            }
            return sis;
        }

        //Sync info for self and all its children
        public SandboxItemSyncInfo GetSandboxItemSyncInfoForFolder(String path)
        {
            // Own flags come first and are then merged with every descendant's flags; the
            // descendant pass only sets flags and never clears them.
            SandboxItemSyncInfo sis = GetOwnSandboxItemSyncInfoForFolder(path);
            return GetSandboxItemSyncInfoBasedOnChildren(path, sis);

        }

        /// <summary>
        /// Lists descendant paths that have Outgoing for OUTGOING, or Incoming for INCOMING; any
        /// other status gives an empty list. Every entry is scanned, so the cost grows with the
        /// cache size.
        /// </summary>
        public List<String> GetPathsOfChangedChildren(String path, ArtifactStatus status)
        {
            List<String> pathSpace = new List<string>();
            foreach (String pth in syncInfos.Keys)
            {
                if (ResilientPath.IsChildOf(pth, path))
                {
                    //It is a child
                    //However we need not compute the sync information explicitly for children
                    SandboxItemSyncInfo sis = syncInfos[pth];
                    if (status == ArtifactStatus.OUTGOING && sis.Outgoing)
                    {
                        pathSpace.Add(pth);
                    }
                    if (status == ArtifactStatus.INCOMING && sis.Incoming)
                    {
                        pathSpace.Add(pth);
                    }
                }
            }

            return pathSpace;
        }

        /// <summary>
        /// ORs the flags of every descendant into info and returns that same object. Added, deleted
        /// or moved direct children give StructuralChanges, plus Unresolved when the child is
        /// neither incoming nor outgoing; deeper ones give DeepStructuralChanges. Example:
        /// C:\s\a\new.txt added locally marks C:\s\a structural and unresolved, and C:\s
        /// deep-structural.
        /// </summary>
        public SandboxItemSyncInfo GetSandboxItemSyncInfoBasedOnChildren(string path, SandboxItemSyncInfo info)
        {
            foreach (String pth in syncInfos.Keys)
            {
                if (ResilientPath.IsChildOf(pth, path))
                {
                    //It is a child
                    //However we need not compute the sync information explicitly for children
                    SandboxItemSyncInfo sis = syncInfos[pth];
                    if (sis.Incoming)
                    {
                        info.Incoming = true;
                    }
                    if (sis.Outgoing)
                    {
                        info.Outgoing = true;
                    }
                    if (sis.Locked)
                    {
                        info.Locked = true;
                    }
                    if (sis.Conflict)
                    {
                        info.Conflict = true;
                    }
                    if (sis.LocalConflict)
                    {
                        info.LocalConflict = true;
                    }
                    if (sis.PotentialConflict)
                    {
                        info.PotentialConflict = true;
                    }
                    if (sis.Unresolved)
                    {
                        info.Unresolved = true;
                    }
                    if (sis.Added || sis.Deleted || sis.Moved)
                    {
                        //If the unresolved change has been added or deleted, then set the information about how this unresolved action can be resolved, false;
                        if (ResilientPath.IsDirectChildOf(pth, path))
                        {
                            if (!sis.Outgoing && !sis.Incoming)
                            {
                                info.Unresolved = true;
                            }
                            info.StructuralChanges = true;
                        }
                        else
                        {
                            info.DeepStructuralChanges = true;
                        }
                    }
                }
            }

            return info;
        }

        //This method stores information about prospective victims i.e., the folder of the previous item location, on the previous file location.
        //It is useful when someone does a inner structural change and moves some folder to another place, it will get that folder (or file, in our case) and stick in the moved item cache.
        //Then, it will be shown with a outgoing-structural change decorator, because it has been moved.
        //Basically just for visuals, we need this cache.
        public void AddProspectiveMoveVictims(String versionableId, String fileOrFolderFullName)
        {
            // The last write wins for each versionable id, and the ids compare case-insensitively.
            if (MovedItemsCache.ContainsKey(versionableId))
            {
                MovedItemsCache[versionableId] = fileOrFolderFullName;
            }
            else
            {
                MovedItemsCache.Add(versionableId, fileOrFolderFullName);
            }
        }

        /// <summary>
        /// Only paths containing the ignore file name are used. Their folders, made relative to
        /// cfa, become the roots of one server query at depth 1, and the returned ignored files and
        /// folders are made absolute again by combining them with cfa. With no such path the server
        /// is not contacted and the list is empty.
        /// </summary>
        private List<String> GetIgnoredItems(String cfa, List<String> paths, IProgressMonitor monitor)
        {
            List<String> ignoredItems = new List<string>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.REFRESH_LOCAL_CHANGES_MESSAGE, 15);
            //algorithm - do a restcall to getignored resources under a particular path with depth 1 (files and folders)
            //load the list based on returned items.
            List<String> ignoredItemRoots = new List<string>();
            foreach (String s in paths)
            {
                // A substring test, so any path containing that text anywhere, for instance inside
                // a folder name, also counts.
                if (s.Contains(".jazzignore"))
                {
                    String ignoredFolder = ResilientPath.GetDirectoryName(s);
                    String resourcePath = FilesystemClient.DefaultInstance.GetRelativePath(ignoredFolder, cfa);
                    ignoredItemRoots.Add(resourcePath);
                }
            }
            if (ignoredItemRoots.Count > 0)
            {
                IFilesystemRestClient server = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 1));
                monitor.Worked(2);
                ParmsGetIgnoredResourcesPaths restParams = new ParmsGetIgnoredResourcesPaths();
                restParams.sandboxRoot = cfa;
                // Depth 1 limits the query to the direct files and folders of each root.
                restParams.depth = 1;
                restParams.roots = ignoredItemRoots.ToArray();
                IgnoredResourcesDTO ignoredList = server.getIgnoredResources(restParams, new SubProgressMonitor(monitor, restParams.roots.Length));
                monitor.Worked(50);
                if (ignoredList.IgnoredFiles != null)
                {
                    foreach (PathDTO path in ignoredList.IgnoredFiles)
                    {
                        String resourcePath = PathUtil.GetResourcePath(path);
                        String fullPath = ResilientPath.Combine(cfa, resourcePath);
                        ignoredItems.Add(fullPath);
                    }
                }
                if (ignoredList.IgnoredFolders != null)
                {
                    foreach (PathDTO path in ignoredList.IgnoredFolders)
                    {
                        String resourcePath = PathUtil.GetResourcePath(path);
                        String fullPath = ResilientPath.Combine(cfa, resourcePath);
                        ignoredItems.Add(fullPath);
                    }
                }
            }
            return ignoredItems;
        }

        /// <summary>
        /// Resets the state scoped to one sync view. Versionable paths, move hints, pending
        /// accepted folders and syncInfos are kept, so the next rebuild can reuse them and diff
        /// against them.
        /// </summary>
        private void ClearSyncViewCache()
        {
            this.FolderUpdates.Clear();
            this.CacheUpdates.Clear();
            this.moveVictims.Clear();
            this.AcceptedFoldersCache.Clear();
            this.AddedDeletedChildInformationById.Clear();
            this.StructurallyUnresolvedFoldersCache.Clear();
        }

        /// <summary>
        /// Empties the list in place, so holders of the current reference see it empty too.
        /// </summary>
        private void ClearSyncStatusCache()
        {
            this.LockedItemsCache.Clear();
        }

        /// <summary>
        /// Returns the list held by the cache, not a copy; each rebuild clears it at the start.
        /// </summary>
        public List<String> CacheUpdates
        {
            get
            {
                return cacheUpdates;
            }
        }

        /// <summary>
        /// Returns the list held by the cache: old locations of moved items from the latest
        /// rebuild.
        /// </summary>
        public List<String> MoveVictims
        {
            get
            {
                return moveVictims;
            }
        }

        /// <summary>
        /// Creates the instance on first access under lockClass, and that first access also
        /// subscribes the mediator handlers. The read after the lock returns the instance created
        /// by whichever caller got there first.
        /// </summary>
        public static SandboxInformatonCache DefaultInstance
        {
            get
            {
                lock (lockClass)
                {
                    if (null == instance)
                    {
                        instance = new SandboxInformatonCache();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Custom accessors take the auto check-in lock, so subscription changes cannot overlap the
        /// snapshot taken when raising.
        /// </summary>
        internal event EventHandler<AutoCheckinEventArgs> AutoCheckinChanges
        {
            add { lock (_autoCheckinEventLock) { _autoCheckinChanges += value; } }
            remove { lock (_autoCheckinEventLock) { _autoCheckinChanges -= value; } }
        }
        /// <summary>
        /// Copies the invocation list under the lock and invokes each subscriber outside it, so a
        /// handler can subscribe or unsubscribe without blocking. Each call is isolated: an
        /// exception is traced and the remaining subscribers still run. DynamicInvoke wraps handler
        /// exceptions in TargetInvocationException before they reach the catch.
        /// </summary>
        public void OnAutoCheckInChanges(IDictionary<string, UnresolvedFileSyncInfo> changes)
        {
            List<Delegate> subscribers = null;
            lock (_autoCheckinEventLock)
            {
                if (this._autoCheckinChanges != null)
                {
                    Delegate[] invocationList =
                        this._autoCheckinChanges.GetInvocationList();
                    if (invocationList.Length > 0)
                    {
                        subscribers = new List<Delegate>();
                        subscribers.AddRange(invocationList);
                    }
                }
            }
            if (subscribers != null)
            {
                foreach (Delegate subscriber in subscribers)
                {
                    try
                    {
                        subscriber.DynamicInvoke(this, new AutoCheckinEventArgs(changes));
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every existing registration of the handler first, so adding the same handler
        /// repeatedly leaves one copy. The nested lock in the remove call is allowed because the
        /// monitor is reentrant.
        /// </summary>
        public void AddAutoCheckDelegate(EventHandler<AutoCheckinEventArgs> a)
        {
            lock (_autoCheckinEventLock)
            {
                RemoveAutoCheckinDelegate(a);
                _autoCheckinChanges += a;
            }
        }
        /// <summary>
        /// Delegate.RemoveAll drops every occurrence of the handler, and with no subscription list
        /// the method returns early.
        /// </summary>
        public void RemoveAutoCheckinDelegate(EventHandler<AutoCheckinEventArgs> a)
        {
            lock (_autoCheckinEventLock)
            {
                if (_autoCheckinChanges == null) return;
                _autoCheckinChanges = (EventHandler<AutoCheckinEventArgs>)
                 Delegate.RemoveAll(_autoCheckinChanges, a);
            }
        }
    }
}
