/*
 * Turns port data for a repository, workspace and component into nodes of the pending changes
 * tree, and builds the context menu items, labels, icons and overlays those nodes show. Pending
 * and current port data come from the PortsDataCache singleton. Node builders index a parent's
 * children, clear them and then re-add them, reusing existing PCTreeItem objects found by name,
 * port id, change detail id or versionable id. The current port's changes are grouped under folder
 * nodes built from each change's parent path hint, or chained under the node of the versionable
 * they depend on. Related change sets are fetched through an OperationRunner and swapped in under
 * a shared lock. The remaining static helpers read change incidentals, format move and rename
 * text, normalize paths and query sync data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;

using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.ui.events;
using com.ibm.team.filesystem.ui.handlers.port;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Holds only static members; its shared state is the lock object and the merge-gap display
    /// flag below, both process-wide.
    /// </summary>
    public class PortsUtil
    {
        /// <summary>
        /// Sort prefixes used by GetGroupAndName: folders get "1" and files get "2" in front of
        /// their name, so an ascending sort on GroupAndName lists every folder before every file.
        /// </summary>
        private const int folderIndicator = 1;
        private const int fileIndicator = 2;

        /// <summary>
        /// Guards the compare, removal and re-adding of RELATED_CHANGESET children in the
        /// AddRelatedChangeSetsInBackground completion callback, so two callbacks cannot interleave
        /// those steps.
        /// </summary>
        private static object lockinstance = new object();
        /// <summary>
        /// Backs ShowMergeGapInPendingChanges; it starts true and is read and written without
        /// locking.
        /// </summary>
        private static Boolean showInPendingChanges = true;
       
        /// <summary>
        /// This will force the port cache to refresh the entire cache using the sync view provided.
        /// We use this when LoadPending Changes is start so that it will block until the cache
        /// is updated in the bg thread.
        /// </summary>
        /// <param name="syncViewDto">SyncViewDTO</param>
        public static void ForceRefreshPortDataCache(SyncViewDTO syncViewDto)
        {
            // Only forwards to the cache singleton; any blocking happens inside PortsDataCache.
            PortsDataCache.Instance.ForceRefeshAllCache(syncViewDto);
        }

        /// <summary>
        /// Using the data from the PortsDataCache, this will create the PENDING_PORT nodes
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        public static void CreatePendingPortNode(PCTreeItem parent, String repositoryUrl, String workspaceId, String componentId)
        {
            // The cache may return null for an unknown workspace or component. In that case the
            // parent's existing children are left as they are, because the overload below, which
            // clears them, is not called.
            PortWrapper[] pendingPorts = PortsDataCache.Instance.GetPendingPorts(repositoryUrl, workspaceId, componentId);

            if (pendingPorts != null)
            {
                CreatePendingPortNode(parent, pendingPorts);
            }
        }

        /// <summary>
        /// This will create the PENDING_PORT nodes using the supplied data.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="pendingPortWrappers"></param>
        public static void CreatePendingPortNode(PCTreeItem parent, PortWrapper[] pendingPortWrappers)
        {
            // Children are indexed first and then removed, so the loop below can put back the same
            // PCTreeItem object for each port whose PortItemId was already shown. Ports no longer
            // returned are simply not re-added. CacheChildren throws ArgumentException if two
            // cached children share a key.
            Dictionary<String, PCTreeItem> subItems = CacheChildren(parent);
            ClearChildren(parent);

            if (pendingPortWrappers != null)
            {
                foreach (PortWrapper pendingPort in pendingPortWrappers)
                {
                    String label = pendingPort.SourceChangeSet.ChangeSetComment;
                    PCTreeItem portItem;
                    // The lookup is keyed by PortItemId, which matches how CacheChildren indexes
                    // children whose handle is a PortWrapper. Example: if ports P1 and P2 were
                    // shown and the new data holds P2 and P3, P2's node is reused, P3 gets a new
                    // node and P1 disappears.
                    if (!subItems.TryGetValue(pendingPort.PortItemId, out portItem))
                    {
                        portItem = new PCTreeItem();
                    }

                    // The label is the source change set's comment. SourceChangeSet is
                    // dereferenced without a null check, so every pending port must carry one.
                    portItem.Update(label, PCTreeItemType.PENDING_PORT, parent, pendingPort, null);
                    // The change-set details shown on the port node come from its source change
                    // set. Both trailing flags are passed false, as in every UpdateChangeSet call
                    // in this class.
                    TreeItemsUtil.UpdateChangeSet(portItem, parent, pendingPort.SourceChangeSet, false, false);
                    parent.Add(portItem);
                }
            }
        }

        /// <summary>
        /// This will create the CURRENT_PORT node
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="currentPort"></param>
        /// <param name="addChangeDetails"></param>
        public static void CreateCurrentPortNode(PCTreeItem parent, CurrentPortWrapper currentPort, Boolean addChangeDetails)
        {
            if (currentPort != null)
            {
                // Unlike a pending port, a current port may have no source change set; its node
                // then gets an empty label instead of failing.
                String label = currentPort.SourceChangeSet != null ? currentPort.SourceChangeSet.ChangeSetComment : String.Empty;
                // With a non-null parent, GetTreeNodeOfType delegates to
                // TreeItemsUtil.UpdateChildren. The Contains check below attaches the returned
                // node only when the parent does not already hold it, so the node is never added
                // twice.
                PCTreeItem currentPortItem = GetTreeNodeOfType(parent, PCTreeItemType.CURRENT_PORT);

                currentPortItem.Update(label, PCTreeItemType.CURRENT_PORT, parent, currentPort, parent.CFA);
                if (!parent.Contains(currentPortItem))
                {
                    parent.Add(currentPortItem);
                }

                // Change details are built only on request, and only when the port actually lists
                // changes. AddChangeDetails makes the same check, so this outer test only skips
                // the call.
                if (addChangeDetails)
                {
                    if (currentPort.Changes != null && currentPort.Changes.Length > 0)
                    {
                        AddChangeDetails(currentPortItem, currentPort, true);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the port changes node under the ALL_PORT_CHANGES_FOLDER to be used later.
        /// </summary>
        public static void CreatePortChangesNode()
        {
            GetTreeNodeOfType(null, PCTreeItemType.ALL_PORT_CHANGES_FOLDER);
        }

        /// <summary>
        /// Adds change details to the supplied parent item by using the data in the CurrentPortWrapper
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="currentPort"></param>
        /// <param name="showResolvedChanges"></param>
        public static void AddChangeDetails(PCTreeItem parent, CurrentPortWrapper currentPort, Boolean showResolvedChanges)
        {
            // With no changes, the parent's existing children are kept untouched and nothing is
            // cleared.
            if (currentPort != null && currentPort.Changes != null && currentPort.Changes.Length > 0)
            {
                Dictionary<String, PCTreeItem> pathToFolderNodeMapping;
                Dictionary<PCTreeItem, Dictionary<String, PCTreeItem>> folderToChildrenMapping;

                // Folder nodes and their file item nodes are indexed before the parent is cleared,
                // so CreateChangeDetailNode can reattach the same folder and file objects by path
                // and versionable id. CacheVersionableNodes also empties each folder, so a file
                // item comes back below only if its change is still present.
                CacheVersionableNodes(parent, out pathToFolderNodeMapping, out folderToChildrenMapping);
                ClearChildren(parent);

                // Create the buckets/containers for the changes
                List<PortChangeWrapper> resolvedPortChanges = new List<PortChangeWrapper>();
                List<PortChangeWrapper> unresolvedPortChanges = new List<PortChangeWrapper>();
                // Dictionary.Add throws ArgumentException on a repeated key, so every change of
                // the current port must have a distinct VersionableItemId. Resolved changes are
                // mapped too. An unresolved change can therefore still place itself under a
                // resolved zenvonor depends on, even when resolved changes are hidden.
                Dictionary<String, PortChangeWrapper> changesBeingDynamicallyDependedOn = new Dictionary<String, PortChangeWrapper>();
                // This per-call record maps each versionable id placed by dependency to the tree
                // node created for it. It stops a versionable from getting a second node and lets
                // later changes find their parent node.
                Dictionary<String, PCTreeItem> changesBeingDynamicallyDependedOnCache = new Dictionary<String, PCTreeItem>();

                foreach (PortChangeWrapper portChange in currentPort.Changes)
                {
                    // Create a mapping of all changes by versionable id so that dependent versionables
                    // can find the change they depend on
                    changesBeingDynamicallyDependedOn.Add(portChange.VersionableItemId, portChange);

                    // Segregate changes...
                    if (portChange.IsResolved)
                    {
                        resolvedPortChanges.Add(portChange);
                    }
                    else
                    {
                        unresolvedPortChanges.Add(portChange);
                    }
                }

                // Now create the tree nodes starting w unresolveds...
                foreach (PortChangeWrapper portChange in unresolvedPortChanges)
                {
                    // Unresolved changes are placed first. When one of them depends on a resolved
                    // change, the recursive placement creates and records the resolved change's
                    // node at that point. The later resolved pass then skips it instead of making
                    // a duplicate, because CreateChangeDetailNode checks that record for changes
                    // without a path hint.
                    CreateChangeDetailNode(parent, portChange, pathToFolderNodeMapping, folderToChildrenMapping,
                                           changesBeingDynamicallyDependedOn, changesBeingDynamicallyDependedOnCache, showResolvedChanges);
                }

                // .. then the resolveds
                if (showResolvedChanges)
                {
                    // When showResolvedChanges is false, resolved changes get no node of their
                    // own. CreateFileItemNode also hides the resolved details of the unresolved
                    // changes it builds.
                    foreach (PortChangeWrapper portChange in resolvedPortChanges)
                    {
                        CreateChangeDetailNode(parent, portChange, pathToFolderNodeMapping, folderToChildrenMapping,
                                            changesBeingDynamicallyDependedOn, changesBeingDynamicallyDependedOnCache, showResolvedChanges);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the CURRENT_PORT node
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="addChangeDetails"></param>
        public static void CreateCurrentPortNode(PCTreeItem parent, String repositoryUrl, String workspaceId, String componentId, Boolean addChangeDetails)
        {
            // Returns without touching the tree when the cache has no current port for this
            // combination.
            CurrentPortWrapper wrapper = PortsDataCache.Instance.GetCurrentPort(repositoryUrl, workspaceId, componentId);

            if (wrapper != null)
            {
                CreateCurrentPortNode(parent, wrapper, addChangeDetails);
            }
        }

        /// <summary>
        /// Creates the PORT_FOLDER node
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="childItems"></param>
        /// <param name="cfa"></param>
        /// <returns></returns>
        public static PCTreeItem CreatePortFolder(PCTreeItem parent, PCTreeItem[] childItems, String cfa)
        {
            // The PORT_FOLDER node is looked up among the supplied child items rather than under
            // the parent. Update then gives it the resource label and the parent's CFA.
            PCTreeItem portFolderItem = TreeItemsUtil.UpdateChildren(childItems, PCTreeItemType.PORT_FOLDER);

            portFolderItem.Update(FilesystemUILibraryResources.PortFolderName, PCTreeItemType.PORT_FOLDER, parent, null, parent.CFA);

            return portFolderItem;
        }

        /// <summary>
        /// Gets the CurrentPortWrapper from the port cache.  If the cache is not loaded then this call will block 
        /// until the cache is loaded.
        /// </summary>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <returns></returns>
        public static CurrentPortWrapper GetCurrentPortWrapper(String repositoryUrl, String workspaceId, String componentId)
        {
            return PortsDataCache.Instance.GetCurrentPort(repositoryUrl, workspaceId, componentId);
        }

        /// <summary>
        /// Gets the PendingPortWrapper[] from the port cache.  If the cache is not loaded then this call will block 
        /// until the cache is loaded.
        /// </summary>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <returns></returns>
        public static PortWrapper[] GetPendingPortWrappers(String repositoryUrl, String workspaceId, String componentId)
        {
            return PortsDataCache.Instance.GetPendingPorts(repositoryUrl, workspaceId, componentId);
        }

        /// <summary>
        /// Creates the CHANGE_SET node
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="changeSetSyncDto"></param>
        /// <returns></returns>
        public static PCTreeItem CreateChangeSetNode(PCTreeItem parent, ChangeSetSyncDTO changeSetSyncDto)
        {
            // The node is typed OUTGOING_CHANGESET and is attached to the parent before
            // UpdateChangeSet fills in its change-set data.
            PCTreeItem changeSet = new PCTreeItem();
            changeSet.Type = PCTreeItemType.OUTGOING_CHANGESET;
            parent.Add(changeSet);
            TreeItemsUtil.UpdateChangeSet(changeSet, parent, changeSetSyncDto, false, false);

            return changeSet;
        }

        /// <summary>
        /// Updates the CHANGE_SET node with the mergeResult data
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="changeSet"></param>
        /// <param name="changeSetSyncDto"></param>
        public static void UpdateMergeResultNode(PCTreeItem parent, PCTreeItem changeSet, ChangeSetSyncDTO changeSetSyncDto)
        {
            // Makes the same call as CreateChangeSetNode but on an existing node, so the node
            // keeps its place under the parent while its data is replaced.
            TreeItemsUtil.UpdateChangeSet(changeSet, parent, changeSetSyncDto, false, false);
        }

        /// <summary>
        /// Creates unresolved node from UnresolvedFolderSyncDTO[]
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="componentSyncDto"></param>
        public static void PopulateUnresolvedFolder(PCTreeItem parent, ComponentSyncDTO componentSyncDto)
        {
            // A null DTO, or a DTO with no unresolved folders, leaves the parent untouched.
            if (componentSyncDto != null && componentSyncDto.Unresolved != null)
            {
                TreeItemsUtil.PopulateUnresolvedFolders(parent, componentSyncDto.Unresolved, false, false);
            }
        }

        /// <summary>
        /// Gets the PCTreeItem of the specified type that is a child of the parent.  If parent is null then it returns
        /// a PCTreeItem with the specified type.
        /// 
        /// Used to make sure that the items stick around in the PC tree view.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static PCTreeItem GetTreeNodeOfType(PCTreeItem parent, PCTreeItemType type)
        {
            // With a parent, TreeItemsUtil.UpdateChildren supplies the child of that type. Without
            // one, a new detached item is returned and nothing is added to any tree.
            if (parent != null)
            {
                return TreeItemsUtil.UpdateChildren(parent, type);
            }
            return new PCTreeItem();
        }

        /// <summary>
        /// Creates the CURRENT_PORT_FOLDER node
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="cfa"></param>
        /// <returns></returns>
        public static PCTreeItem CreateCurrentPortFolder(PCTreeItem parent, String cfa)
        {
            PCTreeItem currentPortFolderItem = GetTreeNodeOfType(parent, PCTreeItemType.CURRENT_PORT_FOLDER);

            currentPortFolderItem.Update(FilesystemUILibraryResources.CurrentPortFolderName, PCTreeItemType.CURRENT_PORT_FOLDER, parent, null, cfa);
            return currentPortFolderItem;
        }

        /// <summary>
        /// Caches parent's children into a map using their name or the id of their handle as the key and the actual node as the value
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static Dictionary<String, PCTreeItem> CacheChildren(PCTreeItem parent)
        {
            // The capacity is sized to the child count. Children of the five folder types are
            // keyed by Name, and the rest by the id of a PortWrapper or ChangeDetailWrapper
            // handle. Any other child, including one with a null handle, is left out and so cannot
            // be reused after ClearChildren.
            Dictionary<String, PCTreeItem> nodes = new Dictionary<String, PCTreeItem>(parent.Count);
            foreach (PCTreeItem pendingChild in parent)
            {
                // Dictionary.Add throws ArgumentException on a repeated key. Two children with the
                // same folder name, or two sharing a port id or change detail id, therefore make
                // this method throw.
                switch (pendingChild.Type)
                {
                    case PCTreeItemType.CURRENT_PORT_FOLDER:
                    case PCTreeItemType.PENDING_PORT_FOLDER:
                    case PCTreeItemType.PORTED_CHANGES_FOLDER:
                    case PCTreeItemType.UNPORTED_CHANGES_FOLDER:
                    case PCTreeItemType.PORT_FOLDER:
                        {
                            // Map by name for this type because we know that theres only going to be 1 of these at
                            // this level
                            nodes.Add(pendingChild.Name, pendingChild);
                            break;
                        }
                    default:
                        {
                            Object handle = pendingChild.Handle;
                            if (handle != null)
                            {
                                // PortItemId is the key CreatePendingPortNode looks up, and
                                // ChangeDetailId is the key CreateFileItemNode looks up for detail
                                // nodes.
                                if (handle is PortWrapper)
                                {
                                    nodes.Add((handle as PortWrapper).PortItemId, pendingChild);
                                }
                                else if (handle is ChangeDetailWrapper)
                                {
                                    nodes.Add((handle as ChangeDetailWrapper).ChangeDetailId, pendingChild);
                                }
                            }
                            break;
                        }
                }
            }

            return nodes;
        }

        /// <summary>
        /// Removes all children tree nodes from the given parent
        /// </summary>
        /// <param name="parent"></param>
        public static void ClearChildren(PCTreeItem parent)
        {
            parent.Clear();
        }

        /// <summary>
        /// Creates the PENDING_PORT_FOLDER node
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="cfa"></param>
        /// <returns></returns>
        public static PCTreeItem CreatePendingPortFolder(PCTreeItem parent, String cfa)
        {
            PCTreeItem pendingPortFolderItem = GetTreeNodeOfType(parent, PCTreeItemType.PENDING_PORT_FOLDER);

            pendingPortFolderItem.Update(FilesystemUILibraryResources.PendingPortFolderName, PCTreeItemType.PENDING_PORT_FOLDER, parent, null, cfa);

            return pendingPortFolderItem;
        }

        /// <summary>
        /// Returns whether the port cache has ports or is currently fetching ports
        /// </summary>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <returns></returns>
        public static Boolean HasPorts(String repositoryUrl, String workspaceId, String componentId)
        {
            return PortsDataCache.Instance.HasPorts(repositoryUrl, workspaceId, componentId);
        }

        /// <summary>
        /// Returns whether the port cache has Current Port or is currently fetching Current Port
        /// </summary>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <returns></returns>
        public static Boolean HasCurrentPort(String repositoryUrl, String workspaceId, String componentId)
        {
            return PortsDataCache.Instance.HasCurrentPort(repositoryUrl, workspaceId, componentId);
        }

        /// <summary>
        /// Returns whether the port cache has Pending Port or is currently fetching Pending Port
        /// </summary>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <returns></returns>
        public static Boolean HasPendingPorts(String repositoryUrl, String workspaceId, String componentId)
        {
            return PortsDataCache.Instance.HasPendingPorts(repositoryUrl, workspaceId, componentId);
        }

        /// <summary>
        /// True when the change set records a source or an original source, the same two references
        /// AddRelatedChangeSetsInBackground fetches. A null change set gives false.
        /// </summary>
        public static Boolean HasRelatedChangeInfo(ChangeSetSyncDTO changeSet)
        {
            if (changeSet != null)
            {
                if (changeSet.Source != null ||
                    changeSet.OriginalSource != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///  Fetches the related change sets in the background if any exist
        /// </summary>
        /// <param name="changeSet"></param>
        /// <param name="changeSetDto"></param>
        public static void AddRelatedChangeSetsInBackground(PCTreeItem changeSet, ChangeSetSyncDTO changeSetDto)
        {
            // At most two ids are requested: the source first, then the original source. The
            // callback reads the results by position, so this order decides which result is
            // labeled as the source and which as the original source.
            List<String> changeSetIdList = new List<String>(2);
            if (changeSetDto != null)
            {
                if (changeSetDto.Source != null)
                {
                    changeSetIdList.Add(changeSetDto.Source.SourceId);
                }

                if (changeSetDto.OriginalSource != null)
                {
                    changeSetIdList.Add(changeSetDto.OriginalSource.SourceId);
                }

                // Nothing is fetched or changed when the change set has neither reference.
                if (changeSetIdList.Count > 0)
                {
                    ParmsGetChangeSets parms = new ParmsGetChangeSets();
                    parms.changeSetItemIds = changeSetIdList.ToArray();
                    parms.repositoryUrl = changeSetDto.RepositoryUrl;
                    // The related nodes only need the change sets themselves, so their changes and
                    // folders are not requested.
                    parms.settings = new ParmsResolveChangeSet();
                    parms.settings.includeFoldersInChangeLists = false;
                    parms.settings.includeChanges = false;

                    // A HiddenProgressViewer is handed to the runner. The first delegate performs
                    // the fetch, and the second receives the input, the result, the cancellation
                    // flag and any error.
                    OperationRunner<ParmsGetChangeSets, ChangeSetSyncDTO[]> runner = new OperationRunner<ParmsGetChangeSets, ChangeSetSyncDTO[]>(new HiddenProgressViewer());
                    runner.Run(
                        delegate(ParmsGetChangeSets input, IProgressMonitor monitor)
                        {
                            // The monitor is always marked done in the finally block, even when
                            // GetChangeSetDTOs throws.
                            monitor.BeginWork(FilesystemUILibraryResources.FetchingChangeSets, 10);
                            try
                            {
                                return FilesystemClient.DefaultInstance.GetChangeSetDTOs(parms, new SubProgressMonitor(monitor, 7));
                            }
                            finally
                            {
                                monitor.Done();
                            }
                        },
                        parms,
                        delegate(ParmsGetChangeSets input, ChangeSetSyncDTO[] result, bool isCancelled, Exception error)
                        {
                            // The cancellation flag and error are not examined. A null or empty
                            // result leaves the existing related nodes as they are.
                            if (result != null && result.Length > 0)
                            {
                                ChangeSetSyncDTO source = result[0];
                                // A single result is treated as the source, and no original-source
                                // node is built.
                                ChangeSetSyncDTO originalSource = result.Length > 1 ? result[1] : null;

                                // The scan, comparison, removal and re-adding run as one unit
                                // under the class-wide lock.
                                lock (lockinstance)
                                {
                                    List<PCTreeItem> foundRelatedNodeList = new List<PCTreeItem>(2);
                                    if (changeSet.SubItems != null)
                                    {
                                        foreach (PCTreeItem endPoint in changeSet.SubItems)
                                        {
                                            if (endPoint.Type == PCTreeItemType.RELATED_CHANGESET)
                                            {
                                                foundRelatedNodeList.Add(endPoint);
                                            }
                                        }
                                    }

                                    // Existing related nodes are compared with the new results by
                                    // position. Example: existing [S1, O1] against results [S1,
                                    // O1] keeps both nodes. Results [S2] differ in length, so both
                                    // old nodes are removed and one new source node is added.
                                    if (CheckIfNeedToReplaceRelatedNodes(foundRelatedNodeList.ToArray(), result))
                                    {
                                        if (foundRelatedNodeList.Count > 0)
                                        {
                                            foreach (PCTreeItem fNw in foundRelatedNodeList)
                                            {
                                                changeSet.Remove(fNw);
                                            }
                                        }

                                        if (source != null)
                                        {
                                            // Related nodes are appended after the change set's
                                            // other children, with the source before the original
                                            // source.
                                            changeSet.Add(CreateRelatedChangeNode(changeSet, source, FilesystemUILibraryResources.RelatedChangeSetDecorator_Source));
                                        }

                                        if (originalSource != null)
                                        {
                                            changeSet.Add(CreateRelatedChangeNode(changeSet, originalSource, FilesystemUILibraryResources.RelatedChangeSetDecorator_OriginalSource));
                                        }
                                    }
                                }
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Compares two lists to see if and of the passed in objects do not match
        /// </summary>
        /// <param name="existingRelatedNodes"></param>
        /// <param name="newRelatedChangeSets"></param>
        /// <returns></returns>
        private static Boolean CheckIfNeedToReplaceRelatedNodes(PCTreeItem[] existingRelatedNodes, ChangeSetSyncDTO[] newRelatedChangeSets)
        {
            // A null array on either side forces replacement. Two empty arrays compare equal and
            // need none.
            if (existingRelatedNodes == null || newRelatedChangeSets == null)
            {
                return true;
            }

            if (existingRelatedNodes.Length != newRelatedChangeSets.Length)
            {
                return true;
            }

            // Order matters: [A, B] against [B, A] counts as a mismatch even though the same
            // change sets are present.
            for (int i = 0; i < existingRelatedNodes.Length; i++)
            {
                PCTreeItem existingNode = existingRelatedNodes[i];

                // A related node whose handle is not a ChangeSetSyncDTO can never match, so it
                // forces replacement.
                if (!(existingNode.Handle is ChangeSetSyncDTO))
                {
                    return true;
                }

                if (!(existingNode.Handle as ChangeSetSyncDTO).ChangeSetItemId.Equals(newRelatedChangeSets[i].ChangeSetItemId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the a readonly change set under the parent to be added to the end of the parent's tree nodes with a
        /// special decorator to signify that this change set is related to the parent
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="handle"></param>
        /// <param name="decoratorText"></param>
        /// <returns></returns>
        private static PCTreeItem CreateRelatedChangeNode(PCTreeItem parent, ChangeSetSyncDTO handle, String decoratorText)
        {
            // The node shares the parent's CFA. Decorator1 shows the author, and Decorator4
            // carries the caller's text telling whether it is the source or the original source.
            PCTreeItem item = new PCTreeItem(handle.ChangeSetComment, PCTreeItemType.RELATED_CHANGESET, parent, handle, parent.CFA);
            item.Decorator1 = handle.AuthorContributorName;
            item.Decorator4 = decoratorText;
            // Only inactive change sets get the compchange icon; active ones keep whatever icon
            // the constructor set. Every related node gets the originalcs overlay.
            if (!handle.IsActive)
            {
                item.Icon = "images\\compchange.gif";
            }
            item.Overlay1 = "images\\originalcs_ovr.gif";
            return item;
        }

        /// <summary>
        /// Returns whether the change set passed in is the same as the changeset that the Current Port is
        /// outputting to before completing the port.
        /// </summary>
        /// <param name="changeSet"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <returns></returns>
        public static Boolean IsPortOutputChangeSet(ChangeSetSyncDTO changeSet, String repositoryUrl, String workspaceId, String componentId)
        {
            // When the cache reports no current port for this combination, the answer is false
            // without reading the wrapper. A current port without a target change set also gives
            // false.
            if (HasCurrentPort(repositoryUrl, workspaceId, componentId))
            {
                CurrentPortWrapper currentPortWrapper = GetCurrentPortWrapper(repositoryUrl, workspaceId, componentId);
                if (currentPortWrapper != null && currentPortWrapper.TargetChangeSet != null)
                {
                    // The passed change set is dereferenced here, so it must not be null whenever
                    // the current port has a target.
                    return changeSet.ChangeSetItemId.Equals(currentPortWrapper.TargetChangeSet.ChangeSetItemId);
                }
            }
            
            return false;
        }

        /// <summary>
        /// Retrieves the list of menu items that are contributed by the contributors for the PC tree.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="selection"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public static List<ContributedMenuItem> GetContributedMenuItems(PCTreeItemType type, List<PCTreeItem> selection, AbstractPendingChangesControl control)
        {
            // An empty or null selection yields null, while a selection lacking workspace or
            // component context yields an empty list. Callers can tell the two cases apart.
            if (selection == null || selection.Count == 0)
            {
                return null;
            }

            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
            
            // Context is taken from the first selected item only, by searching its handles for the
            // component and workspace DTOs.
            PCTreeItem firstItem = selection[0];
            ComponentSyncDTO componentDto = firstItem.FindHandleOfType<ComponentSyncDTO>();
            WorkspaceSyncDTO workspaceDto = firstItem.FindHandleOfType<WorkspaceSyncDTO>();

            if (workspaceDto == null || componentDto == null)
            {
                return menuItems;
            }

            return GetContributedMenuItems(type, selection, workspaceDto.RepositoryUrl, workspaceDto.WorkspaceItemId,
                                           workspaceDto.WorkspaceName, componentDto.ComponentItemId, componentDto.ComponentName, control);
        }

        public static void HandleDoubleClick(PCTreeItem selection, System.Windows.DependencyObject parent)
        {
            // Only port change items and port change details react to a double click. Anything
            // else, or a node without workspace and component context, is ignored.
            if (selection == null)
            {
                return;
            }

            if (selection.Type != PCTreeItemType.PORT_CHANGE_ITEM && selection.Type != PCTreeItemType.PORT_CHANGE_DETAIL)
            {
                return;
            }

            ComponentSyncDTO componentDto = selection.FindHandleOfType<ComponentSyncDTO>();
            WorkspaceSyncDTO workspaceDto = selection.FindHandleOfType<WorkspaceSyncDTO>();

            if (workspaceDto == null || componentDto == null)
            {
                return;
            }

            PortsUtil.OpenChangeInCompareEditor(selection, workspaceDto.RepositoryUrl, workspaceDto.WorkspaceItemId, componentDto.ComponentItemId, parent);
        }

        public static void OpenChangeInCompareEditor(PCTreeItem selection, String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            // The command comes from the current pending-changes command provider, and the handler
            // runs on a one-item selection.
            RoutedUICommand command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenChangeCommand;
            List<PCTreeItem> selectionList = new List<PCTreeItem>(1);
            selectionList.Add(selection);

            OpenChangeInCompareEditorHandler handler = new OpenChangeInCompareEditorHandler(parent, command, selectionList, repositoryUrl, workspaceId, componentId);
            handler.ExecuteCommandExplicitly(parent);
        }

        /// <summary>
        /// Retrieves the list of menu items that are contributed by the contributors for the PC tree.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="workspaceName"></param>
        /// <param name="componentId"></param>
        /// <param name="componentName"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public static List<ContributedMenuItem> GetContributedMenuItems(PCTreeItemType type, List<PCTreeItem> selection,
                                                                         String repositoryUrl, String workspaceId, String workspaceName,
                                                                         String componentId, String componentName, AbstractPendingChangesControl control)
        {
            if (selection == null || selection.Count == 0)
            {
                return null;
            }

            // These flags are set by CheckForResolvedUnresolvedChanges, and only in the
            // PORT_CHANGE_ITEM and PORT_CHANGE_DETAIL cases.
            Boolean hasResolved, hasUnresolved;
            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
            IPendingChangesCommandsProvider commandProvider = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider;
            // Types not listed here produce an empty list rather than null.
            switch (type)
            {
                case PCTreeItemType.CURRENT_PORT:
                    {
                        // The current port's target change set is looked up among the outgoing
                        // change sets of the sync view held by SyncCache. It stays null when the
                        // selection is not exactly one current port or the target is not among
                        // those change sets, and the Complete handler then receives null.
                        ChangeSetSyncDTO outputChangeSet = FindChangeSetInSyncViewDto(selection, SyncCache.Instance.GetSyncView(), workspaceId, componentId);

                        // Abandon is added before Complete, which is the order of the returned
                        // list.
                        AddAbandonCurrentPortMenu(menuItems, commandProvider, repositoryUrl, workspaceId, componentId, control);
                        AddCompleteCurrentPortMenu(menuItems, commandProvider, repositoryUrl, workspaceId, componentId, control, outputChangeSet);
                    }
                    break;
                case PCTreeItemType.PENDING_PORT:
                    {
                        AddRemovePendingPortsMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                    }
                    break;
                case PCTreeItemType.PENDING_PORT_FOLDER:
                    {
                        AddStartPendingPortMenu(menuItems, commandProvider, repositoryUrl, workspaceId, componentId, control);
                    }
                    break;
                case PCTreeItemType.PORT_CHANGE_ITEM:
                    {
                        // either all resolved or all unresolved, not both
                        CheckForResolvedUnresolvedChanges(type, selection, out hasResolved, out hasUnresolved);
                        // A selection that mixes resolved and unresolved changes gets no items at
                        // all. A selection with no PortChangeWrapper handles sets neither flag and
                        // gets only the Open and Merge items.
                        if (!(hasResolved && hasUnresolved))
                        {
                            AddOpenInCompareEditorMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                            AddMergeChangeMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                            if (hasUnresolved)
                            {
                                // Set Parent Folder is offered only for unresolved change items;
                                // change details never get it.
                                AddSetParentFolderMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                                AddResolveWithProposedMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                                AddMarkAsResolvedMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                            }
                            else if (hasResolved)
                            {
                                AddMarkAsUnresolvedMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                                AddUndoChangeMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                            }
                        }
                    }
                    break;
                case PCTreeItemType.PORT_CHANGE_DETAIL:
                    {
                        // either all resolved or all unresolved, not both
                        CheckForResolvedUnresolvedChanges(type, selection, out hasResolved, out hasUnresolved);
                        // Follows the same rules as change items, except that Set Parent Folder is
                        // not offered.
                        if (!(hasResolved && hasUnresolved))
                        {
                            AddOpenInCompareEditorMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                            AddMergeChangeMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                            if (hasUnresolved)
                            {
                                AddResolveWithProposedMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                                AddMarkAsResolvedMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                            }
                            else if (hasResolved)
                            {
                                AddMarkAsUnresolvedMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                                AddUndoChangeMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, control);
                            }
                        }
                    }
                    break;
            }

            return menuItems;
        }

        public static List<ContributedMenuItem> GetContributedMenuItemsForPortWrappers(List<PortWrapper> selection, String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            // Unlike the tree-node overloads, this builds only the Remove Pending Ports item, and
            // it builds it from port wrappers instead of tree nodes.
            if (selection == null || selection.Count < 1)
            {
                return null;
            }

            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
            IPendingChangesCommandsProvider commandProvider = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider;
            AddRemovePendingPortsMenu(menuItems, commandProvider, selection, repositoryUrl, workspaceId, componentId, parent);

            return menuItems;
        }

        /// <summary>
        /// Adds a contributed menu item for each node being selected if it has one of the properties that signifies
        /// that the item can be opened in the Port Editor
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="workspaceName"></param>
        /// <param name="componentId"></param>
        /// <param name="componentName"></param>
        /// <param name="control"></param>
        private static void AddPortEditorMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                              String repositoryUrl, String workspaceId, String workspaceName, String componentId, String componentName, AbstractPendingChangesControl control)
        {
            // The port editor input needs the first selected item's CFA; when there is none, no
            // item is added.
            String cfa = null;
            if (selection != null && selection.Count > 0)
            {
                cfa = selection[0].CFA;
            }

            if (cfa != null)
            {
                PortEditorInput input = new PortEditorInput(repositoryUrl, workspaceId, workspaceName, componentId, componentName, cfa);
                OpenPortEditorHandler handler = new OpenPortEditorHandler(control, commandProvider.OpenPortEditor, input);
                menuItems.Add(handler.GetContributedMenuItem());
            }
        }

        public static int CountResolvedChanges(CurrentPortWrapper portWrapper)
        {
            int countResolvedChanges = 0;

            // Have to recursively check each group as you could have a resolved container with unresolved details, and
            // more importantly where the resolved details are not actually being shown in the report.
            if (portWrapper != null && portWrapper.Changes != null && portWrapper.Changes.Length > 0)
            {
                foreach (PortChangeWrapper group in portWrapper.Changes)
                {
                    // A resolved group counts itself plus every one of its details, whatever each
                    // detail's own flag says. An unresolved group counts only its resolved
                    // details. Example: a resolved group with 2 details adds 3, and an unresolved
                    // group with one resolved and one unresolved detail adds 1, giving 4.
                    // ChangeDetails is read without a null check, so each group must have an
                    // array.
                    if (group.IsResolved)
                    {
                        countResolvedChanges += group.ChangeDetails.Length + 1;
                    }
                    else
                    {
                        ChangeDetailWrapper[] details = group.ChangeDetails;
                        foreach (ChangeDetailWrapper detail in details)
                        {
                            if (detail.IsResolved)
                            {
                                countResolvedChanges++;
                            }
                        }
                    }
                }
            }

            return countResolvedChanges;
        }

        /// <summary>
        /// Scans the whole selection and sets a flag when at least one matching handle is resolved
        /// or unresolved. Handles of other types are skipped, and any type other than the two port
        /// change types leaves both flags false.
        /// </summary>
        private static void CheckForResolvedUnresolvedChanges(PCTreeItemType type, List<PCTreeItem> selection, out Boolean hasResolved, out Boolean hasUnresolved)
        {
            hasResolved = false;
            hasUnresolved = false;

            if (type == PCTreeItemType.PORT_CHANGE_ITEM)
            {
                foreach (PCTreeItem selItem in selection)
                {
                    if (selItem.Handle is PortChangeWrapper)
                    {
                        PortChangeWrapper portChange = selItem.Handle as PortChangeWrapper;
                        if (portChange.IsResolved)
                        {
                            hasResolved = true;
                        }
                        else
                        {
                            hasUnresolved = true;
                        }
                    }
                }
            }
            else if (type == PCTreeItemType.PORT_CHANGE_DETAIL)
            {
                foreach (PCTreeItem selItem in selection)
                {
                    if (selItem.Handle is ChangeDetailWrapper)
                    {
                        ChangeDetailWrapper detail = selItem.Handle as ChangeDetailWrapper;
                        if (detail.IsResolved)
                        {
                            hasResolved = true;
                        }
                        else
                        {
                            hasUnresolved = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the contributor menu for the "Start Port" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddStartPendingPortMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider,
                                                    String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            // Each Add method builds its handler from the provider's command and the workspace
            // context, then keeps only the handler's contributed menu item.
            StartPortOperationHandler handler = new StartPortOperationHandler(parent, commandProvider.StartPort, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        /// <summary>
        /// Adds the contributor menu for the "Abandon Current Port" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddAbandonCurrentPortMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            AbandonCurrentPortHandler handler = new AbandonCurrentPortHandler(parent, commandProvider.AbandonCurrentPort, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        /// <summary>
        /// Adds the contributor menu for the "OpenInCompareEditor" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddOpenInCompareEditorMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                                       String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            // Open in Compare Editor is the only item that asks its handler first;
            // ShouldContributeMenu can leave it out of the list.
            OpenChangeInCompareEditorHandler handler = new OpenChangeInCompareEditorHandler(parent, commandProvider.OpenChangeCommand, selection, repositoryUrl, workspaceId, componentId);
            if (handler.ShouldContributeMenu())
            {
                menuItems.Add(handler.GetContributedMenuItem());
            }
        }

        /// <summary>
        /// Adds the contributor menu for the "Auto Resolve Change" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddAutoResolveChangeMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                                     String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            AutoResolveChangeHandler handler = new AutoResolveChangeHandler(parent, commandProvider.AutoResolveChange, selection, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        /// <summary>
        /// Adds the contributor menu for the "Resolve With Proposed Action" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddResolveWithProposedMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                                       String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            ResolveWithProposedActionHandler handler = new ResolveWithProposedActionHandler(parent, commandProvider.ResolveChangeWithProposed, selection, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        /// <summary>
        /// Adds the contributor menu for the "Merge Change" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddMergeChangeMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                               String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            MergeChangeHandler handler = new MergeChangeHandler(parent, commandProvider.MergeChange, selection, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        /// <summary>
        /// Adds the contributor menu for the "CompletePendingPort" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        /// <param name="targetChangeSet"></param>
        private static void AddCompleteCurrentPortMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider,
                                                       String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent, ChangeSetSyncDTO targetChangeSet)
        {
            // The handler is built with a true flag and with the target change set found by
            // FindChangeSetInSyncViewDto, which may be null.
            ContributedMenuItem item = (new CompleteCurrentPortHandler(parent, commandProvider.CompleteCurrentPort, repositoryUrl, workspaceId, componentId, true, targetChangeSet)).GetContributedMenuItem();
            menuItems.Add(item);
        }

        /// <summary>
        /// Adds the contributor menu for the "MarkChangeAsResolved" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddMarkAsResolvedMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                                  String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            MarkChangeAsResolvedHandler handler = new MarkChangeAsResolvedHandler(parent, commandProvider.MarkChangeAsResolved, selection, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        /// <summary>
        /// Adds the contributor menu for the "MarkChangeAsUnresolved" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddMarkAsUnresolvedMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                                    String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            MarkChangeAsUnresolvedHandler handler = new MarkChangeAsUnresolvedHandler(parent, commandProvider.MarkChangeAsUnresolved, selection, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        /// <summary>
        /// Adds the contributor menu for the "RemovePendingPorts" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddRemovePendingPortsMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                                      String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            RemovePendingPortsHandler handler = new RemovePendingPortsHandler(parent, commandProvider.RemovePendingPorts, selection, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

         /// <summary>
        /// Adds the contributor menu for the "RemovePendingPorts" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddRemovePendingPortsMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PortWrapper> selection,
                                                      String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            // Builds the same item as the overload above, but from PortWrapper objects rather than
            // tree nodes; GetContributedMenuItemsForPortWrappers calls this one.
            RemovePendingPortsHandler handler = new RemovePendingPortsHandler(parent, commandProvider.RemovePendingPorts, selection, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        /// <summary>
        /// Adds the contributor menu for the "UndoChange" operation.
        /// </summary>
        /// <param name="menuItems"></param>
        /// <param name="commandProvider"></param>
        /// <param name="selection"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="parent"></param>
        private static void AddUndoChangeMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                              String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            UndoChangeHandler handler = new UndoChangeHandler(parent, commandProvider.UndoChange, selection, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        private static void AddSetParentFolderMenu(List<ContributedMenuItem> menuItems, IPendingChangesCommandsProvider commandProvider, List<PCTreeItem> selection,
                                                    String repositoryUrl, String workspaceId, String componentId, System.Windows.DependencyObject parent)
        {
            SetParentFolderHandler handler = new SetParentFolderHandler(parent, commandProvider.SetParentFolder, selection, repositoryUrl, workspaceId, componentId);
            menuItems.Add(handler.GetContributedMenuItem());
        }

        /// <summary>
        /// Looks through all the components' sync data for a change set.  Used by the menu handlers to be able
        /// to see if a given change-set is the port target so they can decide whether to present the option to
        /// complete or not.
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="syncViewDto"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <returns></returns>
        private static ChangeSetSyncDTO FindChangeSetInSyncViewDto(List<PCTreeItem> selection, SyncViewDTO syncViewDto, String workspaceId, String componentId)
        {
            // Any missing input returns null, as does a selection of zero or several items.
            if (syncViewDto == null || workspaceId == null || componentId == null)
            {
                return null;
            }

            if (selection == null || selection.Count != 1)
            {
                return null;
            }
            
            String changeSetId = null;
            PCTreeItem item = selection[0];
            // Only a CurrentPortWrapper handle supplies an id. Otherwise changeSetId stays null
            // and, as long as change-set ids are non-null, no Equals test below succeeds.
            if (item.Handle is CurrentPortWrapper)
            {
                CurrentPortWrapper currentPortWrapper = item.Handle as CurrentPortWrapper;
                if (currentPortWrapper.TargetChangeSet != null)
                {
                    changeSetId = currentPortWrapper.TargetChangeSet.ChangeSetItemId;
                }
            }

            if (syncViewDto.Workspaces != null && syncViewDto.Workspaces.Length > 0)
            {
                foreach (WorkspaceSyncDTO workspaceDto in syncViewDto.Workspaces)
                {
                    // The search returns null at the first matching workspace that has no
                    // components, and at the first matching component that has no outgoing change
                    // sets. Only the change sets after the basis are searched.
                    if (workspaceDto.WorkspaceItemId.Equals(workspaceId))
                    {
                        if (workspaceDto.Components == null)
                        {
                            return null;
                        }

                        foreach (ComponentSyncDTO componentDto in workspaceDto.Components)
                        {
                            if (componentDto.ComponentItemId.Equals(componentId))
                            {
                                if (componentDto.OutgoingChangeSetsAfterBasis == null)
                                {
                                    return null;
                                }

                                foreach (ChangeSetSyncDTO changeSetDto in componentDto.OutgoingChangeSetsAfterBasis)
                                {
                                    if (changeSetDto.ChangeSetItemId.Equals(changeSetId))
                                    {
                                        return changeSetDto;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the PORT_CHANGE_ITEM node for the given change, either under a folder node built from the change's
        /// parent path hint or under the node of the versionable that the change depends on.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="changeWrapper"></param>
        /// <param name="folderPathToNodeMap"></param>
        /// <param name="folderToChildVersionableMap"></param>
        /// <param name="dependentVersionableIdToChange"></param>
        /// <param name="dependentVersionableIdToTreeItem"></param>
        /// <param name="showResolvedChanges"></param>
        private static void CreateChangeDetailNode(PCTreeItem parent, PortChangeWrapper changeWrapper,
                                                   Dictionary<String, PCTreeItem> folderPathToNodeMap,
                                                   Dictionary<PCTreeItem, Dictionary<String, PCTreeItem>> folderToChildVersionableMap,
                                                   Dictionary<String, PortChangeWrapper> dependentVersionableIdToChange,
                                                   Dictionary<String, PCTreeItem> dependentVersionableIdToTreeItem, Boolean showResolvedChanges)
        {
            // Changes that carry no versionable change get no node.
            if (!changeWrapper.HasVersionableChange)
            {
                return;
            }

            if (changeWrapper.ParentPathHint != null)
            {
                // Trim removes separators from both ends, not just the start. Example: "/src/ui/"
                // becomes "src/ui", and "/" becomes an empty string, which is shown as a folder
                // named "/".
                String folderPath = TrimLeadingDirectorySeparator(changeWrapper.ParentPathHint);
                PCTreeItem folderNode = null;
                // Folder nodes are looked up by trimmed path in the map that CacheVersionableNodes
                // filled with the previous folder names. A new folder node is added to the same
                // map, so later changes with the same hint share it.
                if (!folderPathToNodeMap.TryGetValue(folderPath, out folderNode))
                {
                    String folderName = folderPath;
                    if (folderName.Equals(String.Empty))
                    {
                        folderName = "/";
                    }

                    folderNode = new PCTreeItem(folderName, PCTreeItemType.PORT_CHANGE_PARENT, parent, null, parent.CFA);
                    // New folder nodes start expanded, and their children are sorted folders
                    // first, then files, each by name.
                    folderNode.Expanded = true;
                    MakeFileItemNodeSortableOnName(folderNode);
                    folderPathToNodeMap.Add(folderPath, folderNode);
                }

                if (folderNode != null)
                {
                    // Reused folder nodes were removed along with the parent's children, so each
                    // one is attached again the first time a change lands in it during this call.
                    if (!parent.Contains(folderNode))
                    {
                        parent.Add(folderNode);
                    }

                    Dictionary<String, PCTreeItem> fileItemNodes;
                    PCTreeItem fileItemNode = null;
                    // The file item node from the previous build is reused when this folder held
                    // one for the same versionable id; otherwise CreateFileItemNode makes a new
                    // one.
                    if (folderToChildVersionableMap.TryGetValue(folderNode, out fileItemNodes) && fileItemNodes != null)
                    {
                        fileItemNodes.TryGetValue(changeWrapper.VersionableItemId, out fileItemNode);
                    }

                    CreateFileItemNode(folderNode, changeWrapper, fileItemNode, showResolvedChanges);
                }
            }
            else if (!dependentVersionableIdToTreeItem.ContainsKey(changeWrapper.VersionableItemId))
            {
                // Changes without a path hint are placed by dependency, but only when no node for
                // this versionable was created earlier in this call.
                RecursivelyCreateVersionableNode(changeWrapper, dependentVersionableIdToChange, dependentVersionableIdToTreeItem, parent, showResolvedChanges);
            }
        }

        /// <summary>
        /// Creates the node for a change that has no parent path by placing it under the node of the versionable it
        /// depends on, creating that node first if needed.  If the versionable depended on is not part of the port, a
        /// missing folder node is created under the top level parent.
        /// </summary>
        /// <param name="changeWrapper"></param>
        /// <param name="dependentVersionableIdToChange"></param>
        /// <param name="dependentVersionableIdToTreeItem"></param>
        /// <param name="topLevelParent"></param>
        /// <param name="showResolvedChanges"></param>
        /// <returns></returns>
        private static PCTreeItem RecursivelyCreateVersionableNode(PortChangeWrapper changeWrapper, Dictionary<String, PortChangeWrapper> dependentVersionableIdToChange,
                                                                   Dictionary<String, PCTreeItem> dependentVersionableIdToTreeItem, PCTreeItem topLevelParent, Boolean showResolvedChanges)
        {
            // A change with no DependsOnId returns null here, so a change lacking both a path hint
            // and a dependency gets no node.
            String dependsOnId = changeWrapper.DependsOnId;
            if (dependsOnId == null)
            {
                return null;
            }

            PCTreeItem parentNode;
            // The versionable depended on may already have a node, either from earlier in this
            // pass or as a missing-folder placeholder.
            dependentVersionableIdToTreeItem.TryGetValue(dependsOnId, out parentNode);
            if (parentNode == null)
            {
                PortChangeWrapper parentChange;
                // Worked example: C depends on B, B depends on A, and A is not among the port's
                // changes. Placing C finds no node for B, so B is placed first. B finds neither a
                // node nor a change for A, so a missing-folder node is added under the top-level
                // parent and recorded under A's id. B's node goes under that placeholder, then C's
                // node goes under B.
                dependentVersionableIdToChange.TryGetValue(dependsOnId, out parentChange);
                if (parentChange != null)
                {
                    parentNode = RecursivelyCreateVersionableNode(parentChange, dependentVersionableIdToChange, dependentVersionableIdToTreeItem, topLevelParent, showResolvedChanges);
                }
                else
                {
                    // One placeholder is made for each unknown depends-on id. It is recorded, so
                    // other changes depending on the same id share it.
                    parentNode = new PCTreeItem(FilesystemUILibraryResources.PortEditor_MissingFolderText, PCTreeItemType.PORT_CHANGE_PARENT, topLevelParent, null, topLevelParent.CFA);
                    parentNode.Expanded = true;
                    MakeFileItemNodeSortableOnName(parentNode);
                    topLevelParent.Add(parentNode);
                    if (!dependentVersionableIdToTreeItem.ContainsKey(dependsOnId))
                    {
                        dependentVersionableIdToTreeItem.Add(dependsOnId, parentNode);
                    }
                }
            }

            // File nodes placed by dependency are always new objects; they are not reused from an
            // earlier build.
            PCTreeItem fileItemNode = new PCTreeItem();
            CreateFileItemNode(parentNode, changeWrapper, fileItemNode, showResolvedChanges);
            // The node is recorded so that later changes depending on this versionable, and the
            // later resolved pass, find it instead of creating another.
            if (!dependentVersionableIdToTreeItem.ContainsKey(changeWrapper.VersionableItemId))
            {
                dependentVersionableIdToTreeItem.Add(changeWrapper.VersionableItemId, fileItemNode);
            }

            return fileItemNode;
        }

        /// <summary>
        /// Fills the PORT_CHANGE_ITEM node for the given change under the folder node and adds a PORT_CHANGE_DETAIL
        /// node for each of its change details.
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="changeWrapper"></param>
        /// <param name="fileItemNode">An existing node to reuse, or null to create a new one.</param>
        /// <param name="showResolvedChanges"></param>
        private static void CreateFileItemNode(PCTreeItem folder, PortChangeWrapper changeWrapper, PCTreeItem fileItemNode, Boolean showResolvedChanges)
        {
            // A passed node is reused, so nodes kept from a previous build keep their identity.
            if (fileItemNode == null)
            {
                fileItemNode = new PCTreeItem();
            }

            // The sort is set on the file node's own child view, which holds its detail nodes.
            MakeFileItemNodeSortableOnName(fileItemNode);

            String name = changeWrapper.VersionableName;
            String decorator = GetFileItemTextDecorator(changeWrapper.VersionableName, changeWrapper);
            // Only the exact type string "folder" gets the folder icon; every other type, symbolic
            // links included, uses the file icon.
            String icon = changeWrapper.VersionableType.Equals("folder") ? "images\\folder_obj.gif" : "images\\file_obj.gif";

            // GroupAndName is the property that the parent's sort description orders by.
            fileItemNode.GroupAndName = GetGroupAndName(name, changeWrapper.VersionableType.Equals("folder"));
            fileItemNode.Update(name, PCTreeItemType.PORT_CHANGE_ITEM, folder, changeWrapper, icon, folder.CFA);
            fileItemNode.Decorator1 = decorator;

            // The struck label repeats the decorator after the name, because Decorator1 is cleared
            // once the node is struck.
            String strikeLabel = !String.IsNullOrEmpty(decorator) ? name + " " + decorator : name;
            // A resolved node is struck only if it is not already struck, so a reused node keeps
            // its earlier struck label. An unresolved node loses any strike it carried.
            if (changeWrapper.IsResolved)
            {
                if (String.IsNullOrEmpty(fileItemNode.StrikeName))
                {
                    fileItemNode.StrikeItem(strikeLabel);
                }
            }
            else if (!String.IsNullOrEmpty(fileItemNode.StrikeName))
            {
                fileItemNode.StrikeName = null;
            }

            if (fileItemNode.StrikeName != null)
            {
                fileItemNode.Decorator1 = null;
            }

            AddOverlayIcons(fileItemNode, changeWrapper);
            // The node is added before its details are rebuilt. Reused nodes are added too, since
            // they were removed when their folder was cleared.
            folder.Add(fileItemNode);

            // Detail nodes are indexed by ChangeDetailId and then removed, so the loop below can
            // put back the same objects for details that are still present.
            Dictionary<String, PCTreeItem> detailNodes = CacheChildren(fileItemNode);
            ClearChildren(fileItemNode);

            if (changeWrapper.ChangeDetails != null)
            {
                foreach (ChangeDetailWrapper changeDetail in changeWrapper.ChangeDetails)
                {
                    // Resolved details are left out unless showResolvedChanges is true, even under
                    // an unresolved change.
                    if (showResolvedChanges || !changeDetail.IsResolved)
                    {
                        String label = GetLabelForChangeDetail(changeDetail, changeWrapper);
                        String detailIcon = GetIconForChangeDetail(changeDetail);

                        PCTreeItem detailNode;
                        if (!detailNodes.TryGetValue(changeDetail.ChangeDetailId, out detailNode))
                        {
                            detailNode = new PCTreeItem();
                        }

                        detailNode.Update(label, PCTreeItemType.PORT_CHANGE_DETAIL, fileItemNode, changeDetail, detailIcon, fileItemNode.CFA);
                        AddOverlayIcons(detailNode, changeDetail);

                        if (changeDetail.IsResolved)
                        {
                            if (String.IsNullOrEmpty(detailNode.StrikeName))
                            {
                                detailNode.StrikeItem(label);
                            }
                        }
                        else if (!String.IsNullOrEmpty(detailNode.StrikeName))
                        {
                            detailNode.StrikeName = null;
                        }

                        fileItemNode.Add(detailNode);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the sort key so that folders are listed before files, each sorted by name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="isFolder"></param>
        /// <returns></returns>
        private static String GetGroupAndName(String name, Boolean isFolder)
        {
            // Example: a folder named "src" gives "1src" and a file "a.txt" gives "2a.txt", so the
            // ascending sort places "1src" first.
            if (!isFolder)
            {
                return fileIndicator + name;
            }

            return folderIndicator + name;
        }

        private static void MakeFileItemNodeSortableOnName(PCTreeItem treeitem)
        {
            // The default collection view of the node is the one bindings use when no other view
            // is named. Clearing the view first keeps repeated calls on a reused node from
            // stacking sort descriptions.
            ICollectionView view = CollectionViewSource.GetDefaultView(treeitem);
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription("GroupAndName", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Caches the folder nodes under the parent by name and, for each folder, its file item nodes by versionable id,
        /// then clears the children of each folder so the nodes can be reused.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="folderPathToFolderNode"></param>
        /// <param name="folderToFileItemMap"></param>
        private static void CacheVersionableNodes(PCTreeItem parent, out Dictionary<String, PCTreeItem> folderPathToFolderNode,
                                                  out Dictionary<PCTreeItem, Dictionary<String, PCTreeItem>> folderToFileItemMap)
        {
            // Both maps are sized from the parent's child count. Every child of the parent is
            // treated as a folder and keyed by Name; a repeated name keeps the first folder.
            folderPathToFolderNode = new Dictionary<String, PCTreeItem>(parent.Count);
            folderToFileItemMap = new Dictionary<PCTreeItem, Dictionary<String, PCTreeItem>>(parent.Count);

            foreach (PCTreeItem folderNode in parent)
            {
                if (!folderPathToFolderNode.ContainsKey(folderNode.Name))
                {
                    folderPathToFolderNode.Add(folderNode.Name, folderNode);
                }

                Dictionary<String, PCTreeItem> fileItemNodes = new Dictionary<String, PCTreeItem>(folderNode.Count);
                foreach (PCTreeItem fileItemNode in folderNode)
                {
                    // Only children with a PortChangeWrapper handle are indexed, by versionable
                    // id. Dictionary.Add throws if one folder holds two such nodes for the same
                    // versionable.
                    if (fileItemNode.Handle is PortChangeWrapper)
                    {
                        PortChangeWrapper portChange = fileItemNode.Handle as PortChangeWrapper;
                        fileItemNodes.Add(portChange.VersionableItemId, fileItemNode);
                    }
                }

                folderToFileItemMap.Add(folderNode, fileItemNodes);
                // Each folder is emptied here, while the caller clears the parent itself
                // afterwards.
                folderNode.Clear();
            }
        }

        /// <summary>
        /// Returns whether there are any nodes of the given type existing under the parent
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="type"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private static Boolean HasNodeOfType(PCTreeItem parent, PCTreeItemType type, out PCTreeItem result)
        {
            // Returns the first child of the type in enumeration order; result stays null when
            // none matches.
            result = null;
            foreach (PCTreeItem child in parent)
            {
                if (child.Type == type)
                {
                    result = child;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns whether or not the parent has a child with the given name
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="toMatch"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private static Boolean HasNodeWithName(PCTreeItem parent, String toMatch, out PCTreeItem result)
        {
            // Names are compared with case-sensitive String.Equals, and the first match wins.
            result = null;
            foreach (PCTreeItem child in parent)
            {
                if (child.Name.Equals(toMatch))
                {
                    result = child;
                    return true;
                }
            }

            return false;
        }

        private static void CreateBucketsForPortedUnportedChanges(PCTreeItem parent,
                                                                  out PCTreeItem portedChanges, out PCTreeItem changesToPort)
        {
            // Both buckets are obtained through UpdateChildren so existing folder nodes can be
            // reused, and each is attached only if the parent lacks it. When both are new, the
            // unported folder is appended before the ported one.
            portedChanges = TreeItemsUtil.UpdateChildren(parent, PCTreeItemType.PORTED_CHANGES_FOLDER);
            portedChanges.Update(FilesystemUILibraryResources.PortedChangesFolderName, PCTreeItemType.PORTED_CHANGES_FOLDER, parent, null, parent.CFA);

            changesToPort = TreeItemsUtil.UpdateChildren(parent, PCTreeItemType.UNPORTED_CHANGES_FOLDER);
            changesToPort.Update(FilesystemUILibraryResources.UnportedChangesFolderName, PCTreeItemType.UNPORTED_CHANGES_FOLDER, parent, null, parent.CFA);

            if (!parent.Contains(changesToPort))
            {
                parent.Add(changesToPort);
            }
            if (!parent.Contains(portedChanges))
            {
                parent.Add(portedChanges);
            }
        }

        /// <summary>
        /// Gets a text decorator we should apply to the file item node based on its change details, change type
        /// and incidentals.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="changeWrapper"></param>
        /// <returns></returns>
        private static String GetFileItemTextDecorator(String fileName, PortChangeWrapper changeWrapper)
        {
            String before = changeWrapper.ParentPathHint;
            ChangeDetailWrapper[] details = changeWrapper.ChangeDetails;

            // Every piece is preceded by AddSpace, so a non-empty result starts with a space, and
            // a change with nothing to report gives an empty string.
            StringBuilder change = new StringBuilder();

            // principal change
            Boolean addPrincipal = true;

            // common incidentals
            Boolean addParentMissing = true;

            // common kinds
            Boolean addRegularConflict = false;
            // These switches are fixed locals. With the conflict and gap flags false, the Kind
            // switch below appends nothing, while the principal, missing, dependency and resolved
            // texts are enabled.
            Boolean addRegularGap = false;
            Boolean addIncidentalConflict = false;
            Boolean addIncidentalGap = false;
            Boolean addDependency = true;
            Boolean addResolved = true;

            if (addPrincipal && details != null)
            {
                foreach (ChangeDetailWrapper changeDetailWrapper in details)
                {
                    ChangeDetailDTO item = changeDetailWrapper.ChangeDetailDto;

                    // Only move details add text here; each one may add rename text, move text or
                    // both.
                    if (item is MoveChangeDetailDTO)
                    {
                        MoveChangeDetailDTO mtc = item as MoveChangeDetailDTO;
                        
                        String beforeName = mtc.BeforeName;
                        String afterName = mtc.AfterName;

                        if (IsRename(mtc))
                        {
                            // Example: for fileName "b.txt" with before "a.txt" and after "b.txt",
                            // the first test fails because fileName equals afterName, and the
                            // renamed-from text names "a.txt". If fileName matches neither name,
                            // both names are shown.
                            if (fileName != null && !fileName.Equals(beforeName) && !fileName.Equals(afterName))
                            {
                                AddSpace(change);
                                change.Append(String.Format(FilesystemUILibraryResources.DecoratorText_RenameType, beforeName, afterName));
                            }
                            else if (beforeName != null && !beforeName.Equals(fileName))
                            {
                                AddSpace(change);
                                change.Append(String.Format(FilesystemUILibraryResources.DecoratorText_RenamedFrom,  beforeName));
                            }
                            else if (afterName != null && !afterName.Equals(fileName))
                            {
                                AddSpace(change);
                                change.Append(String.Format(FilesystemUILibraryResources.DecoratorText_RenamedTo, afterName));
                            }
                        }

                        if (IsMove(mtc))
                        {
                            // Parent paths are built without the versionable name and normalized.
                            // When a hint is missing, they fall back to a lookup among the port's
                            // changes.
                            String beforePath = GetBeforePathForMoveDetail(mtc, changeWrapper, false);
                            String afterPath = GetAfterPathForMoveDetail(mtc, changeWrapper, false);

                            // The before path is compared with the change's ParentPathHint as
                            // given. Example: a hint of "src" and a before path of "src" yield the
                            // moved-to text with the after path.
                            if (beforePath != null && beforePath.Equals(before))
                            {
                                AddSpace(change);
                                change.Append(String.Format(FilesystemUILibraryResources.DecoratorText_MovedTo, afterPath));
                            }
                            else if (afterPath != null && !afterPath.Equals(before))
                            {
                                AddSpace(change);
                                change.Append(String.Format(FilesystemUILibraryResources.DecoratorText_MovedFrom, beforePath));
                            }
                            else
                            {
                                AddSpace(change);
                                change.Append(String.Format(FilesystemUILibraryResources.DecoratorText_MoveType, beforePath, afterPath));
                            }
                        }
                    }
                }
            }

            if (addPrincipal)
            {
                // Only "add" and "delete" add text; "mod" and any other change type add none.
                switch (changeWrapper.ChangeType)
                {
                    case "mod":
                        {
                            // Nothing to add.
                            break;
                        }
                    case "add":
                        {
                            AddSpace(change);
                            change.Append(FilesystemUILibraryResources.DecoratorText_Added);
                            break;
                        }
                    case "delete":
                        {
                            AddSpace(change);
                            change.Append(FilesystemUILibraryResources.DecoratorText_Deleted);
                            break;
                        }
                }
            }

            // Incidentals are matched as exact strings through Array.IndexOf, and a null array
            // counts as none present.
            Boolean itemMissing = changeWrapper.Incidentals != null && Array.IndexOf(changeWrapper.Incidentals, "item_missing") >= 0;
            Boolean parentMissing = changeWrapper.Incidentals != null && Array.IndexOf(changeWrapper.Incidentals, "parent_missing") >= 0;
            Boolean nameCollision = changeWrapper.Incidentals != null && Array.IndexOf(changeWrapper.Incidentals, "name_collision") >= 0;
            Boolean containsChanges = changeWrapper.Incidentals != null && Array.IndexOf(changeWrapper.Incidentals, "has_descendants") >= 0;

            if (addParentMissing)
            {
                if (itemMissing)
                {
                    AddSpace(change);

                    // The missing-item text depends on the versionable type: folder, symbolic
                    // link, or anything else, which is treated as a file.
                    if (changeWrapper.VersionableType.Equals("folder"))
                    {
                        change.Append(FilesystemUILibraryResources.DecoratorText_MissingFolder);
                    }
                    else if (changeWrapper.VersionableType.Equals("symbolic_link"))
                    {
                        change.Append(FilesystemUILibraryResources.DecoratorText_MissingSymlink);
                    }
                    else
                    {
                        change.Append(FilesystemUILibraryResources.DecoratorText_MissingFile);
                    }
                }

                if (parentMissing)
                {
                    AddSpace(change);
                    change.Append(FilesystemUILibraryResources.DecoratorText_ParentMissing);
                }

                if (nameCollision)
                {
                    AddSpace(change);
                    change.Append(FilesystemUILibraryResources.DecoratorText_NameConflict);
                }

                if (containsChanges)
                {
                    AddSpace(change);
                    change.Append(FilesystemUILibraryResources.DecoratorText_FolderNotEmpty);
                }
            }

            switch (changeWrapper.Kind)
            {
                case "conflict":
                    {
                        if (addIncidentalConflict && changeWrapper.Incidentals != null && changeWrapper.Incidentals.Length != 0)
                        {
                            AddSpace(change);
                            change.Append(FilesystemUILibraryResources.DecoratorText_IncidentalConflict);
                        }
                        else if (addRegularConflict)
                        {
                            AddSpace(change);
                            change.Append(FilesystemUILibraryResources.DecoratorText_RegularConflict);
                        }
                        break;
                    }
                case "gap":
                    {
                        if (addIncidentalGap && changeWrapper.Incidentals != null && changeWrapper.Incidentals.Length != 0)
                        {
                            AddSpace(change);
                            change.Append(FilesystemUILibraryResources.DecoratorText_IncidentalGap);
                        }
                        else if (addRegularGap)
                        {
                            AddSpace(change);
                            change.Append(FilesystemUILibraryResources.DecoratorText_RegularGap);
                        }
                        break;
                    }
            }

            if (addDependency)
            {
                Boolean dependsOnChange = changeWrapper.Incidentals != null && Array.IndexOf(changeWrapper.Incidentals, "depends_on_change") >= 0;
                // Example: an "add" change of kind "conflict" that has a DependsOnId, lists
                // depends_on_change, and has neither name_collision nor parent_missing gets the
                // depends-on-parent text. So does a "mod" gap whose item is missing and which
                // lists depends_on_change.
                if (dependsOnChange &&
                   ((changeWrapper.DependsOnId != null && !nameCollision && !parentMissing && changeWrapper.ChangeType == "add" && changeWrapper.Kind == "conflict") ||
                   (changeWrapper.ChangeType == "mod" && changeWrapper.Kind == "gap" && itemMissing)))
                {
                    AddSpace(change);
                    change.Append(FilesystemUILibraryResources.DecoratorText_DependsOnParent);
                }
            }

            // The resolved text always comes last.
            if (addResolved && changeWrapper.IsResolved)
            {
                AddSpace(change);
                change.Append(FilesystemUILibraryResources.DecoratorText_ResolvedChange);
            }

            return change.ToString();
        }

        private static void CheckIncidentals(String[] incidentals, out Boolean itemMissing, out Boolean parentMissing, out Boolean nameCollision)
        {
            // All three flags start false. The incidentals array must not be null, because it is
            // enumerated directly.
            itemMissing = parentMissing = nameCollision = false;

            foreach (String itemType in incidentals)
            {
                switch (itemType)
                {
                    case "item_missing":
                        {
                            itemMissing = true;
                            break;
                        }
                    case "parent_missing":
                        {
                            parentMissing = true;
                            break;
                        }
                    case "name_collision":
                        {
                            nameCollision = true;
                            break;
                        }
                }
            }
        }

        private static void AddSpace(StringBuilder buffer)
        {
            buffer.Append(" ");
        }

        private static String GetBeforePathForMoveDetail(MoveChangeDetailDTO moveDetailDto, PortChangeWrapper portWrapper, Boolean includeVersionableName)
        {
            // A path hint wins over the id lookup. GetParentPathFromVersionable always returns
            // some text, at worst the normalized missing-folder text.
            String beforePath = String.Empty;

            if (moveDetailDto.BeforeParentPathHint != null)
            {
                beforePath = NormalizePath(moveDetailDto.BeforeParentPathHint);
            }
            else
            {
                beforePath = NormalizePath(GetParentPathFromVersionable(moveDetailDto.BeforeParentId, portWrapper, includeVersionableName));
            }


            if (includeVersionableName && portWrapper != null)
            {
                beforePath = beforePath + System.IO.Path.AltDirectorySeparatorChar + portWrapper.VersionableName;
            }

            return beforePath;
        }

        private static String GetAfterPathForMoveDetail(MoveChangeDetailDTO moveDetailDto, PortChangeWrapper portWrapper, Boolean includeVersionableName)
        {
            // Follows the same steps as GetBeforePathForMoveDetail, using the after hint and the
            // after parent id.
            String afterPath = null;

            if (moveDetailDto.AfterParentPathHint != null)
            {
                afterPath = NormalizePath(moveDetailDto.AfterParentPathHint);
            }
            else
            {
                afterPath = NormalizePath(GetParentPathFromVersionable(moveDetailDto.AfterParentId, portWrapper, includeVersionableName));
            }

            if (includeVersionableName && portWrapper != null)
            {
                afterPath = afterPath + System.IO.Path.AltDirectorySeparatorChar + portWrapper.VersionableName;
            }

            return afterPath;
        }

        /// <summary>
        /// Finds a versionable object w the given parentId from the CurrentPortDTO's Changes.  Once found the
        /// name is used to build the path.  If the parent is not found or the parentId is null then this returns
        /// the missing folder text.
        /// </summary>
        /// <param name="parentId">The versionableItemId of the parent.  This is from the MoveChangeDetailDTO beforeParentId or afterParentId.</param>
        /// <param name="portWrapper">The Change the details are relative too.</param>
        /// <param name="includeVersionableName">Not used when building the path.</param>
        /// <returns></returns>
        private static String GetParentPathFromVersionable(String parentId, PortChangeWrapper portWrapper, Boolean includeVersionableName)
        {
            String parentPath = FilesystemUILibraryResources.PortEditor_MissingFolderText;
            // Without a parent id, a wrapper, or the wrapper's CurrentPort, the result is the
            // normalized missing-folder text.
            if (parentId != null && portWrapper != null && portWrapper.CurrentPort != null)
            {
                CurrentPatchDTO currentPortDto = portWrapper.CurrentPort;

                VersionableChangeDTO candidateDto = null;
                // A linear search over the current port's changes for the first one whose
                // versionable id equals parentId; null entries are skipped.
                foreach (VersionableChangeDTO candidateDtoProspect in currentPortDto.Changes)
                {
                    if (candidateDtoProspect != null)
                    {
                        VersionableChangeDTO candidateVersionable = candidateDtoProspect;
                        if (candidateVersionable.VersionableItemId.Equals(parentId))
                        {
                            candidateDto = candidateVersionable;
                            break;
                        }
                    }
                }

                if (candidateDto != null)
                {
                    if (candidateDto.ParentPathHint != null)
                    {
                        parentPath = candidateDto.ParentPathHint;
                    }

                    // Example: a candidate with hint "src" and name "ui" gives "src/ui" as the
                    // parent path.
                    parentPath = parentPath + System.IO.Path.AltDirectorySeparatorChar + candidateDto.Name;
                }
            }

            return NormalizePath(parentPath);
        }

        /// <summary>
        /// Combines 2 paths, replacing DirectorySeperartorChar with AltDirectorySeparatorChar 
        /// and putting a AltDirectorySeparatorChar between the two, if path2 doesn't already have a leading
        /// AltDirectorySeparatorChar.  Will normalize the paths of any leading or trailing AltDirectorySeparatorChar's or DirectorySeparatorChar's
        /// as well.
        /// 
        /// If either path is null then this will return null.  Also if the path is a directory root then the required
        /// directory separator will be added;  ie. C: will become C:\ & ~ will become ~/.
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        /// <returns></returns>
        private static String CombinePaths(String path1, String path2)
        {
            // ResilientPath.Combine is tried first. Only when it returns null are both parts
            // normalized and joined with '/'. Example of the fallback: "src\" and "a.txt" give
            // "src/a.txt".
            String combined = ResilientPath.Combine(path1, path2);
            if (combined != null)
            {
                return NormalizePath(combined);
            }
            else
            {
                path1 = NormalizePath(path1);
                path2 = NormalizePath(path2);
                return path1 + System.IO.Path.AltDirectorySeparatorChar + path2;
            }
        }

        /// <summary>
        /// Normalizes the path by replacing DirectorySeparatorChar with AltDirectorySeparatorChar and, unless the
        /// path is a directory root, trimming any trailing separators.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static String NormalizePath(String path)
        {
            if (path == null)
            {
                return null;
            }

            // Surrounding whitespace is removed before any separator handling.
            path = path.Trim();

            if (ResilientPath.IsDirectoryRoot(path))
            {
                path = path.Replace(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                return path;
            }
            else
            {
                path = path.Replace(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                return path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            }
        }

        private static String GetLabelForChangeDetail(ChangeDetailWrapper changeDetail, PortChangeWrapper portWrapper)
        {
            ChangeDetailDTO item = changeDetail.ChangeDetailDto;

            StringBuilder changeLabel = new StringBuilder();
            if (item is MoveChangeDetailDTO)
            {
                MoveChangeDetailDTO mtc = item as MoveChangeDetailDTO;
                String label = FilesystemUILibraryResources.ChangeDetail_Moved;

                // A detail that is both a rename and a move shows full before and after paths with
                // names. Example: parent "src" with before name "a.txt" and parent "lib" with
                // after name "b.txt" give "src/a.txt" and "lib/b.txt".
                if (IsRename(mtc) && IsMove(mtc))
                {
                    // The name of the parent + new name is the after path
                    String beforeParentPath = GetBeforePathForMoveDetail(mtc, portWrapper, false);
                    String afterParentPath = GetAfterPathForMoveDetail(mtc, portWrapper, false);

                    String beforePath = beforeParentPath != null ? (CombinePaths(beforeParentPath, mtc.BeforeName)) : (mtc.BeforeName);
                    String afterPath = afterParentPath != null ? (CombinePaths(afterParentPath, mtc.AfterName)) : (mtc.AfterName);

                    label = String.Format(FilesystemUILibraryResources.ChangeDetail_MoveType, beforePath, afterPath);
                    changeLabel.Append(label);
                }
                else if (IsRename(mtc))
                {
                    String beforeName = mtc.BeforeName;
                    String afterName = mtc.AfterName;

                    // For a rename, the label uses both names when both are known, the one known
                    // name otherwise, and plain renamed text when neither is.
                    if (beforeName != null && afterName != null)
                    {
                        label = String.Format(FilesystemUILibraryResources.ChangeDetail_RenameType, beforeName, afterName);
                    }
                    else
                    {
                        if (beforeName != null)
                        {
                            label = String.Format(FilesystemUILibraryResources.ChangeDetail_RenamedFrom, beforeName);
                        }
                        else if (afterName != null)
                        {
                            label = String.Format(FilesystemUILibraryResources.ChangeDetail_RenamedTo, afterName);
                        }
                        else
                        {
                            label = FilesystemUILibraryResources.ChangeDetail_Renamed;
                        }
                    }

                    changeLabel.Append(label);
                }
                else if (IsMove(mtc))
                {
                    // For a pure move, the paths passed to the label already end with the
                    // versionable name.
                    String beforePath = GetBeforePathForMoveDetail(mtc, portWrapper, true);
                    String afterPath = GetAfterPathForMoveDetail(mtc, portWrapper, true);
                    String actualBeforePath = CombinePaths(beforePath, portWrapper.VersionableName);
                    String actualAfterPath = CombinePaths(afterPath, portWrapper.VersionableName);
                    String dtoParentPath = portWrapper.ParentPathHint;

                    if (beforePath != null && afterPath != null)
                    {
                        label = String.Format(FilesystemUILibraryResources.ChangeDetail_MoveType, beforePath, afterPath);
                    }
                    else
                    {
                        label = String.Format(FilesystemUILibraryResources.ChangeDetail_Moved);
                    }

                    changeLabel.Append(label);
                }

                // IncidentalDetails is a single string, so the depends-on-target and
                // name-collision texts cannot both apply. A missing after path is reported only
                // when the move does not depend on target resolution.
                if (IsMoveDependentOnTargetResolution(mtc))
                {
                    AddSpace(changeLabel);
                    changeLabel.Append(FilesystemUILibraryResources.DecoratorText_DependsOnMoveTargetResolution);
                }
                else if (IsMoveAfterPathMissing(mtc))
                {
                    AddSpace(changeLabel);
                    changeLabel.Append(FilesystemUILibraryResources.DecoratorText_MoveDestinationMissing);
                }
               
                if (IsMoveTargetNameCollision(mtc))
                {
                    AddSpace(changeLabel);
                    changeLabel.Append(FilesystemUILibraryResources.DecoratorText_NameConflict);
                }
            }
            else if (item is PropertyChangeDetailDTO)
            {
                PropertyChangeDetailDTO ptc = item as PropertyChangeDetailDTO;
                String label = null;

                // Line breaks in property names and values are collapsed to spaces, so the label
                // stays on one line.
                String propertyName = ReplaceEndLineWithSpace(ptc.PropertyName);
                String beforeValue = ReplaceEndLineWithSpace(ptc.BeforeValue);
                String afterValue = ReplaceEndLineWithSpace(ptc.AfterValue);

                // A property type other than "add", "delete" or "mod" leaves the label null.
                // Appending null adds nothing, so only the resolved suffix, if any, remains.
                switch (ptc.Type)
                {
                    case "add":
                        label = String.Format(FilesystemUILibraryResources.ChangeDetail_PropertyAdded, propertyName);
                        break;
                    case "delete":
                        label = String.Format(FilesystemUILibraryResources.ChangeDetail_PropertyDeleted, propertyName);
                        break;
                    case "mod":
                        label = String.Format(FilesystemUILibraryResources.ChangeDetail_PropertyModified, propertyName, beforeValue, afterValue);
                        break;
                }
                changeLabel.Append(label);
            }
            else if (item is ContentChangeDetailDTO)
            {
                String label = FilesystemUILibraryResources.ChangeDetail_ContentChange;
                changeLabel.Append(label);
            }
            else if (item is SymbolicLinkChangeDetailDTO)
            {
                // Each side reports whether the link pointed at a directory or a file, followed by
                // its target.
                String beforeType = (item as SymbolicLinkChangeDetailDTO).BeforeDirectory ? FilesystemUILibraryResources.ChangeType_Directory : FilesystemUILibraryResources.ChangeType_File;
                String beforeLabel = (item as SymbolicLinkChangeDetailDTO).BeforeTarget;
                String afterType = (item as SymbolicLinkChangeDetailDTO).AfterDirectory ? FilesystemUILibraryResources.ChangeType_Directory : FilesystemUILibraryResources.ChangeType_File;
                String afterLabel = (item as SymbolicLinkChangeDetailDTO).AfterTarget;

                String label = String.Format(FilesystemUILibraryResources.ChangeDetail_SymbolicLinkChange, beforeType, beforeLabel, afterType, afterLabel);
                changeLabel.Append(label);
            }
            else if (item is ContentTypeChangeDetailDTO)
            {
                ContentTypeChangeDetailDTO ctc = item as ContentTypeChangeDetailDTO;

                String label = String.Format(FilesystemUILibraryResources.ChangeDetail_ContentTypeChange, ctc.BeforeContentType, ctc.AfterContentType);
                changeLabel.Append(label);
            }
            else if (item is EncodingChangeDetailDTO)
            {
                EncodingChangeDetailDTO etc = item as EncodingChangeDetailDTO;
                String label = null;
                // A null before encoding reads as added and a null after encoding as removed; when
                // both are present, the label reads as changed.
                if (etc.BeforeCharacterEncoding == null)
                {
                    label = String.Format(FilesystemUILibraryResources.ChangeDetail_EncodingAdded, etc.AfterCharacterEncoding);
                }
                else if (etc.AfterCharacterEncoding == null)
                {
                    label = String.Format(FilesystemUILibraryResources.ChangeDetail_EncodingRemoved, etc.BeforeCharacterEncoding);
                }
                else
                {
                    label = String.Format(FilesystemUILibraryResources.ChangeDetail_EncodingChanged, etc.BeforeCharacterEncoding, etc.AfterCharacterEncoding);
                }
                changeLabel.Append(label);
            }
            else if (item is LineDelimiterChangeDetailDTO)
            {
                LineDelimiterChangeDetailDTO ldtc = item as LineDelimiterChangeDetailDTO;
                String label = String.Format(FilesystemUILibraryResources.ChangeDetail_LineDelimiterChanged, ldtc.BeforeLineDelimiter, ldtc.AfterLineDelimiter);
                changeLabel.Append(label);
            }
            else if (item is ExecuteBitChangeDetailDTO)
            {
                ExecuteBitChangeDetailDTO eetc = item as ExecuteBitChangeDetailDTO;
                String label = String.Format(FilesystemUILibraryResources.ChangeDetail_ExecuteBitChanged, eetc.Executable);
                changeLabel.Append(label);
            }

            // ChangeDetailDto is dereferenced here for every detail type, so it must not be null.
            // Resolved details get the resolved suffix after any other text.
            if (item.Resolved)
            {
                AddSpace(changeLabel);
                changeLabel.Append(FilesystemUILibraryResources.DecoratorText_ResolvedChange);
            }

            return changeLabel.ToString();
        }
        
        private static String GetIconForChangeDetail(ChangeDetailWrapper changeDetail)
        {
            ChangeDetailDTO item = changeDetail.ChangeDetailDto;

            // The content-change icon is the default for any detail type not matched below.
            String icon = "images\\contentchange_obj.gif";
            if (item is MoveChangeDetailDTO)
            {
                MoveChangeDetailDTO mtc = item as MoveChangeDetailDTO;
                // The move and rename icons depend on the type of the versionable that owns the
                // detail, read through the wrapper's Parent.
                Boolean link = changeDetail.Parent.VersionableType == "symbolic_link";
                Boolean folder = changeDetail.Parent.VersionableType == "folder";
                // A detail that is both a move and a rename gets the move icon, because IsMove is
                // tested first.
                if (IsMove(mtc))
                {   
                    if (link)
                    {
                        icon = "images\\linkmove_obj.gif";
                    }
                    else if (folder)
                    {
                        icon = "images\\foldermove_obj.gif";
                    }
                    else
                    {
                        icon = "images\\filemove_obj.gif";
                    }
                }
                else
                {
                    if (link)
                    {
                        icon = "images\\linkrename_obj.gif";
                    }
                    else if (folder)
                    {
                        icon = "images\\folderrename_obj.gif";
                    }
                    else
                    {
                        icon = "images\\filerename_obj.gif";
                    }
                }
            }
            else if (item is PropertyChangeDetailDTO)
            {
                // Property types not listed keep the default content-change icon.
                switch ((item as PropertyChangeDetailDTO).Type)
                {
                    case "modify_modify":
                        {
                            icon = "images\\propmod_obj.gif";
                            break;
                        }
                    case "add":
                        {
                            icon = "images\\propadd_obj.gif";
                            break;
                        }
                    case "delete":
                        {
                            icon = "images\\propremoval_obj.gif";
                            break;
                        }
                }
            }
            else if (item is ContentChangeDetailDTO)
            {
                icon = "images\\contentchange_obj.gif";
            }
            else if (item is EncodingChangeDetailDTO)
            {
                icon = "images\\encode_obj.gif";
            }
            else if (item is SymbolicLinkChangeDetailDTO)
            {
                icon = "images\\link_obj.gif";
            }
            else if (item is LineDelimiterChangeDetailDTO)
            {
                icon = "images\\linedelimiter_obj.gif";
            }
            else if (item is ContentTypeChangeDetailDTO)
            {
                icon = "images\\contenttype_obj.gif";
            }
            else if (item is ExecuteBitChangeDetailDTO)
            {
                icon = "images\\execbit_obj.gif";
            }

            return icon;
        }

        private static void AddOverlayIcons(PCTreeItem treeitem, ChangeDetailWrapper changeDetail)
        {
            ChangeDetailDTO item = changeDetail.ChangeDetailDto;

            // Only unresolved conflict details get an overlay; other details are left as they are.
            if (!item.Resolved)
            {
                if (item.Kind == "conflict")
                {
                    treeitem.Overlay1 = "images\\conf_ovr.gif";
                }
            }
        }

        private static void AddOverlayIcons(PCTreeItem treeitem, PortChangeWrapper changeWrapper)
        {
            // A gap overlay excludes all of the conflict and change-type overlays below.
            if (changeWrapper.Kind == "gap")
            {
                treeitem.Overlay1 = "images\\change-disjoint_ovr.gif";
            }
            else
            {
                if (changeWrapper.Kind == "conflict")
                {
                    // A conflict with incidentals gets the conchg overlay whether it is resolved
                    // or not. A conflict without incidentals gets the conf overlay only while
                    // unresolved.
                    if (changeWrapper.Incidentals != null && changeWrapper.Incidentals.Length > 0)
                    {
                        treeitem.Overlay1 = "images\\conchg_ovr.gif";
                    }
                    else if (!changeWrapper.IsResolved)
                    {
                        treeitem.Overlay1 = "images\\conf_ovr.gif";
                    }
                }

                // For add and delete changes, this overwrites any conflict overlay just set.
                // Example: an unresolved "add" conflict ends up with the conadd overlay.
                switch (changeWrapper.ChangeType)
                {
                    case "add":
                        {
                            treeitem.Overlay1 = "images\\conadd_ovr.gif";
                            break;
                        }
                    case "delete":
                        {
                            treeitem.Overlay1 = "images\\condel_ovr.gif";
                            break;
                        }
                }
            }

            // The completion mark goes in the second overlay slot, so it shows alongside whatever
            // Overlay1 holds.
            if (changeWrapper.IsResolved)
            {
                treeitem.Overlay2 = "images\\complete_ovr.gif";
            }
        }

        private static String AddDecoratorForResolvedChange(String label)
        {
            // Joins the label and the resolved text with one space.
            return label + " " + FilesystemUILibraryResources.DecoratorText_ResolvedChange;
        }

        private static String TrimLeadingDirectorySeparator(String path)
        {
            // Both separator characters are trimmed from both ends, because String.Trim works on
            // each end; null is returned unchanged.
            char[] charsToTrim = { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
            if (path != null)
            {
                return path.Trim(charsToTrim);
            }

            return path;
        }

        public static Boolean IsItemMissing(PortChangeWrapper portWrapper)
        {
            // These incidental tests use exact string matches and treat a null Incidentals array
            // as empty; the wrapper itself must not be null.
            return portWrapper.Incidentals != null && Array.IndexOf(portWrapper.Incidentals, "item_missing") >= 0;
        }

        public static Boolean IsParentMissing(PortChangeWrapper portWrapper)
        {
            return portWrapper.Incidentals != null && Array.IndexOf(portWrapper.Incidentals, "parent_missing") >= 0;
        }

        public static Boolean HasNameConflict(PortChangeWrapper portWrapper)
        {
            return portWrapper.Incidentals != null && Array.IndexOf(portWrapper.Incidentals, "name_collision") >= 0;
        }

        public static Boolean HasDecendants(PortChangeWrapper portWrapper)
        {
            return portWrapper.Incidentals != null && Array.IndexOf(portWrapper.Incidentals, "has_descendants") >= 0;
        }

        public static Boolean DependsOnChange(PortChangeWrapper portWrapper)
        {
            return portWrapper.Incidentals != null && Array.IndexOf(portWrapper.Incidentals, "depends_on_change") >= 0;
        }

        public static Boolean HasDependsOnId(PortChangeWrapper portWrapper)
        {
            // An empty DependsOnId counts as absent here.
            return !String.IsNullOrEmpty(portWrapper.DependsOnId);
        }

        public static Boolean IsDependentOnParentResolution(PortChangeWrapper portWrapper)
        {
            // Applies the same test as DependsOnChange.
            return portWrapper.Incidentals != null && Array.IndexOf(portWrapper.Incidentals, "depends_on_change") >= 0;
        }

        public static Boolean IsDependentOnMoveTargetResolution(PortChangeWrapper portWrapper)
        {
            // Returns false when there are no change details.
            if (portWrapper.ChangeDetails == null || portWrapper.ChangeDetails.Length == 0)
            {
                return false;
            }

            Boolean hasMoveChangeDetail = false;
            foreach (ChangeDetailWrapper changeDetail in portWrapper.ChangeDetails)
            {
                if (changeDetail.ChangeDetailDto is MoveChangeDetailDTO)
                {
                    hasMoveChangeDetail = true;
                    break;
                }
            }

            // True only for a change that has a DependsOnId, has neither name_collision nor
            // parent_missing, and has at least one move detail.
            return HasDependsOnId(portWrapper) && !HasNameConflict(portWrapper) && !IsParentMissing(portWrapper) && hasMoveChangeDetail;
        }

        public static Boolean IsMoveDependentOnTargetResolution(MoveChangeDetailDTO moveDetailDto)
        {
            // IncidentalDetails holds one string, and each of these three tests compares it
            // exactly.
            return moveDetailDto.IncidentalDetails != null && moveDetailDto.IncidentalDetails.Equals("depends_on_change");
        }

        public static Boolean IsMoveTargetNameCollision(MoveChangeDetailDTO moveDetailDto)
        {
            return moveDetailDto.IncidentalDetails != null && moveDetailDto.IncidentalDetails.Equals("name_collision");
        }

        public static Boolean IsMoveTargetParentMissing(MoveChangeDetailDTO moveDetailDto)
        {
            return moveDetailDto.IncidentalDetails != null && moveDetailDto.IncidentalDetails.Equals("parent_missing");
        }

        public static Boolean IsRename(MoveChangeDetailDTO moveDetailDto)
        {
            String beforeName = moveDetailDto.BeforeName;
            String afterName = moveDetailDto.AfterName;

            // The explicit Rename flag wins; otherwise a difference between the names decides.
            // Example: before "a" with after null counts as a rename, while both null, or both
            // "a", does not.
            if (moveDetailDto.Rename)
            {
                return true;
            }

            return (beforeName != null && !beforeName.Equals(afterName)) || (afterName != null && !afterName.Equals(beforeName));
        }

        public static Boolean IsMove(MoveChangeDetailDTO moveDetailDto)
        {
            String beforeParent = moveDetailDto.BeforeParentId;
            String afterParent = moveDetailDto.AfterParentId;

            // Parent ids follow the same rule: the Move flag wins, otherwise a difference between
            // the before and after parent ids decides.
            if (moveDetailDto.Move)
            {
                return true;
            }

            return (beforeParent != null && !beforeParent.Equals(afterParent)) || (afterParent != null && !afterParent.Equals(beforeParent));
        }

        private static Boolean IsMoveAfterPathMissing(MoveChangeDetailDTO moveDetailDto)
        {
            // A move with no after parent path hint, which makes GetAfterPathForMoveDetail fall
            // back to the id lookup.
            return IsMove(moveDetailDto) && moveDetailDto.AfterParentPathHint == null;
        }

        /// <summary>
        /// Checks the given workspace/component in the sync dto to see if it has a given versionable in its unresolved folders
        /// that is not resolved
        /// </summary>
        /// <param name="syncViewDto"></param>
        /// <param name="workspaceId"></param>
        /// <param name="componentId"></param>
        /// <param name="versionableId"></param>
        /// <param name="parentPath"></param>
        /// <returns></returns>
        public static Boolean CheckIfVersionableIsUnresolved(SyncViewDTO syncViewDto, String workspaceId, String componentId, String versionableId, String parentPath)
        {
            // Any missing input gives false before the sync data is searched.
            if (syncViewDto == null || String.IsNullOrEmpty(workspaceId) || String.IsNullOrEmpty(componentId) || String.IsNullOrEmpty(versionableId))
            {
                return false;
            }

            String full = parentPath;
            if (parentPath != null)
            {
                // The parent path is converted by ResilientPath, then its leading separators are
                // trimmed and backslashes are replaced with '/' before it is compared with each
                // unresolved folder's Path.
                full = ResilientPath.GetResilientPath(parentPath);
                full = full.TrimStart(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                full = full.Replace(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            }

            foreach (WorkspaceSyncDTO workspaceDto in syncViewDto.Workspaces)
            {
                if (workspaceDto.WorkspaceItemId.Equals(workspaceId))
                {
                    foreach (ComponentSyncDTO componentDto in workspaceDto.Components)
                    {
                        if (componentDto.ComponentItemId.Equals(componentId))
                        {
                            UnresolvedFolderSyncDTO[] unresolved = componentDto.Unresolved;
                            if (unresolved == null || unresolved.Length == 0)
                            {
                                return false;
                            }

                            foreach (UnresolvedFolderSyncDTO unresolvedFolder in unresolved)
                            {
                                // The first unresolved folder whose path matches decides the
                                // answer: true if one of its local changes targets the
                                // versionable, otherwise false without checking further folders.
                                if (parentPath == null || unresolvedFolder.Path.Equals(full))
                                {
                                    foreach (LocalChangeSyncDTO changeDto in unresolvedFolder.LocalChanges)
                                    {
                                        if (versionableId.Equals(changeDto.TargetVersionableItemId))
                                        {
                                            return true;
                                        }
                                    }

                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
        
        private static String ReplaceEndLineWithSpace(String input)
        {
            if (!String.IsNullOrEmpty(input))
            {
                // Each \r\n, lone \r or lone \n becomes one space. Example: "a\r\nb\nc" becomes "a
                // b c". Null and empty strings are returned unchanged.
                return System.Text.RegularExpressions.Regex.Replace(input, @"\r\n?|\n", " ");
            }

            return input;
        }

        /// <summary>
        /// A process-wide flag; setting it affects every caller, and no change notification is
        /// raised.
        /// </summary>
        public static Boolean ShowMergeGapInPendingChanges
        {
            get
            {
                return showInPendingChanges;
            }
            set
            {
                showInPendingChanges = value;
            }
        }
       
        public static Boolean IsEnvVariableSetToShowPortsInPc()
        {
            try
            {
                // Convert.ToBoolean reads the variable's value. An unset variable (null) gives
                // false, and "true" in any letter case gives true. Text such as "1" or "yes"
                // throws FormatException, which is logged at Info level and treated as false.
                if (Convert.ToBoolean(Environment.GetEnvironmentVariable(FileSystemUILibraryConstants.EnvVariableToShowPortInPendingChanges)))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Info, 
                    "Failed to read environment variable " + FileSystemUILibraryConstants.EnvVariableToShowPortInPendingChanges + "::" + ex);
            }
            return false;
        }

        public static void OpenGapFillingReportInChangeExplorer(Object sender, GapFillingReport gapFillingReport)
        {
            // GapFillingReportList and its Reports array must be non-null; an empty report list
            // does nothing.
            if ((gapFillingReport != null) && (gapFillingReport.GapFillingReportList.Reports.Length > 0))
            {
                String repoUrl = gapFillingReport.RepoURL;
                List<ChangeSetWrapper> wrappers = new List<ChangeSetWrapper>();
                
                foreach (ScmGapFillingChangeSetsReport report in gapFillingReport.GapFillingReportList.Reports)
                {
                    ScmComponent componentwrapper = report.Component;

                    // Reports without change sets are skipped. Each change set of every report
                    // becomes one ChangeSetWrapper tagged with WrapperContext.GAP_FILLING and
                    // carrying the report's component.
                    if ((report.Changes != null) && (report.Changes.ChangeSets != null))
                    {
                        foreach (ScmChangeSet changeset in report.Changes.ChangeSets)
                        {
                            ChangeSetWrapper changeSetWrapper = new ChangeSetWrapper(repoUrl, null, componentwrapper.ItemId,
                                componentwrapper.Name, changeset.ItemId, changeset.Comment, changeset.AuthorId, null, changeset.DateModified, null, WrapperContext.GAP_FILLING, null);
                            
                            wrappers.Add(changeSetWrapper);
                        }
                    }
                }
                
                // The event is raised once, with all of the wrappers, and only when at least one
                // change set was found.
                if (wrappers.Count > 0)
                {
                    MergeGapEventMediator.DefaultInstance.RaiseEventToOpenInChangeExplorer(sender, new OpenInChangeExplorerEventArgs(wrappers));
                }
            }
        }
    }
}
