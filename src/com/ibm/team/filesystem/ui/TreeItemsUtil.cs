/*
 * Builds and refreshes a tree of PCTreeItem nodes from the sync DTOs a REST call returns, and
 * answers questions about items selected in that tree. PopulatePendingChanges locks the root and
 * walks the data in order: pending patches, then workspaces, components, group nodes (unresolved,
 * ports, outgoing, incoming, suspended), baselines, change sets, folders and changes. At every
 * level UpdateChildren hands back existing items whose handle has the same GetId value, so
 * expansion and selection survive a refresh; each caller then clears the parent and re-adds the
 * children in DTO order. Decorators, overlays and lock glyphs are set while nodes are rebuilt.
 * Lock counts collected upward by UpdateLockFiles must be in place before UpdateLockGlyphs reads
 * them on ancestors. Other static helpers walk the tree or the DTOs for search, wildcard matching,
 * partial deliver and selection tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows;
using System.Windows.Media;
using com.ibm.team.filesystem.ui.resources;
using System.Diagnostics;

using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.preferences;
using Object = System.Object;

namespace com.ibm.team.filesystem.ui {
    /// <summary>
    /// The TreeItemsUtil is a helper class that provides useful functions to manipulate the PCTreeItem tree. 
    /// Eg: Creating PCTreeItem trees from the SyncDTOs and adding additional information about the SyncDTO to the tree.
    /// Thus giving the ability to access the SyncDTO from the tree.
    /// The original/source SyncDTO tree can be reconstructed from the item being 'special' and then accessing the handle object for it.
    /// </summary>
    public class TreeItemsUtil
    {
        #region Private struct constants
        /// <summary>
        /// These strings feed GetMatchingFileNodes, which turns wildcard search text into a regular
        /// expression. They hold the raw and backslash-escaped forms of asterisk, dot, backslash,
        /// space and question mark, so the output of Regex.Escape can be partly undone by plain
        /// string replacement.
        /// </summary>
        static private string  ASTERISK = "*";
        static private string  ESCAPED_ASTERISK = "\\*";
        static private string  DOT = ".";
        static private string  ESCAPED_DOT = "\\.";
        static private string  ESCAPED_BACKSLASH = "\\";
        static private string  DOUBLE_ESCAPED_BACKSLASH = "\\\\";
        static private string  ESCAPED_WHITESPACE = "\\ ";
        static private string  WHITESPACE = " ";
        static private string  ESCAPED_QUESTIONMARK = "\\?";
        static private string  QUESTIONMARK = "?";
        /// <summary>
        /// Change-type values carried by SubComponentSyncDTO.ChangeType. Code compares only against
        /// the addition value, so any other value, including the removal one, takes the removal
        /// branch in sorting, labels and overlays.
        /// </summary>
        private static readonly string SUBCOMPONENT_REMOVAL = "Removal";
        private static readonly string SUBCOMPONENT_ADDITION = "Addition";
        #endregion

        #region SubComponent Comparer

        /// <summary>
        /// Orders subcomponent DTOs for display under a change set. Additions come before removals.
        /// Within one change type, accessible entries come before inaccessible ones. Among
        /// accessible entries, those present in the workspace or stream come before missing ones,
        /// and ties fall back to name order. UpdateChangeSubComponent sorts the DTO array in place
        /// with it before building child items.
        /// </summary>
        private class SubComponentComparer : IComparer
        {
            #region IComparer Members
            /// <summary>
            /// Both arguments are expected to be SubComponentSyncDTO instances, because the
            /// as-casts are dereferenced right away.
            /// </summary>
            public int Compare(object subCompX, object subCompY)
            {
                SubComponentSyncDTO subCompXDTO = subCompX as SubComponentSyncDTO;
                SubComponentSyncDTO subCompYDTO = subCompY as SubComponentSyncDTO;
                // Change type is the first key. With X "Addition" and Y "Removal" the grouping
                // helper returns -1, so X is listed first whatever the names are.
                if (!subCompXDTO.ChangeType.Equals(subCompYDTO.ChangeType))
                {
                    return handleGroupingBasedOnChangeType(subCompXDTO, subCompYDTO);
                }
                else
                {
                    if (!subCompXDTO.IsInaccessible && !subCompYDTO.IsInaccessible)
                    {
                        bool subCompXNotInWorkspaceOrStream = subCompXDTO.IsNotInWorkspaceOrStream;
                        bool subCompYNotInWorkspaceOrStream = subCompYDTO.IsNotInWorkspaceOrStream;
                        // The XOR is true only when exactly one side is missing from the workspace
                        // or stream. The missing one goes last. For example, X missing and Y
                        // present gives 1.
                        if (subCompXNotInWorkspaceOrStream ^ subCompYNotInWorkspaceOrStream) {
                            return handleComponentNotInWorkspaceOrStream(subCompXNotInWorkspaceOrStream);
                        }
                        else
                        {
                            // Both sides are accessible and present, so the order is alphabetical
                            // by Name using the culture-sensitive string.CompareTo.
                            return subCompXDTO.Name.CompareTo(subCompYDTO.Name);
                        }
                    }
                    else
                    {
                        if (subCompXDTO.IsInaccessible)
                        {
                            // X is inaccessible, so it sorts after Y without comparing names.
                            return 1;
                        }
                        else if (subCompYDTO.IsInaccessible)
                        {
                            // subCompX is loaded and subCompY is inaccssible, no need to compare names of subCompX and subCompY
                            // Y should go after X
                            return -1;
                        }
                        else
                        {
                            return subCompXDTO.ItemId.CompareTo(subCompYDTO.ItemId);
                        }
                    }
                }
            }

            /// <summary>
            /// Called only when the two change types differ. If X is the addition, it goes first
            /// (-1). In every other case Y goes first (1).
            /// </summary>
            private int handleGroupingBasedOnChangeType(SubComponentSyncDTO x, SubComponentSyncDTO y)
            {
                if (x.ChangeType.Equals(SUBCOMPONENT_ADDITION))
                {
                    return -1;
                }
                return 1;
            }

            /// <summary>
            /// The entry missing from the workspace or stream sorts after the present one: 1 when X
            /// is missing, -1 when Y is.
            /// </summary>
            private int handleComponentNotInWorkspaceOrStream(bool isXNotInWorkspaceOrStream)
            {
                if (isXNotInWorkspaceOrStream)
                {
                    return 1;
                }
                return -1;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Display name and repository URL of one flow target. UpdateWorkspace keys these by target
        /// workspace item id, so several components naming the same target collapse to one entry.
        /// getTargetDescription turns the values into label text.
        /// </summary>
        private class TargetInfo
        {
            public string name;
            public string repositoryUrl;

            public TargetInfo(string name, string repositoryUrl)
            {
                this.name = name;
                this.repositoryUrl = repositoryUrl;
            }
        }

        #region Create model from Sync DTOs

        /// <summary>
        /// The PendingChanges group search and operation results are updated 'in place' with new data
        /// The 'in place' tree modification is designed to be fast and only change the minimum in the tree.
        /// In general: each time we need to update an item, we look for the item in the old tree and if it exists then
        /// only the attributes and handle (for source object data) are updated.  If new items exist then they are 
        /// inserted into the tree (not merely appended to end which would not follow the server sort order).
        /// If items were removed from the server then they are removed from the tree.
        /// 
        /// This in place update mechanism has advantages - it makes it easy for the tree view to maintain existing elements,
        /// expansions and selections.
        /// </summary>
        /// <param name="treeItemRoots">accumulated root of ScmPendingChangesTree (can be empty before call)</param>
        /// <param name="cfa">current cfa</param>
        /// <param name="syncViewDTO">search results from REST call (all data or could be one component input change)</param>
        /// <param name="pendingPatchesDTO">pending patches to show above the workspaces</param>
        static public void PopulatePendingChanges(PCTreeItem treeItemRoots, String cfa, SyncViewDTO syncViewDTO, 
            PendingPatchesDTO pendingPatchesDTO) {
            // Holding the root's monitor serializes a whole-tree rebuild with any other code that
            // locks the same root object, such as ModifyFlowDecorations when it is given the root.
            lock (treeItemRoots) {
                // With no view data, or no workspace array, the tree is emptied outright instead
                // of being updated in place.
                if (syncViewDTO == null || syncViewDTO.Workspaces == null)
                {
                    treeItemRoots.Clear();
                }
                else
                {
                    PopulatePendingPatchesAndWorkspaces(treeItemRoots, cfa, pendingPatchesDTO, syncViewDTO.Workspaces);
                }
            }
        }

        /// <summary>
        /// Scans only the direct children of the given item and returns the first whose handle is a
        /// ComponentSyncDTO with a matching ComponentItemId (ordinal string ==). Returns null when
        /// nothing matches or the root is null.
        /// </summary>
        static public PCTreeItem GetComponentTreeItemFromId(PCTreeItem treeItemRoots, string id)
        {
            if (treeItemRoots != null && treeItemRoots != null)
            {
                foreach (PCTreeItem workspaceTreeItem in treeItemRoots)
                {
                    if (workspaceTreeItem != null)
                    {
                        ComponentSyncDTO componentSyncDTO = workspaceTreeItem.Handle as ComponentSyncDTO;
                        if (componentSyncDTO != null)
                        {
                            if (componentSyncDTO.ComponentItemId == id)
                            {
                                return workspaceTreeItem;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetComponentTreeItemFromId but matches WorkspaceSyncDTO.Id, the integer
        /// GetId also uses for reuse, not the WorkspaceItemId string.
        /// </summary>
        static public PCTreeItem GetWorkspaceTreeItemFromId(PCTreeItem treeItemRoots, int id)
        {
            if (treeItemRoots != null && treeItemRoots != null)
            {
                foreach (PCTreeItem workspaceTreeItem in treeItemRoots)
                {
                    if (workspaceTreeItem != null)
                    {
                        WorkspaceSyncDTO workspaceSyncDTO = workspaceTreeItem.Handle as WorkspaceSyncDTO;
                        if (workspaceSyncDTO != null)
                        {
                            if (workspaceSyncDTO.Id == id)
                            {
                                return workspaceTreeItem;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Changes the incoming/outgoing flow decorators in a tree view representation of {PCTreeItem}
        /// based on arguments.
        /// This is done to support the
        /// Pending changes view that allows the user to swap out the flow targets with the hint
        /// offered by the flow target preference of the sandbox.
        /// This operation is strictly a tree view operation. It does not modify the 
        /// PCTreeItem passed in. The net effect is that the selected flow arrows are over-written
        /// with decorators that indicate no change in the flow.
        /// </summary>
        /// <param name="item">tree item representing the result of {@link PendingChangesSyncDTO}</param>
        /// <param name="defaultIncomingFlowId">the UUID of the {@link ComponentSyncDTO#targetIncomingWorkspaceItemId} 
        /// from a <b>sandbox</b></param>
        /// <param name="defaultOutgoingFlowId">the UUID of the {@link ComponentSyncDTO#targetOutgoingWorkspaceItemId}
        ///  from a <b>sandbox</b></param>
        static public void ModifyFlowDecorations(PCTreeItem item, string defaultIncomingFlowId, string defaultOutgoingFlowId)
        {
            // Each component child keeps one incoming label that moves between Decorator1 (the
            // default target) and Decorator4 (a non-default target), and one outgoing label that
            // moves between Decorator9 and Decorator10. Locking the item stops a concurrent
            // rebuild that locks the same object from changing children mid-loop.
            lock (item)
            {
                foreach (PCTreeItem child in item)
                {
                    ComponentSyncDTO comp = child.Handle as ComponentSyncDTO;
                    if (comp != null)
                    {
                        // The label is read from whichever slot holds it, so repeated calls with
                        // different defaults move it back and forth without losing it. Example:
                        // Decorator1 "S", component target "X", default "Y" moves "S" to
                        // Decorator4. A later call with default "X" reads "S" from Decorator4 and
                        // moves it back to Decorator1.
                        String origIncomingDecorator = !string.IsNullOrEmpty(child.Decorator1) ? child.Decorator1 : child.Decorator4;
                        if (!string.IsNullOrEmpty(origIncomingDecorator))
                        {
                            // A null default or a null component target counts as "no change", so
                            // the label stays in or returns to the primary slot.
                            if (defaultIncomingFlowId != null && comp.TargetIncomingWorkspaceItemId != null && comp.TargetIncomingWorkspaceItemId != defaultIncomingFlowId)
                            {
                                child.Decorator1 = string.Empty;
                                child.Decorator4 = origIncomingDecorator;
                            }
                            else
                            {
                                child.Decorator1 = origIncomingDecorator;
                                child.Decorator4 = string.Empty;
                            }
                        }
                        // Outgoing side of the same swap, using Decorator9 as the primary slot and
                        // Decorator10 as the alternate.
                        String origOutgoingDecorator = !string.IsNullOrEmpty(child.Decorator9) ? child.Decorator9 : child.Decorator10;
                        if (!string.IsNullOrEmpty(origOutgoingDecorator))
                        {
                            if (defaultOutgoingFlowId != null && comp.TargetOutgoingWorkspaceItemId != null && comp.TargetOutgoingWorkspaceItemId != defaultOutgoingFlowId)
                            {
                                child.Decorator9 = string.Empty;
                                child.Decorator10 = origOutgoingDecorator;
                            }
                            else
                            {
                                child.Decorator9 = origOutgoingDecorator;
                                child.Decorator10 = string.Empty;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Sets the decorations for a given tree item as "out of sync" (it's a home decorator).
        /// This function is synchronized on the item passed in to avoid the potential
        /// of the item being deleted.
        /// </summary>
        /// <param name="item"></param>
        public static void ModifyOutOfSyncDecorations(PCTreeItem item)
        {
            // Only Decorator2 changes. PopulateComponent assigns Decorator2 for components on
            // every rebuild, so for a component this mark lasts until the next refresh.
            lock (item)
            {
                item.Decorator2 = FilesystemUILibraryResources.ResourceOutOfSync;
            }
        }

        
        #region Convert WorkspaceSyncDTO[] to whatever kind of tree is required.
        /// <summary>
        /// Rebuilds the top level. It snapshots the selection, asks UpdateChildren for reusable
        /// items, clears the root, then re-adds the patches node (when present) and each workspace
        /// in DTO order, filling each before adding it.
        /// </summary>
        static private void PopulatePendingPatchesAndWorkspaces(PCTreeItem treeItemRoots, String cfa, 
            PendingPatchesDTO pendingPatchesDTO, WorkspaceSyncDTO[] workspaceDTOs) {
            // Get the selected/hilighted item(s) from the old tree, need to restore that selection later.
            List<PCTreeItem> selected = new List<PCTreeItem>();
            // The selection is gathered before the root is cleared. UpdateChildren hands back the
            // same PCTreeItem objects for matching ids, so setting Selected on these references
            // again afterwards re-highlights the reused items.
            GetMultipleSelected(treeItemRoots, selected);
            PCTreeItem[] oldTreeItems;
            int filteredComponents = 0;
            int workspaceFilteredComponents;
            // With patches present, the patches DTO is the first group passed to UpdateChildren,
            // so index 0 of the result is the patches node and indexes from 1 on are the
            // workspaces in DTO order.
            if (pendingPatchesDTO != null && pendingPatchesDTO.Patches != null && pendingPatchesDTO.Patches.Length > 0) {
                oldTreeItems = UpdateChildren(treeItemRoots, new PendingPatchesDTO[] { pendingPatchesDTO }, workspaceDTOs, false);
                treeItemRoots.Clear();
                int i = 0;
                UpdatePendingPatches(oldTreeItems[i], pendingPatchesDTO, cfa);
                treeItemRoots.Add(oldTreeItems[i]);
                i++;
                foreach (WorkspaceSyncDTO workspaceDTO in workspaceDTOs) {
                    // Each workspace reports how many of its components the active filter hid. The
                    // counts are summed across workspaces.
                    UpdateWorkspace(oldTreeItems[i], workspaceDTO, cfa, out workspaceFilteredComponents);
                    treeItemRoots.Add(oldTreeItems[i]);
                    filteredComponents += workspaceFilteredComponents;
                    i++;
                }
            } else {
                // Without patches, result indexes line up directly with the workspace DTOs.
                oldTreeItems = UpdateChildren(treeItemRoots, workspaceDTOs, false);
                treeItemRoots.Clear();
                int i = 0;
                foreach (WorkspaceSyncDTO workspaceDTO in workspaceDTOs) {
                    UpdateWorkspace(oldTreeItems[i], workspaceDTO, cfa, out workspaceFilteredComponents);
                    treeItemRoots.Add(oldTreeItems[i]);
                    filteredComponents += workspaceFilteredComponents;
                    i++;
                }
            }
            // The total hidden-by-filter component count is published once, after all workspaces
            // have been processed.
            FilterItem.FilteredItemsCount = filteredComponents;
            // restore selection to the restacked items in the newly assembled tree
            if (selected.Count > 0) {
                foreach (PCTreeItem item in selected) {
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Relabels the patches node and rebuilds its children as PATCH items. UpdateChangeSet
        /// picks that type because the parent type is PENDING_PATCHES. False is passed for both
        /// queryForLocks and isOffline, so patch rows get no lock lookups and no disabled overlays.
        /// </summary>
        static private void UpdatePendingPatches(PCTreeItem pendingPatches, PendingPatchesDTO pendingPatchesDto, string cfa) {
            pendingPatches.Update(FilesystemUILibraryResources.PendingPatches, PCTreeItemType.PENDING_PATCHES, null, pendingPatchesDto, cfa);
            // A null patch list empties the node instead of leaving stale children.
            if (pendingPatchesDto.Patches == null) {
                pendingPatches.Clear();
                return;
            }
            PCTreeItem[] oldTreeItems = UpdateChildren(pendingPatches, pendingPatchesDto.Patches, false);
            pendingPatches.Clear();
            int i = 0;
            // Children are added in the order of the patch DTO array, each reused item already
            // carrying its new handle from UpdateChildren.
            foreach (ChangeSetSyncDTO changeSetDTO in pendingPatchesDto.Patches) {
                PCTreeItem changeset = oldTreeItems[i];
                UpdateChangeSet(changeset, pendingPatches, changeSetDTO, false, false);
                pendingPatches.Add(changeset);
                i++;
            }
        }
		
        /// <summary>
        /// Decorates one workspace node and rebuilds its component subtree. It gathers incoming,
        /// outgoing and shared flow targets, writes them into Decorator1, Decorator4 and Decorator6
        /// with arrow images, adds repository and offline suffixes and a stream-lock decorator,
        /// sets workspace glyphs, then populates components as a hierarchy or a flat list.
        /// filteredComponents returns how many components the filter hid.
        /// </summary>
        static private void UpdateWorkspace(PCTreeItem workspace, WorkspaceSyncDTO workspaceDTO, String cfa, out int filteredComponents) {
            workspace.Update(workspaceDTO.WorkspaceName, PCTreeItemType.WORKSPACE, null, workspaceDTO, cfa);

            // Component-level flow targets are gathered only when the sandbox setting for showing
            // flow targets is on. The copy file area comes from SyncCache here, not from the cfa
            // parameter.
            bool ldStreamEnabled = SandboxHistoryManager.DefaultInstance.GetShowFlowTargetsForSandbox(SyncCache.Instance.GetCopyFileArea());
            // a set of unique target workspace infos that supplements another alternative flow target
            Dictionary<string, TargetInfo> incomingTargetInfo = new Dictionary<string, TargetInfo>();
            // Keyed by target workspace item id, so a target named by many components appears
            // once, and the first TargetInfo seen for an id is kept.
            Dictionary<string, TargetInfo> outgoingTargetInfo = new Dictionary<string, TargetInfo>();
            //a set of common target workspace names that are both in incoming or outgoing
            Dictionary<string, TargetInfo> commonTargetInfo = new Dictionary<string, TargetInfo>();
            // This preference picks between the component hierarchy builder and the flat component
            // list at the end of the method.
            bool showAllTargets = ScmPreferences.Instance.ShowComponentHierarchyInPC;
            
            // Get list of unique incoming and outgoing flow targets.
            if (ldStreamEnabled && workspaceDTO.Components != null)
            {
                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                {
                    // Empty target ids are skipped, and so is a target equal to the workspace
                    // itself, since a workspace flowing to itself has nothing to show.
                    if (!String.IsNullOrEmpty(componentDTO.TargetIncomingWorkspaceItemId) && !componentDTO.TargetIncomingWorkspaceItemId.Equals(workspaceDTO.WorkspaceItemId))
                    {
                        if (!incomingTargetInfo.ContainsKey(componentDTO.TargetIncomingWorkspaceItemId))
                        {
                            incomingTargetInfo.Add(componentDTO.TargetIncomingWorkspaceItemId, new TargetInfo(componentDTO.TargetIncomingWorkspaceName, componentDTO.TargetIncomingRepositoryUrl));
                        }
                    }
                    if (!String.IsNullOrEmpty(componentDTO.TargetOutgoingWorkspaceItemId) && !componentDTO.TargetOutgoingWorkspaceItemId.Equals(workspaceDTO.WorkspaceItemId))
                    {
                        if (!outgoingTargetInfo.ContainsKey(componentDTO.TargetOutgoingWorkspaceItemId))
                        {
                            outgoingTargetInfo.Add(componentDTO.TargetOutgoingWorkspaceItemId, new TargetInfo(componentDTO.TargetOutgoingWorkspaceName, componentDTO.TargetOutgoingRepositoryUrl));
                        }
                    }
                }
            }

            // The workspace's own targets are added after the components' targets, so when a
            // component already registered the same id its name and URL are the ones kept.
            if (!String.IsNullOrEmpty(workspaceDTO.TargetIncomingWorkspaceItemId) && !workspaceDTO.TargetIncomingWorkspaceItemId.Equals(workspaceDTO.WorkspaceItemId))
            {
                if (!incomingTargetInfo.ContainsKey(workspaceDTO.TargetIncomingWorkspaceItemId))
                {
                    incomingTargetInfo.Add(workspaceDTO.TargetIncomingWorkspaceItemId, new TargetInfo(workspaceDTO.TargetIncomingWorkspaceName, workspaceDTO.TargetIncomingRepositoryUrl));
                }
            }
            if (!String.IsNullOrEmpty(workspaceDTO.TargetOutgoingWorkspaceItemId) && !workspaceDTO.TargetOutgoingWorkspaceItemId.Equals(workspaceDTO.WorkspaceItemId))
            {
                if (!outgoingTargetInfo.ContainsKey(workspaceDTO.TargetOutgoingWorkspaceItemId))
                {
                    outgoingTargetInfo.Add(workspaceDTO.TargetOutgoingWorkspaceItemId, new TargetInfo(workspaceDTO.TargetOutgoingWorkspaceName, workspaceDTO.TargetOutgoingRepositoryUrl));
                }
            }
            
            // if a target is repeated in both incoming and outgoing flow target.
            foreach(string targetInOutgoingId in outgoingTargetInfo.Keys)
            {
                TargetInfo sameTargetInIncoming;
                // An id present in both directions is copied into commonTargetInfo with the
                // incoming side's TargetInfo.
                if(incomingTargetInfo.TryGetValue(targetInOutgoingId, out sameTargetInIncoming))
                {
                    commonTargetInfo.Add(targetInOutgoingId, sameTargetInIncoming);
                }
            }
            // The common targets should be shown when there are flow targets in incoming and outgoing both
            // In subsequent processing, we want to display only 1 flow target in this case
            foreach(string incomingTarget in commonTargetInfo.Keys)
            {
                // Shared ids are removed from both one-way lists so each target is shown once.
                // Example: incoming {A, B} and outgoing {B} become common {B}, incoming {A},
                // outgoing {}.
                incomingTargetInfo.Remove(incomingTarget);
                outgoingTargetInfo.Remove(incomingTarget);
            }

            bool isAllTargetRepoSameAsSourceRepo = true; 
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspaceDTO.RepositoryUrl);
            // Uses the connection name when the client knows the repository, otherwise the host
            // part of the URL. A malformed URL makes the Uri constructor throw UriFormatException.
            string repositoryName = repository != null ? repository.ConnectionInfo.Name : new Uri(workspaceDTO.RepositoryUrl).Host;

            // Defaults to true. It keeps that value when only shared targets exist, because the
            // common block below sets it again. It falls back to the source login state only when
            // there are no targets at all.
            bool isIncomingOffline_allTargetWorkspaces = true;
            if (incomingTargetInfo.Count > 0) {
                bool resultIsSameAsSourceRepo = true;
                String targetIncomingDescription =
                        getTargetDescription(workspaceDTO, repository, incomingTargetInfo,
                        out isIncomingOffline_allTargetWorkspaces, out resultIsSameAsSourceRepo);
                // Decorator1 carries the comma-separated incoming target list. RightFlow2 shows a
                // disabled arrow when every target or the source repository is offline, a "none"
                // arrow when no component has incoming work, and the normal arrow otherwise.
                workspace.Decorator1 = targetIncomingDescription;
                workspace.RightFlow2 = @"images\inchg_obj.gif";
                if (isIncomingOffline_allTargetWorkspaces || !workspaceDTO.RepositoryLoggedIn) {
                    workspace.RightFlow2 = @"images\inchgdis_obj.gif";
                } else if (isNoIncoming(workspaceDTO)) {
                    workspace.RightFlow2 = @"images\inchgnone_obj.gif";
                }
                // Any incoming target in another repository clears the flag, which later adds the
                // source repository name to the workspace label.
                isAllTargetRepoSameAsSourceRepo &= resultIsSameAsSourceRepo;
            } else if (commonTargetInfo.Count == 0) {
                // With no targets of any kind, "offline" simply means the source repository is not
                // logged in.
                isIncomingOffline_allTargetWorkspaces = !workspaceDTO.RepositoryLoggedIn;
            }
			    
            bool isOutgoingOffline_allTargetWorkspaces = true;
            if (outgoingTargetInfo.Count > 0) {
                bool resultIsSameAsSourceRepo = true;
                string targetOutgoingDescription =
                        getTargetDescription(workspaceDTO, repository, outgoingTargetInfo, out isOutgoingOffline_allTargetWorkspaces, out resultIsSameAsSourceRepo);
                // Decorator4 carries the outgoing target list. LeftFlow2 follows the same offline
                // and "none" rules as the incoming arrow.
                workspace.Decorator4 = targetOutgoingDescription;
                workspace.LeftFlow2 = @"images\outchg_obj.gif";
                if (isOutgoingOffline_allTargetWorkspaces || !workspaceDTO.RepositoryLoggedIn) {
                    workspace.LeftFlow2 = @"images\outchgdis_obj.gif";
                } else if (isNoOutgoing(workspaceDTO)) {
                    workspace.LeftFlow2 = @"images\outchgnone_obj.gif";
                }
                isAllTargetRepoSameAsSourceRepo &= resultIsSameAsSourceRepo;
            } else if (commonTargetInfo.Count == 0) {
                isOutgoingOffline_allTargetWorkspaces = !workspaceDTO.RepositoryLoggedIn;
            }
			        
            // showing common flow targets
            if (commonTargetInfo.Count > 0) {
                bool isOffline_allCommonTargetWorkspaces = true;
                bool resultIsSameAsSourceRepo = true;
		  
                string targetBothFlowDescription = getTargetDescription(workspaceDTO, repository, commonTargetInfo, 
                                                            out isOffline_allCommonTargetWorkspaces, out resultIsSameAsSourceRepo);
		   
                // Shared targets go in Decorator6 and drive the primary RightFlow and LeftFlow
                // arrows, while one-way targets use RightFlow2 and LeftFlow2.
                workspace.Decorator6 = targetBothFlowDescription;
                workspace.RightFlow = @"images\inchg_obj.gif";
                if (isOffline_allCommonTargetWorkspaces || !workspaceDTO.RepositoryLoggedIn) {
                    workspace.RightFlow = @"images\inchgdis_obj.gif"; 
                } else if (isNoIncoming(workspaceDTO)) {
                    workspace.RightFlow = @"images\inchgnone_obj.gif";
                }
                workspace.LeftFlow = @"images\outchg_obj.gif";
                if (isOffline_allCommonTargetWorkspaces || !workspaceDTO.RepositoryLoggedIn) {
                    workspace.LeftFlow = @"images\outchgdis_obj.gif";
                } else if (isNoOutgoing(workspaceDTO)) {
                    workspace.LeftFlow = @"images\outchgnone_obj.gif";
                }

                isAllTargetRepoSameAsSourceRepo &= resultIsSameAsSourceRepo;
                // Both offline flags take the shared targets' value, replacing whatever the
                // one-way lists computed. Example: incoming {A} online with common {B} offline
                // leaves both flags true.
                isOutgoingOffline_allTargetWorkspaces = isIncomingOffline_allTargetWorkspaces = isOffline_allCommonTargetWorkspaces;
            }

            // a flow target from another repository: show the source repository name too
            if (!isAllTargetRepoSameAsSourceRepo) {
                // Appends the source repository name when any target lives elsewhere. Example:
                // "Dev [repoName]".
                workspace.Name = workspace.Name + " [" + repositoryName + "]";
            }

            if (!workspaceDTO.RepositoryLoggedIn) {
                // The offline wrapper is applied after the repository suffix, so the format wraps
                // the already suffixed name.
                workspace.Name = string.Format(FilesystemUILibraryResources.OfflineDecorator, workspace.Name);
            }

            if (workspaceDTO.TargetOutgoingWorkspaceLockedBy != null) {
                // The lock owner's display name is used when present, otherwise the contributor
                // item id.
                var ownerName = workspaceDTO.TargetOutgoingWorkspaceLockedBy.Name != null
                    ? workspaceDTO.TargetOutgoingWorkspaceLockedBy.Name : workspaceDTO.TargetOutgoingWorkspaceLockedBy.ContributorItemId;
                workspace.Decorator8 = workspaceDTO.TargetOutgoingWorkspaceLockedBy.CurrentUser ?
                    string.Format(FilesystemUILibraryResources.StreamLockedByMe, workspaceDTO.TargetOutgoingWorkspaceName) :
                    string.Format(FilesystemUILibraryResources.StreamLockedByUser, ownerName, workspaceDTO.TargetOutgoingWorkspaceName);
            }

            // Workspace glyphs are computed from the DTOs before children are built, so they do
            // not depend on the component items.
            UpdateWorkspaceGlyphs(workspaceDTO, workspace, isIncomingOffline_allTargetWorkspaces, isOutgoingOffline_allTargetWorkspaces);
            if (showAllTargets) {
                PopulateComponentHierarchy(workspace, workspaceDTO, isIncomingOffline_allTargetWorkspaces, isOutgoingOffline_allTargetWorkspaces, ldStreamEnabled, out filteredComponents);
            }
            else {
                PopulateComponents(workspace, workspaceDTO, isIncomingOffline_allTargetWorkspaces, isOutgoingOffline_allTargetWorkspaces, ldStreamEnabled, out filteredComponents);
            }
        }
        
        
        /// <summary>
        /// Joins target names with ", " in the dictionary's enumeration order. A target whose
        /// repository URL differs from the source gets " [name]" and clears
        /// isAllTargetRepoSameAsSourceRepo. The offline wrapper is applied only when a client
        /// repository object exists and is not logged in. A same-repository target, or one the
        /// client does not know, counts as online. Example: A (same repository) and B (other
        /// repository, logged out) give "A, " plus the wrapped "B [R2]", with
        /// isAllTargetRepoOffline false because A counts as online.
        /// </summary>
        private static String getTargetDescription(WorkspaceSyncDTO workspaceDTO,
            ITeamRepository repository, Dictionary<string, TargetInfo> targets, out bool isAllTargetRepoOffline, out bool isAllTargetRepoSameAsSourceRepo)
        {
            isAllTargetRepoOffline = true;
            isAllTargetRepoSameAsSourceRepo = true;
            StringBuilder descriptionBuilder = new StringBuilder();
            foreach (TargetInfo target in targets.Values)
            {
                string targetName = target.name;
                ITeamRepository targetRepo = null;
                // URLs are compared with exact string equality, so two spellings of the same
                // server count as different repositories.
                if (!string.IsNullOrEmpty(target.repositoryUrl) && !workspaceDTO.RepositoryUrl.Equals(target.repositoryUrl))
                {
                    Uri targetRepoUri = new Uri(target.repositoryUrl);
                    targetRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(target.repositoryUrl);
                    string targetRepoName = targetRepo != null ? targetRepo.ConnectionInfo.Name: targetRepoUri.Host;
                    targetName = targetName + " [" + targetRepoName + "]";
                    isAllTargetRepoSameAsSourceRepo = false;
                }
                if (targetRepo != null && targetRepo.State != TeamRepositoryState.LoggedIn)
                {
                    targetName = string.Format(FilesystemUILibraryResources.OfflineDecorator, targetName);
                }
                else
                {
                    isAllTargetRepoOffline = false;
                }
                // The separator goes before every name except the first.
                if (descriptionBuilder.Length > 0) 
                {
                    descriptionBuilder.Append(", ");
                }
                descriptionBuilder.Append(targetName);
            }
            return descriptionBuilder.ToString();
        }
        
        /// <summary>
        /// True when Components is null or no component has incoming work as isIncoming defines it.
        /// Used to choose the "none" incoming arrow.
        /// </summary>
        private static bool isNoIncoming(WorkspaceSyncDTO workspaceDTO)
        {
            if (workspaceDTO.Components!=null)
            {
                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                {
                    if (isIncoming(componentDTO))  {
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Incoming work means at least one incoming baseline or incoming change set after the
        /// basis, or the component being added to or removed from the target.
        /// </summary>
        private static bool isIncoming(ComponentSyncDTO componentDTO)
        {
            if (((componentDTO.IncomingBaselines != null && componentDTO.IncomingBaselines.Length > 0) || 
                    (componentDTO.IncomingChangeSetsAfterBasis != null && componentDTO.IncomingChangeSetsAfterBasis.Length > 0)) ||
                    (componentDTO.TargetAddedType || componentDTO.TargetRemovedType))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Mirror of isNoIncoming for the outgoing direction.
        /// </summary>
        private static bool isNoOutgoing(WorkspaceSyncDTO workspaceDTO)
        {
            if (workspaceDTO.Components != null)
            {
                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                {
                    if (isOutgoing(componentDTO))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Outgoing work means outgoing baselines or change sets after the basis, or the component
        /// being added or removed locally.
        /// </summary>
        private static bool isOutgoing(ComponentSyncDTO componentDTO)
        {
            if (((componentDTO.OutgoingBaselines != null && componentDTO.OutgoingBaselines.Length > 0) || 
                    (componentDTO.OutgoingChangeSetsAfterBasis != null && componentDTO.OutgoingChangeSetsAfterBasis.Length > 0)) || 
                    (componentDTO.LocalAddedType || componentDTO.LocalRemovedType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hands the workspace node to ComponentHierarchyBuilder and reads the filtered count from
        /// it. The caller passes its flow-target setting in through the showAllTargets parameter.
        /// </summary>
        static private void PopulateComponentHierarchy(PCTreeItem parent, WorkspaceSyncDTO workspaceDTO, bool isIncomingOffline_targetworkspace, bool isOutgoingOffline_targetWorkspace, bool showAllTargets, out int filteredComponents) {
            // A workspace without a component array is emptied and reports zero filtered
            // components.
            if (workspaceDTO.Components == null) {
                parent.Clear();
                filteredComponents = 0;
                return;
            }
            var builder = new ComponentHierarchyBuilder(parent, workspaceDTO, isIncomingOffline_targetworkspace, isOutgoingOffline_targetWorkspace, showAllTargets);
            filteredComponents = builder.GetFilteredComponentsCount();
        }

        #region Convert ComponentSyncDTOs[] to ScmPendingChangesTree
        /// <summary>
        /// Flat variant: one child per visible component, reused by id, rebuilt in DTO order.
        /// </summary>
        static private void PopulateComponents(PCTreeItem parent, WorkspaceSyncDTO workspaceDTO, bool isIncomingOffline_targetworkspace, bool isOutgoingOffline_targetWorkspace, bool showAllTargets, out int filteredComponents) {
            ComponentSyncDTO[] componentDTOs = workspaceDTO.Components;
            if (componentDTOs == null) {
                parent.Clear();
                filteredComponents = 0;
                return;
            }
            PCTreeItem[] oldTreeItems = UpdateChildren(parent, componentDTOs, false);
            // Filtered components are counted over the whole DTO array, including ones
            // UpdateChildren left out.
            filteredComponents = CountFilteredComponents(componentDTOs);
            parent.Clear();
            foreach (PCTreeItem component in oldTreeItems) {
                // Each reused or new component item already carries its new DTO as handle.
                // PopulateComponent fills it and adds it back under the workspace.
                PopulateComponent(parent, component, workspaceDTO, isIncomingOffline_targetworkspace, isOutgoingOffline_targetWorkspace, showAllTargets);
            }
        }

        /// <summary>
        /// Relabels one component, takes a snapshot of its current children, clears it, and lets
        /// the public overload rebuild the group nodes from that snapshot. The snapshot must be
        /// taken before Clear because the Make*Node helpers look for reusable group items in it.
        /// </summary>
        static private void PopulateComponent(PCTreeItem parent, PCTreeItem component, WorkspaceSyncDTO workspaceDTO, bool isIncomingOffline_targetworkspace, bool isOutgoingOffline_targetWorkspace, bool showAllTargets) {
            ComponentSyncDTO componentDTO = component.Handle as ComponentSyncDTO;

            component.Update(componentDTO.ComponentName, PCTreeItemType.COMPONENT, parent, componentDTO, parent.CFA);
            // reorder expansion containers
            PCTreeItem[] oldTreeItems = new PCTreeItem[component.Count];
            component.CopyTo(oldTreeItems, 0);
            component.Clear();
	   
            PopulateComponent(component, oldTreeItems, workspaceDTO, isIncomingOffline_targetworkspace, isOutgoingOffline_targetWorkspace, showAllTargets, new ComponentGlyphFlags((ComponentSyncDTO) component.Handle));
   
            parent.Add(component);
        }

        /// <summary>
        /// Decorates a component (current baseline, flow targets, merged or replaced text, load
        /// state, glyphs, locks), then builds its group children from the reusable items in
        /// childItems. It adds them in a fixed order and sets lock and cycle overlays last, because
        /// lock counts only exist once descendants have been built.
        /// </summary>
        public static void PopulateComponent(PCTreeItem component, PCTreeItem[] childItems, WorkspaceSyncDTO workspaceDTO, bool isIncomingOffline_targetworkspace, bool isOutgoingOffline_targetWorkspace, bool showAllTargets, ComponentGlyphFlags glyphFlags) {
            ComponentSyncDTO componentDTO = component.Handle as ComponentSyncDTO;
            // Show the default incoming/outgoing flow targets with the property "Show component's current baselines".
            bool isAllFlowTargetsOffline = isOutgoingOffline_targetWorkspace;
            bool showComponentCurrentBaseline = ScmPreferences.Instance.ShowComponentCurrentBaseline;
            string currentBaseline = string.Empty;
            // current baseline handling
            if (showComponentCurrentBaseline)
            {
                if (componentDTO.LocalBaseline != null)
                {
                    // Local and incoming baselines differ, so one of four formats is chosen by two
                    // dirty flags. Example: local id 5 "B1", incoming id 7 "B2", AtLocalBaseline
                    // true and IncomingTargetAtIncomingBaseline false give
                    // ComponentWithIncomingBaseline_NonDirtyLocal_DirtyIncoming formatted with 5,
                    // B1, 7, B2.
                    if (componentDTO.RemoteIncomingBaseline != null && 
                        !componentDTO.LocalBaseline.BaselineItemId.Equals(componentDTO.RemoteIncomingBaseline.BaselineItemId))
                    {
                        // local and incoming baselines are different
                        currentBaseline = string.Format(componentDTO.AtLocalBaseline ? (componentDTO.IncomingTargetAtIncomingBaseline ? 
                        FilesystemUILibraryResources.ComponentBaselineNonDirtyDecoratorWithIncomingBaseline : FilesystemUILibraryResources.ComponentWithIncomingBaseline_NonDirtyLocal_DirtyIncoming)
                                : (componentDTO.IncomingTargetAtIncomingBaseline ? FilesystemUILibraryResources.ComponentWithIncomingBaseline_DirtyLocal_NonDirtyIncoming : FilesystemUILibraryResources.ComponentWithIncomingBaseline_DirtyLocal_DirtyIncoming),
                                componentDTO.LocalBaseline.Id, componentDTO.LocalBaseline.BaselineName,
                                componentDTO.RemoteIncomingBaseline.Id, componentDTO.RemoteIncomingBaseline.BaselineName);
                    }
                    else
                    {
                        currentBaseline = string.Format(componentDTO.AtLocalBaseline ? FilesystemUILibraryResources.ComponentBaselineNonDirtyDecorator : FilesystemUILibraryResources.ComponentBaselineDirtyDecorator,
                        componentDTO.LocalBaseline.Id, componentDTO.LocalBaseline.BaselineName);
                    }
                }
                // Only an incoming baseline is known, so a single-baseline format is used with the
                // incoming side's dirty flag.
                if (componentDTO.RemoteIncomingBaseline != null && componentDTO.LocalBaseline == null)
                {
                    currentBaseline = string.Format(componentDTO.IncomingTargetAtIncomingBaseline ? FilesystemUILibraryResources.ComponentBaselineNonDirtyDecorator : FilesystemUILibraryResources.ComponentBaselineDirtyDecorator,
                    componentDTO.RemoteIncomingBaseline.Id, componentDTO.RemoteIncomingBaseline.BaselineName);
                }
            }
            component.Decorator8 = currentBaseline;
            // Don't populate the outgoing flow hierarchy if it is the same as the workspace hierarchy.
            bool outgoing = workspaceDTO.TargetIncomingWorkspaceItemId == null ?
                    componentDTO.TargetIncomingWorkspaceItemId == null : workspaceDTO.TargetIncomingWorkspaceItemId.Equals(componentDTO.TargetIncomingWorkspaceItemId);
            bool incoming = workspaceDTO.TargetOutgoingWorkspaceItemId == null ?
                    componentDTO.TargetOutgoingWorkspaceItemId == null : workspaceDTO.TargetOutgoingWorkspaceItemId.Equals(componentDTO.TargetOutgoingWorkspaceItemId);
            if (!(incoming && outgoing) || showAllTargets)
            {
                // One target serves both directions, so a single call writes Decorator1 and draws
                // both arrows.
                if (componentDTO.TargetIncomingWorkspaceItemId != null && componentDTO.TargetOutgoingWorkspaceItemId != null && componentDTO.TargetIncomingWorkspaceItemId.Equals(componentDTO.TargetOutgoingWorkspaceItemId))
                {
                    // same for both
                    isAllFlowTargetsOffline = SetComponentDecorator(component, workspaceDTO, componentDTO, true, true);
                }
                else
                {
                    // either incoming or outgoing
                    SetComponentDecorator(component, workspaceDTO, componentDTO, true, false);
                    // Separate targets need two calls: incoming only, then outgoing only. Only the
                    // outgoing call's offline answer is kept.
                    isAllFlowTargetsOffline = SetComponentDecorator(component, workspaceDTO, componentDTO, false, true);
                }
            }
            // Merged-change count first; a replaced state then overrides it, with an incoming
            // replace taking precedence over a local one.
            component.Decorator2 = GetMergedDecorator(componentDTO);
            if (componentDTO.Replaced) {
                component.Decorator2 = FilesystemUILibraryResources.ReplacedIncomingDecorator;
            } else if (componentDTO.ReplacedLocal) {
                component.Decorator2 = FilesystemUILibraryResources.ReplacedOutgoingDecorator;
            }
            if (!componentDTO.Loaded) {
                component.Icon = @"images\compont_unld_obj.gif";
            }

            // Local offline means the source repository is not logged in. Outgoing offline is the
            // flow-target state worked out above.
            UpdateComponentGlyphs(componentDTO, component, !workspaceDTO.RepositoryLoggedIn, isAllFlowTargetsOffline, glyphFlags);

            // Per-file lock lookups during this rebuild happen only when the cache reports user or
            // team locks somewhere in this component.
            LockedResourcesCache.ComponentLockInfo lockInfo = LockedResourcesCache.Instance.GetLockInfoForComponent(componentDTO.ComponentItemId);
            bool queryForLocks = lockInfo.UserLocksCount > 0 || lockInfo.TeamLocksCount > 0;

            PCTreeItem unresolved = null;
            PCTreeItem outgoingnode = null;
            PCTreeItem incomingnode = null;
            PCTreeItem suspendedChangesets = null;
            PCTreeItem portsNode = null;
            
            if (componentDTO.Unresolved != null) {
                unresolved = MakeUnresolvedNode(componentDTO.Unresolved, component, childItems, queryForLocks, isAllFlowTargetsOffline);
            }
            // The outgoing group is created when either array exists, even if empty, or when the
            // component was replaced locally.
            if (componentDTO.OutgoingChangeSetsAfterBasis != null || componentDTO.OutgoingBaselines != null || componentDTO.ReplacedLocal) {
                outgoingnode = MakeOutgoingNode(componentDTO, component, childItems, queryForLocks, isAllFlowTargetsOffline);
            }
            if (componentDTO.IncomingChangeSetsAfterBasis != null || componentDTO.IncomingBaselines != null || componentDTO.Replaced) {
                incomingnode = MakeIncomingNode(componentDTO, component, childItems, queryForLocks);
            }
            // The suspended group can itself be hidden by the active filter.
            if (componentDTO.Suspended != null && showItemAfterFilter(PCTreeItemType.SUSPENDED)) {
                suspendedChangesets = MakeSuspendedNode(componentDTO.Suspended, component, childItems, queryForLocks);
            }
            bool mergePortsWithChangesets = PortsUtil.ShowMergeGapInPendingChanges;
            
            if (PortsUtil.HasPorts(workspaceDTO.RepositoryUrl, workspaceDTO.WorkspaceItemId, componentDTO.ComponentItemId))
            {
                component.Decorator7 = FilesystemUILibraryResources.ComponentDecorator_HasPorts;
                component.Overlay3 = @"images\port_ovr.gif";
                // A ports group is built only when the merge-gap preference is on. The decorator
                // and overlay above are set either way.
                if (mergePortsWithChangesets) {
                    portsNode = MakePortsNode(component, childItems, workspaceDTO.RepositoryUrl, workspaceDTO.WorkspaceItemId, componentDTO.ComponentItemId);
                }
            }
            
            // Add the subitems by ordinal category.
            if (unresolved != null) {
                component.Add(unresolved);
            }
            if (mergePortsWithChangesets && portsNode != null) {
                component.Add(portsNode);
            }
            if (outgoingnode != null) {
                component.Add(outgoingnode);
            }
            if (incomingnode != null) {
                component.Add(incomingnode);
            }
            if (suspendedChangesets != null) {
                component.Add(suspendedChangesets);
            }

            // Runs after the children are built, because UpdateLockFiles fills the component's
            // UserLocks and TeamLocks while descendants are created.
            glyphFlags.UpdateLockFlags(componentDTO.TargetOutgoingLockedBy, component.UserLocks.Count > 0, component.TeamLocks.Count > 0);
            // A stream lock picks one of six messages by owner and file-lock count. Example:
            // locked by another user with three file locks gives
            // ComponentLockedByOtherWithFiles(owner, 3, stream name).
            if (componentDTO.TargetOutgoingLockedBy != null)
            {
                var workspaceName = componentDTO.TargetOutgoingWorkspaceName;
                int fileLockCount = component.UserLocks.Count + component.TeamLocks.Count;
                if (componentDTO.TargetOutgoingLockedBy.CurrentUser) {
                    if (fileLockCount == 0) {
                        component.Decorator3 = string.Format(FilesystemUILibraryResources.ComponentLockedByMeNoFile, workspaceName);
                    } else if (fileLockCount == 1) {
                        component.Decorator3 = string.Format(FilesystemUILibraryResources.ComponentLockedByMeWithFile, workspaceName);
                    } else {
                        component.Decorator3 = string.Format(FilesystemUILibraryResources.ComponentLockedByMeWithFiles, fileLockCount, workspaceName);
                    }
                } else {
                    var ownerName = componentDTO.TargetOutgoingLockedBy.Name != null
                        ? componentDTO.TargetOutgoingLockedBy.Name : componentDTO.TargetOutgoingLockedBy.ContributorItemId;
                    if (fileLockCount == 0) {
                        component.Decorator3 = string.Format(FilesystemUILibraryResources.ComponentLockedByOtherNoFiles, ownerName, workspaceName);
                    } else if (fileLockCount == 1) {
                        component.Decorator3 = string.Format(FilesystemUILibraryResources.ComponentLockedByOtherWithFile, ownerName, workspaceName);
                    } else {
                        component.Decorator3 = string.Format(FilesystemUILibraryResources.ComponentLockedByOtherWithFiles, ownerName, fileLockCount, workspaceName);
                    }
                }
            } else if (queryForLocks) {
                if (component.UserLocks.Count + component.TeamLocks.Count > 0) {
                    UpdateLockGlyphs(component);
                }
            }
            if (glyphFlags.TeamLock || glyphFlags.UserLock) {
                // A team lock takes precedence over a user lock for both colour and overlay.
                component.LockColor = glyphFlags.TeamLock ? "#FFCB6000" : "#FF0661F0";
                component.Overlay3 = glyphFlags.TeamLock ? @"images\lock_orange_ovr.gif" : @"images\lock_blue_ovr.gif";
                if (glyphFlags.SubcomponentsWithLocksCount > 0) {
                    // The subcomponent notice either becomes Decorator3 or is appended to the
                    // stream-lock text already there.
                    if (component.Decorator3 == null) {
                        component.Decorator3 = FilesystemUILibraryResources.SubcomponentsContainLocks;
                    } else {
                        component.Decorator3 = string.Format(FilesystemUILibraryResources.SubcomponentsContainLocksAsWell, component.Decorator3);
                    }
                }
            }
            // Set last, so a cycle overlay replaces any lock overlay in the same slot.
            if (glyphFlags.Cycle) {
                component.Overlay3 = @"images\cycle_ovr.gif";
            }
        }
        
        
        /// <summary>
        /// Writes a component's own flow-target labels and arrows for the requested directions and
        /// returns whether the target counts as offline. It starts at true. A non-empty target name
        /// makes it false. When a repository URL exists, the repository's login state decides it,
        /// replacing the name-based answer.
        /// </summary>
        private static bool SetComponentDecorator(PCTreeItem component, 
            WorkspaceSyncDTO workspaceDTO, ComponentSyncDTO componentDTO, 
            bool incoming, bool outgoing) {
            bool isOffline = true;
            if (incoming) {
                // The incoming target name goes in Decorator1; an empty name leaves the arrow
                // untouched and the result offline.
                component.Decorator1 = componentDTO.TargetIncomingWorkspaceName ?? "";
                if (!string.IsNullOrEmpty(component.Decorator1)) {
                    component.RightFlow = @"images\inchg_obj.gif";
                    if (!isIncoming(componentDTO)) {
                        component.RightFlow = @"images\inchgnone_obj.gif";
                    }
                    isOffline = false;
                }
            }
            if (outgoing) {
                var outgoingName = componentDTO.TargetOutgoingWorkspaceName ?? "";
                // With both flags set (shared target), the outgoing arrow is drawn even when the
                // outgoing name is empty.
                if ((incoming || !string.IsNullOrEmpty(outgoingName))) {
                    component.LeftFlow = @"images\outchg_obj.gif";
                    if (!isOutgoing(componentDTO)) {
                        component.LeftFlow = @"images\outchgnone_obj.gif";
                    }
                }
                // Decorator9 carries the outgoing name only for an outgoing-only call; a shared
                // target is already shown in Decorator1.
                if (!incoming) {
                    if (!string.IsNullOrEmpty(outgoingName)) {
                        component.Decorator9 = outgoingName;
                        isOffline = false;
                    }
                }
            }
            // The repository suffix comes from the incoming URL whenever incoming is requested,
            // otherwise from the outgoing URL.
            var repoUrl = incoming ? componentDTO.TargetIncomingRepositoryUrl : componentDTO.TargetOutgoingRepositoryUrl;
            var repoPostfix = String.Empty;
            if (!String.IsNullOrEmpty(repoUrl))
            {
                Uri repoUri = new Uri(repoUrl);
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUrl);
                string repositoryName = repository != null ? repository.ConnectionInfo.Name : repoUri.Host;
                repoPostfix = " [" + repositoryName + "]";
                // A known repository that is not logged in forces offline, switches the requested
                // arrows to disabled images and wraps the suffix in the offline format.
                if (repository != null && repository.State != TeamRepositoryState.LoggedIn) {
                    isOffline = true;
                    if (incoming) {
                        component.RightFlow = @"images\inchgdis_obj.gif";
                    }
                    if (outgoing) {
                        component.LeftFlow = @"images\outchgdis_obj.gif";
                    }
                    repoPostfix = string.Format(FilesystemUILibraryResources.OfflineDecorator, repoPostfix);
                } else {
                    isOffline = false;
                }
                // The suffix is appended only when the target URL differs from the workspace's, by
                // exact string comparison. Example: Decorator1 "Integ" becomes "Integ [R2]".
                if (repoUrl != workspaceDTO.RepositoryUrl) {
                    if (!string.IsNullOrEmpty(component.Decorator1)) {
                        component.Decorator1 = component.Decorator1 + repoPostfix;
                    }
                    if (!string.IsNullOrEmpty(component.Decorator9)) {
                        component.Decorator9 = component.Decorator9 + repoPostfix;
                    }
                }
            }
            return isOffline;
        }

        /// <summary>
        /// Counts DTOs the active filter hides. It returns 0 for a null array, and also when
        /// filtering is off, since every item then shows.
        /// </summary>
        private static int CountFilteredComponents(object[] dtos) {
            int componentsCount = 0;//Component count can be always different so can't make it as a class member
            if (dtos == null) {
                return componentsCount;
            }
            foreach (Object dto in dtos) {
                if (!showItemAfterFilter(dto)) {
                    ++componentsCount;
                }
            }
            return componentsCount;
        }

        /// <summary>
        /// Reuses the existing UNRESOLVED group from the snapshot or creates one. Its handle is the
        /// whole folder array, which the selection helpers later cast back to
        /// UnresolvedFolderSyncDTO[].
        /// </summary>
        static private PCTreeItem MakeUnresolvedNode(UnresolvedFolderSyncDTO[] unresolveds, PCTreeItem parent, PCTreeItem[] childItems,
        			bool queryForLocks, Boolean isOffline) {
            PCTreeItem unresolved = UpdateChildren(childItems, PCTreeItemType.UNRESOLVED);
            unresolved.Update(FilesystemUILibraryResources.Unresolved, PCTreeItemType.UNRESOLVED, parent, unresolveds, parent.CFA);

            PopulateUnresolvedFolders(unresolved, unresolveds, queryForLocks, isOffline);
            // Glyphs are set after the folders are populated, because lock counts come from the
            // files below.
            if (queryForLocks) {
                UpdateLockGlyphs(unresolved);
            }
            return unresolved;
        }

        /// <summary>
        /// Sorts folders by path in place, which also reorders the caller's DTO array. A null path
        /// on the left compares equal to anything.
        /// </summary>
        public static void PopulateUnresolvedFolders(PCTreeItem parent, UnresolvedFolderSyncDTO[] unresolvedFolderDTOs, bool queryForLocks, Boolean isOffline) {
            if (unresolvedFolderDTOs == null) {
                parent.Clear();
                return;
            }
            Array.Sort(unresolvedFolderDTOs, (dto1, dto2) => dto1.Path == null ? 0 : dto1.Path.CompareTo(dto2.Path));
            // pos walks the DTO array in step with the children UpdateChildren returns.
            PCTreeItem[] children = UpdateChildren(parent, unresolvedFolderDTOs, false);
            parent.Clear();
            int pos = 0;
            foreach (PCTreeItem child in children) {
                UnresolvedFolderSyncDTO unresolvedFolderDTO = unresolvedFolderDTOs[pos];
                // Folder labels go through LabelUtil.AddLRMinFilePath before display.
                child.Update(LabelUtil.AddLRMinFilePath(unresolvedFolderDTO.Path), PCTreeItemType.UNRESOLVED_FOLDER, parent, unresolvedFolderDTO, parent.CFA);
                UpdateLocalChangesAndConflicts(child, unresolvedFolderDTO, queryForLocks, isOffline); //Updates the adds/removes/renames
                parent.Add(child);
                if (queryForLocks) {
                    UpdateLockGlyphs(child);
                }
                pos++;
            }
        }
        
        /// <summary>
        /// Rebuilds a folder's local changes, conflicts and local conflicts in that order from one
        /// UpdateChildren call. Each loop advances pos only when the DTO is the very object held by
        /// children[pos]. A DTO the filter dropped has no child and is skipped. Example: local
        /// changes [a, b, c] with b hidden give children [A, C]; a matches pos 0, b does not match
        /// C, c matches pos 1.
        /// </summary>
        private static void UpdateLocalChangesAndConflicts(PCTreeItem unresolvedFolder,
        			UnresolvedFolderSyncDTO unresolvedFolderDTO, bool queryForLocks, Boolean isOffline) {
            if (unresolvedFolderDTO.LocalChanges != null) {
                // Local changes are sorted by name in place before matching. A null name on the
                // left compares equal.
                Array.Sort(unresolvedFolderDTO.LocalChanges, (dto1, dto2) => dto1.Name == null ? 0 : dto1.Name.CompareTo(dto2.Name));
            }
            // Refresh only the changed ones and reorder...
            PCTreeItem[] children = UpdateChildren(unresolvedFolder, new object[][] { 
                unresolvedFolderDTO.LocalChanges,
                unresolvedFolderDTO.Conflicts,
                unresolvedFolderDTO.LocalConflicts},
                false);
            // ...regenerate the sub-tree
            unresolvedFolder.Clear();

            int pos = 0;
            if (unresolvedFolderDTO.LocalChanges != null) {
                foreach (LocalChangeSyncDTO localChangeDTO in unresolvedFolderDTO.LocalChanges) {
                    // Stops once every returned child has been consumed, so trailing filtered DTOs
                    // do not index past the array.
                    if (pos >= children.Length) {
                        break;
                    }
                    PCTreeItem child = children[pos];
                    if (localChangeDTO == child.Handle as LocalChangeSyncDTO) {
                        UpdateLocalChange(children[pos], unresolvedFolder, localChangeDTO, queryForLocks, isOffline);
                        unresolvedFolder.Add(children[pos]);
                        pos++;
                    }
                }
                // The pending underlay is set whenever a local-change array exists, even an empty
                // one.
                unresolvedFolder.Underlay = @"images\pending_under.gif";
            }
            if (unresolvedFolderDTO.Conflicts != null) {
                foreach (var conflictDTO in unresolvedFolderDTO.Conflicts) {
                    if (pos >= children.Length) {
                        break;
                    }
                    PCTreeItem child = children[pos];
                    if (conflictDTO == child.Handle as ConflictSyncDTO) {
                        UpdateConflict(children[pos], unresolvedFolder, conflictDTO, queryForLocks);
                        unresolvedFolder.Add(children[pos]);
                        pos++;
                    }
                }
            }
            if (unresolvedFolderDTO.LocalConflicts != null && unresolvedFolderDTO.LocalConflicts.Length != 0) {
                foreach (var localConflictDTO in unresolvedFolderDTO.LocalConflicts) {
                    if (pos >= children.Length) {
                        break;
                    }
                    PCTreeItem child = children[pos];
                    if (localConflictDTO == child.Handle as LocalConflictSyncDTO) {
                        UpdateLocalConflict(children[pos], unresolvedFolder, localConflictDTO, queryForLocks); 
                        unresolvedFolder.Add(children[pos]);
                        pos++;
                    }
                }
                // For local conflicts the underlay requires a non-empty array. Ordinary conflicts
                // never set it.
                unresolvedFolder.Underlay = @"images\pending_under.gif";
            }
        }
        
        /// <summary>
        /// Labels one pending local change. Addition takes precedence over attribute, content or
        /// move, which take precedence over deletion. Each has a disabled variant when offline. A
        /// moved-from note appears only when the original path is a valid repository path.
        /// </summary>
        static private void UpdateLocalChange(PCTreeItem localChange, PCTreeItem parent, LocalChangeSyncDTO localChangeDTO, bool queryForLocks, Boolean isOffline) {
            localChange.Update(localChangeDTO.Name, PCTreeItemType.LOCALCHANGE, parent, localChangeDTO, parent.CFA);
            if (FilesystemClient.IsFolder(localChangeDTO)) {
                localChange.Icon = @"images\folder_obj.gif";
            } else if (FilesystemClient.IsSymLink(localChangeDTO)) {
                localChange.Icon = @"images\symbolic_link.gif";
            }
            localChange.Underlay = @"images\pending_under.gif";

            if (localChangeDTO.AdditionType) {
                localChange.Overlay1 = isOffline? @"images\outadddis_ovr.gif": @"images\outadd_ovr.gif";
            } else if (localChangeDTO.AttributesType || localChangeDTO.ContentType || localChangeDTO.MoveType) {
                localChange.Overlay1 = isOffline ? @"images\outchgdis_ovr.gif" : @"images\outchg_ovr.gif";
            } else if (localChangeDTO.DeletionType) {
                localChange.Overlay1 = isOffline ? @"images\outdeldis_ovr.gif" : @"images\outdel_ovr.gif";
            }
            if (localChangeDTO.MoveType && ResilientPath.ValidateRepositoryPath(localChangeDTO.OriginalPath)) {
                localChange.Decorator1 = string.Format(FilesystemUILibraryResources.MovedFrom_Resource, localChangeDTO.OriginalPath);
            }
            if (localChangeDTO.AttributesType) {
                localChange.Decorator4 = FilesystemUILibraryResources.PropertyModified;
            }
            if (queryForLocks) {
                // Lock lookups use the target versionable id of the local change.
                UpdateLockFiles(localChange, localChangeDTO.TargetVersionableItemId);
            }
        }
        
        /// <summary>
        /// Shows a conflict with its outgoing and proposed conflict types in Decorator1.
        /// </summary>
        static private void UpdateConflict(PCTreeItem conflict, PCTreeItem parent, ConflictSyncDTO conflictDTO, bool queryForLocks) {
            conflict.Update(conflictDTO.Name, PCTreeItemType.CONFLICT, parent, conflictDTO, parent.CFA);
            if (FilesystemClient.IsFolder(conflictDTO)) {
                conflict.Icon = @"images\folder_obj.gif";
            } else if (FilesystemClient.IsSymLink(conflictDTO)) {
                conflict.Icon = @"images\symbolic_link.gif";
            }
            // We are repurposing the Decorator1 to display the details information: after incoming and outgoing changes.
            conflict.Decorator1 = string.Format(FilesystemUILibraryResources.ConflictDecorator, conflictDTO.ConflictTypeOutgoing, conflictDTO.ConflictTypeProposed);
            // Marks the conflict and every item reached through Parent links with the conflict
            // overlay, so collapsed ancestors show it too.
            for (PCTreeItem item = conflict; item != null; item = item.Parent) {
                item.Overlay2 = @"images\merconflic_ovr.gif";
            }
            if (queryForLocks) {
                UpdateLockFiles(conflict, conflictDTO.VersionableItemId);
            }
        }
        
        /// <summary>
        /// Same as UpdateConflict for a local conflict, plus the pending underlay on the item.
        /// </summary>
        static private void UpdateLocalConflict(PCTreeItem conflict, PCTreeItem parent, LocalConflictSyncDTO conflictDTO, bool queryForLocks) {
            conflict.Update(conflictDTO.Name, PCTreeItemType.LOCAL_CONFLICT, parent, conflictDTO, parent.CFA);
            if (FilesystemClient.IsFolder(conflictDTO)) {
                conflict.Icon = @"images\folder_obj.gif";
            } else if (FilesystemClient.IsSymLink(conflictDTO)) {
                conflict.Icon = @"images\symbolic_link.gif";
            }
            conflict.Underlay = @"images\pending_under.gif";
            conflict.Decorator1 = string.Format(FilesystemUILibraryResources.ConflictDecorator, conflictDTO.ConflictTypeOutgoing, conflictDTO.ConflictTypeProposed);
            for (PCTreeItem item = conflict; item != null; item = item.Parent) {
                item.Overlay2 = @"images\merconflic_ovr.gif";
            }
            if (queryForLocks) {
                UpdateLockFiles(conflict, conflictDTO.VersionableItemId);
            }
        }

        /// <summary>
        /// Builds the outgoing group. Its type is OUTGOING_GROUP_DIS when offline, and the snapshot
        /// is searched for that exact type. A change in offline state therefore yields a fresh
        /// group item rather than the previous one.
        /// </summary>
        static private PCTreeItem MakeOutgoingNode(ComponentSyncDTO componentDTO, PCTreeItem parent, PCTreeItem[] childItems, 
            bool queryForLocks, bool isOffline) {
            PCTreeItem outgoing = UpdateChildren(childItems, isOffline ? PCTreeItemType.OUTGOING_GROUP_DIS : PCTreeItemType.OUTGOING);
            // Make sure all possible items are found in the same new order as the DTO (sorted order):
            PCTreeItem[] children = UpdateChildren(outgoing, componentDTO.OutgoingChangeSetsAfterBasis, componentDTO.OutgoingBaselines, false);
            outgoing.Update(FilesystemUILibraryResources.Outgoing, isOffline ? PCTreeItemType.OUTGOING_GROUP_DIS : PCTreeItemType.OUTGOING, parent, null, parent.CFA);
            // A local replace text takes precedence over the merged-change count.
            if (componentDTO.ReplacedLocal) {
                outgoing.Decorator2 = FilesystemUILibraryResources.ReplacedOutgoingDecorator;
            } else {
                outgoing.Decorator2 = GetMergedDecorator(componentDTO);
            }

            outgoing.Clear();
            
            int pos = 0;
            // Change sets are matched by reference to skip DTOs the filter removed; see
            // UpdateLocalChangesAndConflicts for a worked case.
            if (componentDTO.OutgoingChangeSetsAfterBasis != null) {
                foreach (var changeSetDTO in componentDTO.OutgoingChangeSetsAfterBasis) {
                    if (pos >= children.Length) {
                        break;
                    }
                    PCTreeItem child = children[pos];
                    if (changeSetDTO == child.Handle as ChangeSetSyncDTO) {
                        UpdateChangeSet(children[pos], outgoing, changeSetDTO, queryForLocks, isOffline);

                        outgoing.Add(children[pos]);
                        pos++;
                    }
                }
            }
            if (componentDTO.OutgoingBaselines != null) {
                foreach (var baselineDTO in componentDTO.OutgoingBaselines) {
                    if (pos >= children.Length) {
                        break;
                    }
                    PCTreeItem child = children[pos];
                    if (baselineDTO == child.Handle as BaselineSyncDTO) {
                        UpdateBaseline(children[pos], outgoing, baselineDTO, queryForLocks, isOffline);
                        outgoing.Add(children[pos]);
                        pos++;
                    }
                }
            }
            if (queryForLocks) {
                UpdateLockGlyphs(outgoing);
            }
            return outgoing;
        }
        
        /// <summary>
        /// Incoming counterpart of MakeOutgoingNode. It has a single group type, and false is
        /// passed for isOffline, so incoming rows never use disabled overlays.
        /// </summary>
        static private PCTreeItem MakeIncomingNode(ComponentSyncDTO componentDTO, PCTreeItem parent, PCTreeItem[] childItems, bool queryForLocks) {
            PCTreeItem incoming = UpdateChildren(childItems, PCTreeItemType.INCOMING);
            incoming.Update(FilesystemUILibraryResources.Incoming, PCTreeItemType.INCOMING, parent, null, parent.CFA);
            if (componentDTO.Replaced) {
                incoming.Decorator2 = FilesystemUILibraryResources.ReplacedIncomingDecorator;
            }

            //Make sure all possible items are found in the same new order as the DTO (sorted order):
            PCTreeItem[] children = UpdateChildren(incoming, componentDTO.IncomingChangeSetsAfterBasis, componentDTO.IncomingBaselines, false);
            incoming.Clear();


            int pos = 0;
            if (componentDTO.IncomingChangeSetsAfterBasis != null) {
                foreach (var changeSetDTO in componentDTO.IncomingChangeSetsAfterBasis) {
                    if (pos >= children.Length) {
                        break;
                    }
                    PCTreeItem child = children[pos];
                    if (changeSetDTO == child.Handle as ChangeSetSyncDTO) {
                        UpdateChangeSet(children[pos], incoming, changeSetDTO, queryForLocks, false);
                        
                        incoming.Add(children[pos]);
                        pos++;
                    }
                }
            }
            if (componentDTO.IncomingBaselines != null) {
                foreach (var baselineDTO in componentDTO.IncomingBaselines) {
                    if (pos >= children.Length) {
                        break;
                    }
                    PCTreeItem child = children[pos];
                    if (baselineDTO == child.Handle as BaselineSyncDTO) {
                        UpdateBaseline(children[pos], incoming, baselineDTO, queryForLocks, false);
                        incoming.Add(children[pos]);
                        pos++;
                    }
                }
            }
            if (queryForLocks) {
                UpdateLockGlyphs(incoming);
            }
            return incoming;
        }

        /// <summary>
        /// Builds the suspended group, whose handle is the suspended change-set array.
        /// children[pos] is read for every DTO, which expects one returned child per DTO.
        /// </summary>
        static private PCTreeItem MakeSuspendedNode(ChangeSetSyncDTO[] suspendeds, PCTreeItem parent, PCTreeItem[] childItems, bool queryForLocks) {
            PCTreeItem suspended = UpdateChildren(childItems, PCTreeItemType.SUSPENDED);
            suspended.Update(FilesystemUILibraryResources.Suspended, PCTreeItemType.SUSPENDED, parent, suspendeds, parent.CFA);

            if (suspendeds == null) {
                parent.Clear();
                return suspended;
            }
            PCTreeItem[] children = UpdateChildren(suspended, suspendeds, false);
            suspended.Clear();

            int pos = 0;
            foreach (var changeSetDTO in suspendeds) {
                PCTreeItem child = children[pos];
                UpdateChangeSet(child, suspended, changeSetDTO, queryForLocks, false);

                suspended.Add(child);
                pos++;
            }
            if (queryForLocks) {
                UpdateLockGlyphs(suspended);
            }
            return suspended;
        }

        /// <summary>
        /// PortsUtil creates or finds the ports folder among the snapshot. Its current children are
        /// cached by name so the current-port and pending-port subfolders can be reused after it is
        /// cleared. They are re-added in a fixed order: current, then pending.
        /// </summary>
        static private PCTreeItem MakePortsNode(PCTreeItem parent, PCTreeItem[] childItems, string repositoryUrl, 
                string workspaceId, string componentId) {
            PCTreeItem ports = PortsUtil.CreatePortFolder(parent, childItems, parent.CFA);
            Dictionary<string, PCTreeItem> cachedChildren = PortsUtil.CacheChildren(ports);
            PortsUtil.ClearChildren(ports);
            if (!parent.Contains(ports)) {
                parent.Add(ports);
            }

            if (PortsUtil.HasCurrentPort(repositoryUrl, workspaceId, componentId)) {
                PCTreeItem current;
                if (!cachedChildren.TryGetValue(FilesystemUILibraryResources.CurrentPortFolderName, out current)) {
                    current = PortsUtil.CreateCurrentPortFolder(ports, parent.CFA);
                }
                ports.Add(current);
                PortsUtil.CreateCurrentPortNode(current, repositoryUrl, workspaceId, componentId, true);
            }
            if (PortsUtil.HasPendingPorts(repositoryUrl, workspaceId, componentId)) {
                PCTreeItem pending;
                if (!cachedChildren.TryGetValue(FilesystemUILibraryResources.PendingPortFolderName, out pending)) {
                    pending = PortsUtil.CreatePendingPortFolder(ports, parent.CFA);
                }
                ports.Add(pending);
                PortsUtil.CreatePendingPortNode(pending, repositoryUrl, workspaceId, componentId);
            }

            return ports;
        }

        /// <summary>
        /// This function can be used to update a baseline item that is under an
        /// outgoing or incoming node.
        /// </summary>
        /// <param name="baseline"></param>
        /// <param name="parent"></param>
        /// <param name="baselineDTO"></param>
        internal static void UpdateBaseline(PCTreeItem baseline,
            PCTreeItem parent, BaselineSyncDTO baselineDTO, bool queryForLocks, Boolean isOffline) {
            // Holds the baseline item's monitor while rebuilding, serializing with other code that
            // locks the same item.
            lock (baseline) {
                // Display name formatted from the baseline id and name, for example id 12 "Sprint"
                // passed to BaselineDisplayName.
                string displayName = String.Format(FilesystemUILibraryResources.BaselineDisplayName, baselineDTO.BaselineId, baselineDTO.BaselineName);
                if (parent.Type == PCTreeItemType.OUTGOING_GROUP_DIS || parent.Type == PCTreeItemType.OUTGOING) {
                    baseline.Update(displayName, PCTreeItemType.OUTGOING_BASELINE, parent, baselineDTO, parent.CFA);
                } else if (parent.Type == PCTreeItemType.INCOMING) {
                    baseline.Update(displayName, PCTreeItemType.INCOMING_BASELINE, parent, baselineDTO, parent.CFA);
                }
                baseline.Decorator1 = baselineDTO.CreationDate;
                // Until its change sets are resolved, a baseline shows one UNKNOWN placeholder
                // child with the "fetching" text instead of real children.
                if (!baselineDTO.ChangeSetsResolved) {
                    baseline.Clear();
                    baseline.Add(new PCTreeItem(FilesystemUILibraryResources.FetchingChangeSets,
                        PCTreeItemType.UNKNOWN, baseline, null, parent.CFA));
                    return;
                }
                if (baselineDTO.ChangeSets == null) {
                    // even if all changesets were deleted, because it isn't hidden prefiltered it shouldn't be deleted from the tree
                    baseline.Clear();
                    return;
                }
                // Refresh only the changed ones and reorder...
                PCTreeItem[] children = UpdateChildren(baseline, baselineDTO.ChangeSets, false);

                // ...regenerate the sub-tree
                baseline.Clear();
                // Change sets are rebuilt in DTO order; children[pos] assumes one returned child
                // per DTO.
                int pos = 0;
                foreach (var changeSetDTO in baselineDTO.ChangeSets) {
                    PCTreeItem child = children[pos];
                    UpdateChangeSet(child, baseline, changeSetDTO, queryForLocks, isOffline);
                    baseline.Add(child);
                    pos++;
                }
            }
        }
        
        /// <summary>
        /// Useful for updating a change set item that is either ChangeSetArtifact or 
        /// Type.INCOMING_CHANGESET or SUSPENDED_CHANGESET
        /// </summary>
        /// <param name="changeset"></param>
        /// <param name="parent"></param>
        /// <param name="changesetDTO"></param>
        internal static void UpdateChangeSet(PCTreeItem changeset, PCTreeItem parent, ChangeSetSyncDTO changesetDTO, bool queryForLocks, Boolean isOffline) {
            // Change-set type follows the parent group: patches become PATCH, outgoing or
            // offline-outgoing or outgoing baseline becomes OUTGOING_CHANGESET, incoming or
            // incoming baseline becomes INCOMING_CHANGESET, suspended becomes SUSPENDED_CHANGESET.
            if (parent.Type == PCTreeItemType.PENDING_PATCHES) {
                changeset.Update(changesetDTO.ChangeSetComment, PCTreeItemType.PATCH, parent, changesetDTO, parent.CFA);
            } else if (parent.Type == PCTreeItemType.OUTGOING || parent.Type == PCTreeItemType.OUTGOING_GROUP_DIS || parent.Type == PCTreeItemType.OUTGOING_BASELINE) {
                changeset.Update(changesetDTO.ChangeSetComment, PCTreeItemType.OUTGOING_CHANGESET, parent, changesetDTO, parent.CFA);
            } else if (parent.Type == PCTreeItemType.INCOMING || parent.Type == PCTreeItemType.INCOMING_BASELINE) {
                changeset.Update(changesetDTO.ChangeSetComment, PCTreeItemType.INCOMING_CHANGESET, parent, changesetDTO, parent.CFA);
            } else if (parent.Type == PCTreeItemType.SUSPENDED) {
                changeset.Update(changesetDTO.ChangeSetComment, PCTreeItemType.SUSPENDED_CHANGESET, parent, changesetDTO, parent.CFA);
            }

            if (changeset.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                // The author is shown only when the current contributor can be determined and is
                // someone else.
                ITeamRepository teamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(changesetDTO.RepositoryUrl);
                if (teamRepo != null) {
                    Contributor contributor = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(teamRepo);
                    if (contributor != null && !string.Equals(contributor.ItemId, changesetDTO.AuthorContributorItemId)) {
                        changeset.Decorator1 = changesetDTO.AuthorContributorName; // user name gets displayed only when the author is not the current logged in contributor
                    }
                }
                changeset.Decorator2 = GetMergedDecorator(changesetDTO);
                ComponentSyncDTO componentSyncDTO = changeset.FindHandleOfType<ComponentSyncDTO>();
                // Marks the component's current outgoing change set. The component DTO is found by
                // FindHandleOfType from this item.
                if (componentSyncDTO != null && changesetDTO.ChangeSetItemId.Equals(componentSyncDTO.CurrentOutgoingChangeSetItemId)) {
                    changeset.Overlay2 = @"images\current_ovr.gif";
                }
                // A change set that is not active gets the completed-change-set icon.
                if (!changesetDTO.IsActive)
                {
                    changeset.Icon = @"images\compchange.gif";
                }
                if (changesetDTO.LinkedToChangeSetInOtherDirection) {
                    changeset.Decorator5 = FilesystemUILibraryResources.DecoratorText_LinkedToIncomingChangeSet;
                }
            } else if (changeset.Type == PCTreeItemType.INCOMING_CHANGESET) {
                changeset.Decorator1 = changesetDTO.AuthorContributorName;
                changeset.Decorator2 = changesetDTO.LastChangeFormattedDate;
                if (changesetDTO.LinkedToChangeSetInOtherDirection) {
                    changeset.Decorator5 = FilesystemUILibraryResources.DecoratorText_LinkedToOutgoingChangeSet;
                }
            }
            else if (changeset.Type == PCTreeItemType.SUSPENDED_CHANGESET)
            {
                changeset.Decorator1 = changesetDTO.AuthorContributorName;
                if (!changesetDTO.IsActive) {
                    changeset.Icon = @"images\compchange.gif";
                }
            } else if (parent.Type == PCTreeItemType.PENDING_PORT) {
                changeset.Decorator1 = changesetDTO.AuthorContributorName;
                changeset.Decorator2 = changesetDTO.LastChangeFormattedDate;
            }

            if (changeset.Type == PCTreeItemType.OUTGOING_CHANGESET || changeset.Type == PCTreeItemType.INCOMING_CHANGESET ||
                changeset.Type == PCTreeItemType.SUSPENDED_CHANGESET || changeset.Type == PCTreeItemType.PENDING_PORT) {
                // The label is prefixed with the first work item's label, or else with the
                // HTML-decoded description of the first OSLC link. A change set with none of these
                // and an empty comment shows the "enter comment" prompt.
                if (changesetDTO.WorkItems != null && changesetDTO.WorkItems.Length > 0) {
                    FillChangesetValue(changeset, changesetDTO.WorkItems[0].Label);
                }
                else if (changesetDTO.OslcLinks != null && changesetDTO.OslcLinks.Length > 0)
                {
                    string decoded = null;
                    if (!string.IsNullOrEmpty(changesetDTO.OslcLinks[0].LocalDescription))
                    {
                        // Link descriptions may carry HTML entities, for example "&amp;" becoming
                        // "&".
                        decoded = HttpUtility.HtmlDecode(changesetDTO.OslcLinks[0].LocalDescription);
                    }
                    FillChangesetValue(changeset, decoded ?? changesetDTO.OslcLinks[0].LocalDescription);
                }
                else if (changeset.Name.Equals(string.Empty)) {
                    changeset.Name = FilesystemUILibraryResources.EnterComment;
                }
            }

            // Appends counts. Example: 2 hidden changes give
            // ChangeSetDisplayNameWithHiddenChanges(name, 2). One inaccessible change uses the
            // singular format; more use the plural format with the count.
            if (changesetDTO.HiddenChanges > 0) {
                changeset.Name = string.Format(FilesystemUILibraryResources.ChangeSetDisplayNameWithHiddenChanges, changeset.Name, changesetDTO.HiddenChanges);
            }
            
            if (changesetDTO.InaccessibleChanges > 0) {
                changeset.Name = changesetDTO.InaccessibleChanges == 1 ? string.Format(FilesystemUILibraryResources.ChangeSetDisplayNameWithInAccesibleChange, changeset.Name)
                    : string.Format(FilesystemUILibraryResources.ChangeSetDisplayNameWithInAccesibleChanges, changeset.Name, changesetDTO.InaccessibleChanges);
            }
            // Port change sets keep only their label and decorators; no children or lock glyphs
            // are built.
            if (changeset.Type == PCTreeItemType.PENDING_PORT) {
                return;
            }
            UpdateChangesetWorkItemSubComponentsAndFolders(changeset, changesetDTO, queryForLocks, isOffline);

            if (queryForLocks) {
                UpdateLockGlyphs(changeset);
            }
        }

        /// <summary>
        /// Combines the link label and the comment into ChangeSetDisplayName. Each part is wrapped
        /// in U+200E left-to-right marks so right-to-left text in one part does not reorder the
        /// other. With an empty comment the label stands alone.
        /// </summary>
        private static void FillChangesetValue(PCTreeItem changeset, string valueLabel) {
            if (!changeset.Name.Equals(string.Empty)) {
                string wi = "\u200E" + valueLabel + "\u200E";
                string comment = "\u200E" + changeset.Name + "\u200E";
                changeset.Name = string.Format(
                        FilesystemUILibraryResources.ChangeSetDisplayName, wi, comment);
            } else
            {
                changeset.Name = valueLabel;
            }
        }

        /// <summary>
        /// Rebuilds a change set's children: subcomponents first, then change folders, work items
        /// and OSLC links. It also sets the link-count overlay, the current marker, related port
        /// change sets and the linked-direction overlay.
        /// </summary>
        private static void UpdateChangesetWorkItemSubComponentsAndFolders(PCTreeItem changeset, ChangeSetSyncDTO changesetDTO, bool queryForLocks, Boolean isOffline) {
            int workItemsCount = changesetDTO.WorkItems == null ? 0 : changesetDTO.WorkItems.Length;
            int oslcCount = changesetDTO.OslcLinks == null ? 0 : changesetDTO.OslcLinks.Length;
            int oslcWorkitemCount = workItemsCount + oslcCount;

            // Work items followed by OSLC links form one array, passed as the second group so
            // children come out as folders, work items, links. pos walks them in that order below.
            Object[] linkDtos = (Object[])Array.CreateInstance(typeof(Object), oslcWorkitemCount);
            //if the changeset has multiple work items or oslc links or both, then copy
            //them into workitems object.
            if (workItemsCount > 0)
            {
                Array.Copy(changesetDTO.WorkItems, linkDtos, workItemsCount);
            }
            if (oslcCount > 0)
            {
                Array.Copy(changesetDTO.OslcLinks, 0, linkDtos, workItemsCount, oslcCount);
            }

            // Refresh only the changed ones and reorder...
            if (changesetDTO.Changes != null) {
                // Folders are sorted by path in place; a null path on the left compares equal.
                Array.Sort(changesetDTO.Changes, (dto1, dto2) => dto1.Path == null ? 0 : dto1.Path.CompareTo(dto2.Path));
            }
            PCTreeItem[] children = UpdateChildren(changeset, changesetDTO.Changes, linkDtos, false); // don't expand by default
            
            // ...regenerate the sub-tree
            changeset.Clear();
            int pos = 0;
            // Link-count overlay: none for 0, single for 1, "many" for 2 or more. Example: one
            // work item plus one link gives the "many" overlay.
            if (oslcWorkitemCount == 0) {
                changeset.Overlay1 = null;
            } else if (oslcWorkitemCount == 1) {
                changeset.Overlay1 = @"images\chng-plus_ovr.gif";
            } else {
                changeset.Overlay1 = @"images\chng-plus-many_ovr.gif";
            }

            // Subcomponent rows are added ahead of folders, work items and links.
            if (changesetDTO.SubComponentInfo != null) {
                UpdateChangeSubComponent(changeset, changesetDTO);
            }

            if (changesetDTO.Changes != null) {
                foreach (ChangeFolderSyncDTO changeFolderDTO in changesetDTO.Changes) {
                    UpdateChangeFolder(children[pos], changeset, changeFolderDTO, queryForLocks, isOffline);
                    changeset.Add(children[pos]);
                    pos++;
                }
            }
            if (changesetDTO.WorkItems != null) {
                foreach (WorkItemSyncDTO workItemDTO in changesetDTO.WorkItems) {
                    UpdateChangeValue(children[pos], changeset, workItemDTO.Label, PCTreeItemType.WORKITEM, workItemDTO);
                    changeset.Add(children[pos]);
                    pos++;
                }
            }
            
            if (changesetDTO.OslcLinks != null)
            {
                foreach (OslcLinkDTO oslc in changesetDTO.OslcLinks)
                {
                    string desc = string.Empty;
                    if (!string.IsNullOrEmpty(oslc.LocalDescription))
                    {
                        desc = HttpUtility.HtmlDecode(oslc.LocalDescription);
                    }
                    // OSLC rows show the decoded description followed by the target host, for
                    // example "Defect 7 [host]". TargetUri must parse as a Uri.
                    string displayValue = desc + " [" + new Uri(oslc.TargetUri).Host + "]";
                    UpdateChangeValue(children[pos], changeset, displayValue, PCTreeItemType.CHANGE_REQUEST, oslc);
                    changeset.Add(children[pos]);
                    pos++;
                }
            }
            if (changeset.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                ComponentSyncDTO componentSyncDTO = changeset.FindHandleOfType<ComponentSyncDTO>();
                if (componentSyncDTO != null && changesetDTO.ChangeSetItemId.Equals(componentSyncDTO.CurrentOutgoingChangeSetItemId))
                {
                    changeset.Overlay2 = @"images\current_ovr.gif";
                }
                else
                {
                    // Cleared here because UpdateChangeSet sets this overlay only in the positive
                    // case.
                    changeset.Overlay2 = null;
                }
            }
            if (changeset.Type == PCTreeItemType.OUTGOING_CHANGESET && PortsUtil.HasRelatedChangeInfo(changesetDTO)) {
                PortsUtil.AddRelatedChangeSetsInBackground(changeset, changesetDTO);
            }
            // The linked-in-other-direction overlay replaces the link-count overlay set above.
            if (changeset.Type == PCTreeItemType.OUTGOING_CHANGESET || changeset.Type == PCTreeItemType.INCOMING_CHANGESET) {
                if (changesetDTO.LinkedToChangeSetInOtherDirection) {
                    changeset.Overlay1 = @"images\inout_ovr.gif";
                }
            }
        }

        static private void UpdateChangeValue(PCTreeItem changeValue, PCTreeItem parent, String label, PCTreeItemType itemType, object handle) {
            changeValue.Update(label, itemType, parent, handle, parent.CFA);
        }

        /// <summary>
        /// Folder type follows the parent change set's type, and only outgoing folders get the
        /// merged count. The parent's type is passed to PopulateChanges so leaf rows take the
        /// matching change type.
        /// </summary>
        static private void UpdateChangeFolder(PCTreeItem changeFolder, PCTreeItem parent, ChangeFolderSyncDTO changeFolderDTO, bool queryForLocks, Boolean isOffline) {
		
            if (parent.Type == PCTreeItemType.PATCH) {
                changeFolder.Update(LabelUtil.AddLRMinFilePath(changeFolderDTO.Path), PCTreeItemType.PATCH_FOLDER, parent, changeFolderDTO, parent.CFA);
            } else if (parent.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                changeFolder.Update(LabelUtil.AddLRMinFilePath(changeFolderDTO.Path), PCTreeItemType.OUTGOING_FOLDER, parent, changeFolderDTO, parent.CFA);
                changeFolder.Decorator2 = GetMergedDecorator(changeFolderDTO);
            } else if (parent.Type == PCTreeItemType.INCOMING_CHANGESET) {
                changeFolder.Update(LabelUtil.AddLRMinFilePath(changeFolderDTO.Path), PCTreeItemType.INCOMING_FOLDER, parent, changeFolderDTO, parent.CFA);
            } else if (parent.Type == PCTreeItemType.SUSPENDED_CHANGESET) {
                changeFolder.Update(LabelUtil.AddLRMinFilePath(changeFolderDTO.Path), PCTreeItemType.SUSPENDED_FOLDER, parent, changeFolderDTO, parent.CFA);
            }
            if (changeFolderDTO.Changes != null) {
                // Changes are sorted by versionable name with a case-sensitive culture compare.
                Array.Sort(changeFolderDTO.Changes, (dto1, dto2) => String.Compare(dto1.VersionableName, dto2.VersionableName, false));
            }
            PopulateChanges(changeFolderDTO.Changes, changeFolder, parent.Type, queryForLocks, isOffline);
            // Patch folders skip lock glyphs, matching PopulateChanges, which skips lock lookups
            // for patches.
            if (parent.Type != PCTreeItemType.PATCH && queryForLocks) {
                UpdateLockGlyphs(changeFolder);
            }
        }

        /// <summary>
        /// Builds subcomponent rows in comparer order. The label starts from the name, or an
        /// inaccessible marker with the item id. It then gets a "missing in stream" or "missing in
        /// workspace" suffix, chosen from the change set's workspace artifact, and an added or
        /// removed suffix. Example: "Lib", missing in a stream, addition gives "Lib" +
        /// ComponentMissingInStream + DecoratorText_SubcomponentAdded.
        /// </summary>
        static private void UpdateChangeSubComponent(PCTreeItem changeset, ChangeSetSyncDTO changesetDTO) {
            if (changesetDTO.SubComponentInfo != null) {
                var isStream = ((changeset.ToArtifact() as ChangeSetArtifact)).componentArtifact.workspaceArtifact.contextWorkspace.IsStream;
                Array.Sort(changesetDTO.SubComponentInfo, new SubComponentComparer());
                int i = 0;
                PCTreeItem[] children = UpdateChildren(changeset, changesetDTO.SubComponentInfo, false);
                foreach (SubComponentSyncDTO subComp in changesetDTO.SubComponentInfo)
                {
                    var isInaccessible = subComp.IsInaccessible;
                    var isNotInWorkspaceOrStream = subComp.IsNotInWorkspaceOrStream;
                    string displayString;
                    if (isInaccessible) {
                        displayString = string.Format(FilesystemUILibraryResources.InaccessibleSubcomponentLabel, subComp.ItemId);
                    } else {
                        displayString = subComp.Name;
                    }
                    if (isNotInWorkspaceOrStream) {
                        if (isStream) {
                            displayString += FilesystemUILibraryResources.ComponentMissingInStream;
                        } else {
                            displayString += FilesystemUILibraryResources.ComponentMissingInWorkspace;
                        }
                    }

                    displayString += subComp.ChangeType.Equals(SUBCOMPONENT_ADDITION) ? FilesystemUILibraryResources.DecoratorText_SubcomponentAdded : FilesystemUILibraryResources.DecoratorText_SubcomponentRemoved;

                    if (changeset.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                        UpdateChangeValue(children[i], changeset, displayString, PCTreeItemType.OUTGOING_SUB_COMPONENT, subComp);
                        if (subComp.ChangeType.Equals(SUBCOMPONENT_ADDITION)) {
                            children[i].Overlay1 = @"images\outadd_ovr.gif";
                        } else {
                            children[i].Overlay1 = @"images\outdel_ovr.gif";
                        }
                    } else if (changeset.Type == PCTreeItemType.INCOMING_CHANGESET || changeset.Type == PCTreeItemType.SUSPENDED_CHANGESET) {
                        UpdateChangeValue(children[i], changeset, displayString, PCTreeItemType.INCOMING_SUB_COMPONENT, subComp);
                        if (subComp.ChangeType.Equals(SUBCOMPONENT_ADDITION)) {
                            children[i].Overlay1 = @"images\inadd_ovr.gif";
                        } else {
                            children[i].Overlay1 = @"images\indel_ovr.gif";
                        }
                    }
                    bool isSubComponentLoaded = false;
                    // Missing or inaccessible entries are greyed. The loaded icon appears only for
                    // loaded entries under an incoming or outgoing change set.
                    if (isNotInWorkspaceOrStream || isInaccessible) {
                        children[i].DisplayNameColor = PCTreeItem.GrayOutColor;
                    } else {
                        if (subComp.IsLoaded) {
                            if (changeset.Type == PCTreeItemType.INCOMING_CHANGESET || changeset.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                                isSubComponentLoaded = true;
                            }
                        }
                    }
                    if (isSubComponentLoaded) {
                        children[i].Icon = @"images\compont_obj.gif";
                    } else {
                        children[i].Icon = @"images\compont_unld_obj.gif";
                    }

                    changeset.Add(children[i]);

                    i++;
                }
            }
        }

        /// <summary>
        /// Rebuilds the change rows of one folder. Labels, icons and overlays depend on the
        /// change-set type, and a row whose handle is not a ChangeSyncDTO is not re-added.
        /// </summary>
        static private void  PopulateChanges(ChangeSyncDTO[] changes, PCTreeItem parent, PCTreeItemType changesetType, bool queryForLocks, Boolean isOffline) {
            PCTreeItem[] children = UpdateChildren(parent, changes, false);
            parent.Clear();
            if (children == null || children.Length == 0) {
                return;
            }

            for (int i = 0; i < children.Length; i++) {
                ChangeSyncDTO changeDTO = null;
                PCTreeItem change = children[i];
                if (change!=null && change.Handle is ChangeSyncDTO) {
                    changeDTO = change.Handle as ChangeSyncDTO;
                    if (changesetType == PCTreeItemType.PATCH) {
                        string name;
                        // Patch rows use the file name from PathHint when it is a valid file path,
                        // otherwise the versionable name.
                        if (ResilientPath.ValidateFilePath(changeDTO.PathHint)) {
                            name = Path.GetFileName(changeDTO.PathHint);
                        } else {
                            name = changeDTO.VersionableName;
                        }
                        change.Update(name, PCTreeItemType.CHANGE_PATCH, parent, changeDTO, parent.CFA);
                        change.Decorator2 = GetPatchDecorator(changeDTO);
                    } else if (changesetType == PCTreeItemType.OUTGOING_CHANGESET) {
                        change.Update(changeDTO.VersionableName, PCTreeItemType.CHANGE_OUTGOING, parent, changeDTO, parent.CFA);
                        if (changeDTO.MoveType && ResilientPath.ValidateRepositoryPath(changeDTO.PathHint)) 
                        {
                            change.Decorator1 = string.Format(FilesystemUILibraryResources.MovedFrom_Resource, changeDTO.PathHint);
                        }
                        change.Decorator2 = GetMergedDecorator(changeDTO);
                    } else if (changesetType == PCTreeItemType.INCOMING_CHANGESET) {
                        change.Update(changeDTO.VersionableName, PCTreeItemType.CHANGE_INCOMING, parent, changeDTO, parent.CFA);
                    } else if (changesetType == PCTreeItemType.SUSPENDED_CHANGESET) {
                        change.Update(changeDTO.VersionableName, PCTreeItemType.CHANGE_SUSPENDED, parent, changeDTO, parent.CFA);
                    }
                    if (changesetType == PCTreeItemType.INCOMING_CHANGESET || changesetType == PCTreeItemType.OUTGOING_CHANGESET || changesetType == PCTreeItemType.SUSPENDED_CHANGESET) {
                        // Changes missing their details get an inaccessible marker through the
                        // snapshot-list display format.
                        if (changeDTO.MissingDetails) {
                            change.Name = string.Format(FilesystemUILibraryResources.SnapshotListDialogDisplayName, change.Name, FilesystemUILibraryResources.InaccessibleChange);
                        }
                    }
                    if (FilesystemClient.IsFolder(changeDTO)) {
                        change.Icon = @"images\folder_obj.gif";
                    } else if (FilesystemClient.IsSymLink(changeDTO)) {
                        change.Icon = @"images\symbolic_link.gif";
                    }

                    // A potential conflict takes precedence over the normal add, delete or change
                    // overlays.
                    if (changeDTO.PotentialConflict) {
                        if (changeDTO.AddType) {
                            change.Overlay1 = @"images\conadd_ovr.gif";
                        } else if (changeDTO.DeleteType) {
                            change.Overlay1 = @"images\condel_ovr.gif";
                        } else if (changeDTO.ModifyType || changeDTO.MoveType || changeDTO.NoopType) {
                            change.Overlay1 = @"images\conchg_ovr.gif";
                        }
                        if (changesetType != PCTreeItemType.PATCH) {
                            // This block is to indicate that there is conflict in a child at some level subsumed under the given node
                            for (PCTreeItem parentItem = change.Parent; parentItem != null; parentItem = parentItem.Parent) {
                                parentItem.Overlay1 = @"images\conf_ovr.gif";
                            }
                        }
                    } else if (changesetType == PCTreeItemType.OUTGOING_CHANGESET) {
                        // Outgoing rows use disabled overlays when the flow target is offline.
                        if (changeDTO.AddType) {
                            change.Overlay1 = isOffline?@"images\outadddis_ovr.gif":@"images\outadd_ovr.gif";
                        } else if (changeDTO.DeleteType) {
                            change.Overlay1 = isOffline?@"images\outdeldis_ovr.gif":@"images\outdel_ovr.gif";
                        } else if (changeDTO.ModifyType || changeDTO.MoveType || changeDTO.NoopType) {
                            change.Overlay1 = isOffline?@"images\outchgdis_ovr.gif":@"images\outchg_ovr.gif";
                        }
                    } else if (changesetType == PCTreeItemType.INCOMING_CHANGESET || changesetType == PCTreeItemType.SUSPENDED_CHANGESET) {
                        if (changeDTO.AddType) {
                            change.Overlay1 = @"images\inadd_ovr.gif";
                        } else if (changeDTO.DeleteType) {
                            change.Overlay1 = @"images\indel_ovr.gif";
                        } else if (changeDTO.ModifyType || changeDTO.MoveType || changeDTO.NoopType) {
                            change.Overlay1 = @"images\inchg_ovr.gif";
                        }
                    }
                    parent.Add(change);
                    // Lock lookups run after the row is attached, so UpdateLockFiles can reach the
                    // component through its ancestors.
                    if (changesetType != PCTreeItemType.PATCH && queryForLocks) {
                        UpdateLockFiles(change, changeDTO.VersionableItemId);
                    }
                }
            }
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Asks one workspace per repository URL (the first listed) for pending patches and
        /// concatenates the results. Example: three workspaces in two repositories make two REST
        /// calls. A null array returns null; otherwise the result is never null, though its Patches
        /// may be empty.
        /// </summary>
        public static PendingPatchesDTO GetPendingPatches(string cfa, WorkspaceSyncDTO[] workspaceDTOs, IProgressMonitor monitor) {
            RTCTrace.Msg(TraceLevel.Info, "Executing TreeItemsUtil.GetPendingPatches()...");
            if (workspaceDTOs == null) {
                return null;
            }
            // Query one workspace per repository
            var pendingWorkspaces = new Dictionary<string, string>();
            foreach (var wDto in workspaceDTOs) {
                if (!pendingWorkspaces.ContainsKey(wDto.RepositoryUrl)) {
                    pendingWorkspaces.Add(wDto.RepositoryUrl, wDto.WorkspaceItemId);
                }
            }
            var changeSets = new List<ChangeSetSyncDTO>();
            foreach (KeyValuePair<string, string> pendingWorkspace in pendingWorkspaces) {
                ParmsPendingPatches parms = new ParmsPendingPatches();
                parms.repositoryUrl = pendingWorkspace.Key;
                parms.settings = new ParmsResolveChangeSet();
                parms.settings.context = new ParmsContext();
                parms.settings.context.repositoryUrl = pendingWorkspace.Key;
                parms.settings.context.itemId = pendingWorkspace.Value;
                parms.settings.context.type = "workspace";
                parms.settings.includeChanges = true;
                parms.settings.includeFoldersInChangeLists = true;
                PendingPatchesDTO pendingPatchesDTO = FilesystemClient.DefaultInstance.GetPendingPatches(cfa, parms, monitor);
                if (pendingPatchesDTO != null && pendingPatchesDTO.Patches != null) {
                    changeSets.AddRange(pendingPatchesDTO.Patches);
                }
            }
            return new PendingPatchesDTO {
                Patches = changeSets.ToArray()
            };
        }
        
        /// <summary>
        /// Sets a component's underlay and overlays from its aggregated flags and DTO. A locally
        /// offline repository replaces Overlay1 with the offline presence image and skips the add
        /// and remove overlays. An incoming add or remove goes into Overlay2 when the opposite
        /// local state also holds, so both show. Example: removed locally and added in the target
        /// gives Overlay1 outdel and Overlay2 inadd.
        /// </summary>
        private static void UpdateComponentGlyphs(ComponentSyncDTO componentDTO, PCTreeItem component,
                                                  bool isLocalOffline, bool isOutgoingOffline, ComponentGlyphFlags glyphFlags) {
            component.Underlay = glyphFlags.Unresolved ? @"images\pending_under.gif" : null;
            component.Overlay2 = glyphFlags.Conflicts ? @"images\merconflic_ovr.gif" : null;
            if (glyphFlags.Incoming && glyphFlags.Outgoing) {
                component.Overlay1 = @"images\inout_ovr.gif";
            } else if (glyphFlags.Outgoing) {
                component.Overlay1 = isOutgoingOffline ? @"images\outdis_ovr.gif" : @"images\out_ovr.gif";
            } else if (glyphFlags.Incoming) {
                component.Overlay1 = @"images\in_ovr.gif";
            } else {
                component.Overlay1 = null;
            }

            if (isLocalOffline) {
                component.Overlay1 = @"images\presence_offline_ovr.gif";
                return;
            }

            if (componentDTO.LocalAddedType) {
                component.Overlay1 = isOutgoingOffline?@"images\outadddis_ovr.gif":@"images\outadd_ovr.gif";
            } else if (componentDTO.LocalRemovedType) {
                component.Overlay1 = isOutgoingOffline?@"images\outdeldis_ovr.gif":@"images\outdel_ovr.gif";
            }
            if (componentDTO.TargetAddedType) {
                if (componentDTO.LocalRemovedType) {
                    component.Overlay2 = @"images\inadd_ovr.gif";
                } else {
                    component.Overlay1 = @"images\inadd_ovr.gif";
                }
            } else if (componentDTO.TargetRemovedType) {
                if (componentDTO.LocalAddedType) {
                    component.Overlay2 = @"images\indel_ovr.gif";
                } else {
                    component.Overlay1 = @"images\indel_ovr.gif";
                }
            }
        }

        /// <summary>
        /// Resets the workspace's overlays, shows a stream-lock overlay and colour, then merges
        /// every component's glyph flags through ApplyChildFlags to choose the underlay, conflict
        /// overlay and direction overlay.
        /// </summary>
        private static void UpdateWorkspaceGlyphs(WorkspaceSyncDTO workspaceDTO, PCTreeItem workspace, bool isIncomingOffline, bool isOutgoingOffline) {
            ComponentGlyphFlags glyphsFlags = new ComponentGlyphFlags();
            workspace.Underlay = null;
            workspace.Overlay1 = null;
            workspace.Overlay2 = null;
            workspace.Overlay3 = null;
            // The default lock colour is the one paired with the blue user-lock overlay, and a
            // lock held by someone else switches to the orange one.
            workspace.LockColor = "#FF0661F0";
            if (workspaceDTO.TargetOutgoingWorkspaceLockedBy != null) {
                workspace.Overlay3 = workspaceDTO.TargetOutgoingWorkspaceLockedBy.CurrentUser ? @"images\lock_blue_ovr.gif" : @"images\lock_orange_ovr.gif";
                workspace.LockColor = workspaceDTO.TargetOutgoingWorkspaceLockedBy.CurrentUser ? "#FF0661F0" : "#FFCB6000";
            }
            if (workspaceDTO.Components != null && workspaceDTO.Components.Length != 0) {
                foreach (var componentDTO in workspaceDTO.Components) {
                    ComponentGlyphFlags componentGlyphFlags = new ComponentGlyphFlags(componentDTO);
                    glyphsFlags.ApplyChildFlags(componentGlyphFlags);
                }
            }

            if (glyphsFlags.Unresolved) {
                workspace.Underlay = @"images\pending_under.gif";
            }

            if (glyphsFlags.Conflicts) {
                workspace.Overlay2 = @"images\merconflic_ovr.gif";
            }

            if (glyphsFlags.Incoming && glyphsFlags.Outgoing) {
                workspace.Overlay1 = @"images\inout_ovr.gif";
            } else if(glyphsFlags.Outgoing) {
                workspace.Overlay1 = isOutgoingOffline ? @"images\outdis_ovr.gif" : @"images\out_ovr.gif";
            } else if (glyphsFlags.Incoming) {
                workspace.Overlay1 = @"images\in_ovr.gif";
            }
        }

        /// <summary>
        /// Decorates a file item with its lock state and records the lock on every
        /// ancestor up to (but not including) the workspace item.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="fileId"></param>
        private static void UpdateLockFiles(PCTreeItem file, String fileId) {
            // Only items under a component can carry locks, since the lookup needs its component
            // id and outgoing target workspace id.
            ComponentSyncDTO componentDTO = file.FindHandleOfType<ComponentSyncDTO>();
            if (componentDTO == null) {
                return;
            }
            LockedResourcesCache.LockedResourcesInfo resourceLockOwner = LockedResourcesCache.Instance.GetLockInfo(fileId, componentDTO.ComponentItemId, componentDTO.TargetOutgoingWorkspaceItemId);
            if (resourceLockOwner != null) {
                file.Overlay3 = resourceLockOwner.IsUserLock ? @"images\lock_blue_ovr.gif" : @"images\lock_orange_ovr.gif";
                file.LockColor = resourceLockOwner.IsUserLock ? "#FF0661F0" : "#FFCB6000";
                file.Decorator3 = LockedResourcesCache.Instance.GetLockDecoration(resourceLockOwner);
                // No need to keep going up, workspace is the root for any lock related queries
                for (PCTreeItem ancestor = file; ancestor != null && ancestor.Type != PCTreeItemType.WORKSPACE; ancestor = ancestor.Parent) {
                    if (resourceLockOwner.IsUserLock) {
                        ancestor.UserLocks.Add(resourceLockOwner.FileId);
                    } else {
                        ancestor.TeamLocks.Add(resourceLockOwner.FileId);
                    }
                }
            }
        }

        /// <summary>
        /// Sums user and team locks recorded on an item. Team locks take precedence for overlay and
        /// colour. Example: 1 user and 2 team locks give the orange overlay and
        /// LockedCountsDecorator(3); a single lock uses the singular format.
        /// </summary>
        private static void UpdateLockGlyphs(PCTreeItem treeitem) {
            int count = treeitem.UserLocks.Count + treeitem.TeamLocks.Count;
            if (count > 0) {
                treeitem.Overlay3 = treeitem.TeamLocks.Count > 0 ? @"images\lock_orange_ovr.gif" : @"images\lock_blue_ovr.gif";
                treeitem.LockColor = treeitem.TeamLocks.Count > 0 ? "#FFCB6000" : "#FF0661F0";
                if (count == 1) {
                    treeitem.Decorator3 = string.Format(FilesystemUILibraryResources.LockedCountDecorator, count);
                } else {
                    treeitem.Decorator3 = string.Format(FilesystemUILibraryResources.LockedCountsDecorator, count);
                }
            }
        }

        #region Utility functions for querying visual tree
        /// <summary>
        /// Walk down the visual tree and find the first descendant of a given type
        /// 
        /// ref: http://www.codeproject.com/KB/graphics/wpftreeview3.aspx
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static T FindVisualChildOfType<T>(DependencyObject parent)
            where T : DependencyObject {
            // Depth-first, pre-order search. It returns the first match without looking inside it,
            // and default(T), which is null for these reference types, when nothing matches.
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child != null && child is T) {
                    return (T)child;
                } else {
                    T childOfChild = FindVisualChildOfType<T>(child);
                    if (childOfChild != null) {
                        return childOfChild;
                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// Search for the visual children of a given object recursively and add 
        /// to the supplied list of same type
        /// </summary>
        public static void FindVisualChildrenOfType<T>(DependencyObject parent, List<T> children)
            where T : DependencyObject {
            // Collects matches but does not descend into a matching child, so matches nested
            // inside another match are left out.
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child != null && child is T) {
                    children.Add((T)child);
                } else {
                    FindVisualChildrenOfType<T>(child, children);
                }
            }
        }

        /// <summary>
        /// Searches and returns all visual descendants of the given parent control that match 
        /// the type specified.
        /// </summary>
        public static List<T> FindVisualChildrenOfType<T>(DependencyObject parent)
            where T : DependencyObject {
            // Unlike the list-filling overload, this one also descends into matching children, so
            // nested matches are included. Example: a match inside another match yields both.
            List<T> listItems = new List<T>();

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T) {
                    listItems.Add((T)child);
                }

                listItems.AddRange(FindVisualChildrenOfType<T>(child));
            }
            return listItems;
        }
        #endregion

        #region Utility functions
        /// <summary>
        /// Returns true if tree item selected are under one workspace.
        /// False otherwise.
        /// </summary>
        public static bool AreUnderOneWorkspace(List<PCTreeItem> treeitems) {
            // The list must be non-empty, since the first element supplies the reference workspace
            // id. Any item without a workspace handle makes the answer false.
            WorkspaceSyncDTO wsDTO = treeitems[0].FindHandleOfType<WorkspaceSyncDTO>();
            if (wsDTO == null) {
                return false;
            }
            string tempId = wsDTO.WorkspaceItemId;
            foreach (PCTreeItem item in treeitems) {
                wsDTO = item.FindHandleOfType<WorkspaceSyncDTO>();
                if (wsDTO == null) {
                    return false;
                }
                if (!wsDTO.WorkspaceItemId.Equals(tempId)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true if tree items selected are under one component
        /// false otherwise.
        /// </summary>
        /// <param name="treeitems"></param>
        /// <returns></returns>
        public static bool AreUnderOneComponent(List<PCTreeItem> treeitems) {
            // Same pattern keyed on ComponentItemId; the list must be non-empty.
            ComponentSyncDTO compDTO = treeitems[0].FindHandleOfType<ComponentSyncDTO>();
            if (compDTO == null) {
                return false;
            }
            string tempId = compDTO.ComponentItemId;
            foreach (PCTreeItem item in treeitems) {
                compDTO = item.FindHandleOfType<ComponentSyncDTO>();
                if (compDTO == null) {
                    return false;
                }
                if (!compDTO.ComponentItemId.Equals(tempId)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Check if 'current' user has permissions to deliver to Output flow Target in this list.
        /// </summary>
        public static bool IsOutgoingFlowTargetSet(List<PCTreeItem> treeitems) {
            // Every item must pass; an empty list returns true.
            foreach (PCTreeItem item in treeitems) {
                if (!IsOutgoingFlowTargetSet(item)) {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Check if 'current' user has permissions to deliver to Output flow Target.
        /// </summary>
        public static bool IsOutgoingFlowTargetSet(PCTreeItem treeitem) {
            // Work-item rows pass outright. A workspace row needs an outgoing target other than
            // itself. Other rows need their component's outgoing target to be set and to differ
            // from the workspace id.
            if (treeitem.Type == PCTreeItemType.WORKITEM || treeitem.Type == PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET) {
                // Workitem and 'No-Related Workitem' do not have a flow target
                return true;
            }
            // Flow target can be obtained from either Component or Workspace
            WorkspaceSyncDTO wsDTO = treeitem.FindHandleOfType<WorkspaceSyncDTO>();
            if (wsDTO == null) {
                return false;
            }

            if (treeitem.Type == PCTreeItemType.WORKSPACE) {
                if (wsDTO.TargetOutgoingWorkspaceItemId == null || wsDTO.TargetOutgoingWorkspaceItemId.Equals(wsDTO.WorkspaceItemId)) {
                    return false;
                }
            } else {
                ComponentSyncDTO compDTO = treeitem.FindHandleOfType<ComponentSyncDTO>();
                if (compDTO == null || compDTO.TargetOutgoingWorkspaceItemId == null) {
                    return false;
                }
                if (compDTO.TargetOutgoingWorkspaceItemId.Equals(wsDTO.WorkspaceItemId)) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Looks up the component in the hierarchy recorded under the workspace's own id.
        /// </summary>
        public static bool HasOutgoingHierarchy(WorkspaceSyncDTO ws, ComponentSyncDTO comp) {
            return HasHierarchy(ws, ws.WorkspaceItemId, comp.ComponentItemId);
        }
        
        public static bool HasIncomingHierarchy(WorkspaceSyncDTO ws, ComponentSyncDTO comp) {
            // The component's incoming target falls back to the workspace's. No target, or a
            // target equal to the workspace, returns false.
            string targetIncomingWorkspaceItemId = comp.TargetIncomingWorkspaceItemId ?? ws.TargetIncomingWorkspaceItemId;
            
            if (targetIncomingWorkspaceItemId == null || targetIncomingWorkspaceItemId == ws.WorkspaceItemId) {
                return false;
            }

            return HasHierarchy(ws, targetIncomingWorkspaceItemId, comp.ComponentItemId);
        }
        
        /// <summary>
        /// Breadth-first search through the hierarchy entries whose WorkspaceItemId equals wsId.
        /// The answer comes from the first node found for compId: true when it has subcomponents,
        /// false when it has none. The visited set is shared across roots, so a root already
        /// reached under another root is skipped.
        /// </summary>
        private static bool HasHierarchy(WorkspaceSyncDTO ws, string wsId, string compId) {
            ISet<string> visited = new HashSet<string>();
            
            // there may be multiple flow target hierarchies per workspace
            if (ws.FlowTargetHierarchies != null) {
                foreach (ComponentHierarchyDTO dto in ws.FlowTargetHierarchies) {
                    if (dto.WorkspaceItemId!=wsId) {
                        continue;
                    }
                    if (visited.Contains(dto.ComponentItemId)) {
                        continue;
                    }
                    Queue<ComponentHierarchyDTO> queue = new Queue<ComponentHierarchyDTO>();
                    queue.Enqueue(dto);
                    while (queue.Count > 0)
                    {
                        ComponentHierarchyDTO hDTO = queue.Dequeue();
                        visited.Add(hDTO.ComponentItemId);
                        
                        if (hDTO.ComponentItemId == compId) {
                            if (hDTO.Subcomponents == null || hDTO.Subcomponents.Length == 0) {
                                return false;
                            }
                            return true;
                        }
                        
                        if (hDTO.Subcomponents == null || hDTO.Subcomponents.Length == 0) {
                            continue;
                        }
                        foreach (ComponentHierarchyDTO sub in hDTO.Subcomponents) {
                            if (!visited.Contains(sub.ComponentItemId)) {
                                queue.Enqueue(sub);
                            }
                        }
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Performs a BFS through a component sync hierarchy to find matching component
        /// 
        /// For each component in the hierarchy, v() is called; when it sets keepGoing to false the visit stops
        /// </summary>
        /// <param name="ws">The workspace sync dto corresponding to the flow target</param>
        /// <param name="wsId">The flow target workspace id</param>
        /// <param name="rootId">The root of the component subhierarchy to visit</param>
        /// <param name="v">A visitor that is given each component in turn.</param>
        public static void VisitComponentSyncHierarchy(WorkspaceSyncDTO ws, string wsId, string rootId, ComponentSyncHierarchyVisitor v) {
            // Maps component ids to hierarchy nodes for wsId; a root entry overwrites an earlier
            // mapping, a nested one does not. Then maps ids to the workspace's component DTOs. The
            // breadth-first walk from rootId passes each component the workspace has a DTO for to
            // the visitor. Ids without a DTO are neither visited nor expanded.
            IDictionary<string, ComponentHierarchyDTO> compHDtoMap = new Dictionary<string, ComponentHierarchyDTO>();
            if (ws.FlowTargetHierarchies != null) {
                foreach (ComponentHierarchyDTO dto in ws.FlowTargetHierarchies) {
                    if (!dto.WorkspaceItemId.Equals(wsId)) {
                        continue;
                    }
                    
                    compHDtoMap[dto.ComponentItemId] = dto;
                    Queue<ComponentHierarchyDTO> queue = new Queue<ComponentHierarchyDTO>();
                    queue.Enqueue(dto);
                    while (queue.Count > 0) {
                        ComponentHierarchyDTO hDTO = queue.Dequeue();
                        if (!compHDtoMap.ContainsKey(hDTO.ComponentItemId)) {
                            compHDtoMap[hDTO.ComponentItemId] = hDTO;
                        }
                        if (hDTO.Subcomponents != null && hDTO.Subcomponents.Length != 0) {
                            foreach (ComponentHierarchyDTO sub in hDTO.Subcomponents) {
                                queue.Enqueue(sub);
                            }
                        }
                    }
                }
            }

            IDictionary<string, ComponentSyncDTO> compSyncDtoMap = new Dictionary<string, ComponentSyncDTO>();
            if (ws.Components != null) {
                foreach (ComponentSyncDTO dto in ws.Components) {
                    compSyncDtoMap[dto.ComponentItemId] = dto;
                }
            }
            
            Queue<string> componentIdQueue = new Queue<string>();
            componentIdQueue.Enqueue(rootId);
            // Ids are recorded when dequeued, and children already recorded are not queued again,
            // which stops cycles in the hierarchy.
            ISet<string> componentshook = new HashSet<string>(); // to prevent cycles
            
            while (componentIdQueue.Count > 0) {
                string cId = componentIdQueue.Dequeue();
                componentshook.Add(cId);
                
                ComponentSyncDTO cDto;
                
                if (compSyncDtoMap.TryGetValue(cId, out cDto)) {
                    bool keepGoing;
                    v(cDto, out keepGoing);
                    // The visitor can end the whole walk at once.
                    if (!keepGoing) {
                        break;
                    }

                    ComponentHierarchyDTO hDTO;
                    
                    if (compHDtoMap.TryGetValue(cId, out hDTO) && hDTO.Subcomponents != null) {
                        foreach (ComponentHierarchyDTO sub in hDTO.Subcomponents) {
                            if (!componentshook.Contains(sub.ComponentItemId)) {
                                componentIdQueue.Enqueue(sub.ComponentItemId);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Visitor for VisitComponentSyncHierarchy. It must assign keepGoing; false stops the walk.
        /// </summary>
        public delegate void ComponentSyncHierarchyVisitor(ComponentSyncDTO dto, out bool keepGoing);
        
        /// <summary>
        /// Returns whether all children flow from flow target provided
        /// </summary>
        public static bool AreHierarchicalChildrenFlowingHomogenously(WorkspaceSyncDTO ws, ComponentSyncDTO root) {
            // The root's own incoming target is the reference. Without one there is nothing to
            // compare, so the answer is false.
            string targetId = root.TargetIncomingWorkspaceItemId;
            if (targetId == null) {
                return false; // can't flow to anything
            }
            bool isHomogenousFlow = true;
            
            // The root is visited first and matches itself. Any component below it with a
            // different incoming target, including null, sets false and stops. Example: root and
            // child on T, grandchild on null gives false.
            VisitComponentSyncHierarchy(ws, ws.WorkspaceItemId, root.ComponentItemId, delegate(ComponentSyncDTO dto, out bool keepGoing) {
                if (targetId.Equals(dto.TargetIncomingWorkspaceItemId)) {
                    keepGoing = true;
                } else {
                    isHomogenousFlow = false;
                    keepGoing = false;
                }
            });
            return isHomogenousFlow;
        }

        /// <summary>
        /// Returns whether any component in selection or in its hierarchy has a incoming change set
        /// </summary>
        public static bool IsThereIncomingInComponentHierarchy(List<PCTreeItem> treeitems) {
            // Every item must be a component, otherwise the answer is false at once. An empty list
            // returns false.
            foreach (PCTreeItem t in treeitems) {
                if (t.Type != PCTreeItemType.COMPONENT) {
                    return false;
                }
            }
            
            foreach (PCTreeItem t in treeitems) {
                bool hasIncomingInHierarchy = false;
                
                WorkspaceSyncDTO ws = t.FindHandleOfType<WorkspaceSyncDTO>();
                ComponentSyncDTO c = t.FindHandleOfType<ComponentSyncDTO>();
                if (ws == null || c == null) {
                    return false;
                }
                
                // Walks the hierarchy recorded for the incoming target: the component's own, else
                // the workspace's.
                string wsId = c.TargetIncomingWorkspaceItemId;

                if (wsId == null) {
                    wsId = ws.TargetIncomingWorkspaceItemId;
                }
                if (wsId == null) {
                    return false;
                }
                
                // Stops at the first reachable component that has incoming change sets or
                // baselines.
                VisitComponentSyncHierarchy(ws, wsId, c.ComponentItemId, delegate(ComponentSyncDTO cp, out bool keepGoing) {
                    if ((cp.IncomingChangeSetsAfterBasis != null && cp.IncomingChangeSetsAfterBasis.Length > 0)
                        || (cp.IncomingBaselines != null && cp.IncomingBaselines.Length > 0)) {
                        keepGoing = false;
                        hasIncomingInHierarchy = true;
                    } else {
                        keepGoing = true;
                    }
                });
                
                if (hasIncomingInHierarchy) {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns whether any component in selection or in its hierarchy has a outgoing change set
        /// </summary>
        public static bool IsThereOutgoingInComponentHierarchy(List<PCTreeItem> treeitems) {
            foreach (PCTreeItem t in treeitems) {
                if (t.Type != PCTreeItemType.COMPONENT) {
                    return false;
                }
            }
            
            foreach (PCTreeItem t in treeitems) {
                bool hasOutgoingInHierarchy = false;
                WorkspaceSyncDTO ws = t.FindHandleOfType<WorkspaceSyncDTO>();
                ComponentSyncDTO c = t.FindHandleOfType<ComponentSyncDTO>();
                if (ws == null || c == null) {
                    return false;
                }

                // Outgoing counterpart; it walks the hierarchy recorded under the workspace's own
                // id.
                VisitComponentSyncHierarchy(ws, ws.WorkspaceItemId, c.ComponentItemId, delegate(ComponentSyncDTO cp, out bool keepGoing) {
                    if ((cp.OutgoingChangeSetsAfterBasis != null && cp.OutgoingChangeSetsAfterBasis.Length > 0)
                        || (cp.OutgoingBaselines != null && cp.OutgoingBaselines.Length > 0)) {
                        keepGoing = false;
                        hasOutgoingInHierarchy = true;
                    } else {
                        keepGoing = true;
                    }
                });
                
                if (hasOutgoingInHierarchy) {
                    return true;
                }
            }
            return false;
        }
        

        /// <summary>
        /// Returns whether tree items selected have outgoing change sets.
        /// False otherwise.
        /// </summary>
        public static bool AreThereOutgoing(List<PCTreeItem> treeitems) {
            bool result = false;
            foreach (PCTreeItem item in treeitems) {
                // First pass: any outgoing group, baseline or change-set row answers true at once.
                if (item.Type == PCTreeItemType.OUTGOING || item.Type == PCTreeItemType.OUTGOING_GROUP_DIS || item.Type == PCTreeItemType.OUTGOING_BASELINE || item.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                    result = true;
                }
                if (result) {
                    return true;
                }
            }

            //Recursion using sync DTOs, include the type of column to do a secondary test
            foreach (PCTreeItem treeitem in treeitems) {
                // Second pass reads DTO data, so a workspace or component row counts as outgoing
                // even if its outgoing rows are hidden by the filter. Local add or remove and
                // local replace count too.
                if (treeitem.Type == PCTreeItemType.WORKSPACE) {
                    WorkspaceSyncDTO workspaceDTO = treeitem.Handle as WorkspaceSyncDTO;
                    if (workspaceDTO.Components != null && workspaceDTO.Components.Length != 0) {
                        foreach (ComponentSyncDTO compDTO in workspaceDTO.Components) {
                            result = ((compDTO.OutgoingChangeSetsAfterBasis != null && compDTO.OutgoingChangeSetsAfterBasis.Length > 0) ||
                                (compDTO.OutgoingBaselines != null && compDTO.OutgoingBaselines.Length > 0) || (compDTO.LocalAddedType || compDTO.LocalRemovedType) || compDTO.ReplacedLocal);
                            if (result) {
                                return true;
                            }
                        }
                    }
                } else if (treeitem.Type == PCTreeItemType.COMPONENT) {
                    ComponentSyncDTO compDTO = treeitem.Handle as ComponentSyncDTO;
                    if (compDTO == null) {
                        continue;
                    }
                    result = ((compDTO.OutgoingChangeSetsAfterBasis != null && compDTO.OutgoingChangeSetsAfterBasis.Length > 0) ||
                            (compDTO.OutgoingBaselines != null && compDTO.OutgoingBaselines.Length > 0) || (compDTO.LocalAddedType || compDTO.LocalRemovedType) || compDTO.ReplacedLocal);
                    if (!result) {
                        continue;
                    }
                    return true;
                } else if (treeitem.Type == PCTreeItemType.WORKITEM || treeitem.Type == PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET) {
                    // Work-item buckets answer true when one of their direct children is an
                    // outgoing change set.
                    if (treeitem.Count > 0) {
                        foreach (var subItem in treeitem) {
                            if (subItem.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                                result = true;
                                break;
                            }
                        }
                        if (result) {
                            return true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns whether tree items selected have incoming change sets,
        /// False otherwise.
        /// </summary>
        public static bool AreThereIncoming(List<PCTreeItem> treeitems) {
            bool result = false;
            foreach (PCTreeItem item in treeitems) {
                // Same structure as AreThereOutgoing for the incoming direction, counting target
                // add or remove and incoming replace. Work-item buckets are not checked.
                if (item.Type == PCTreeItemType.INCOMING || item.Type == PCTreeItemType.INCOMING_BASELINE || item.Type == PCTreeItemType.INCOMING_CHANGESET) {
                    result = true;
                }
                if (result) {
                    return true;
                }
            }

            foreach (PCTreeItem treeitem in treeitems) {
                if (treeitem.Type == PCTreeItemType.WORKSPACE) {
                    WorkspaceSyncDTO workspaceDTO = treeitem.Handle as WorkspaceSyncDTO;
                    if (workspaceDTO.Components != null && workspaceDTO.Components.Length != 0) {
                        foreach (ComponentSyncDTO compDTO in workspaceDTO.Components) {
                            result = (compDTO.IncomingChangeSetsAfterBasis != null && compDTO.IncomingChangeSetsAfterBasis.Length > 0) ||
                                (compDTO.IncomingBaselines != null && compDTO.IncomingBaselines.Length > 0) || (compDTO.TargetAddedType || compDTO.TargetRemovedType) || compDTO.Replaced;
                            if (result) {
                                return true;
                            }
                        }
                    }
                } else if (treeitem.Type == PCTreeItemType.COMPONENT) {
                    ComponentSyncDTO compDTO = treeitem.Handle as ComponentSyncDTO;
                    if (compDTO != null) {
                        result = (compDTO.IncomingChangeSetsAfterBasis != null && compDTO.IncomingChangeSetsAfterBasis.Length > 0) ||
                            (compDTO.IncomingBaselines != null && compDTO.IncomingBaselines.Length > 0) || (compDTO.TargetAddedType || compDTO.TargetRemovedType) || compDTO.Replaced;
                        if (result) {
                            return true;
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Returns whether any of the itemss selected has unresolved files.
        /// 
        /// False otherwise.
        /// </summary>
        public static bool AreThereUnresolved(List<PCTreeItem> treeitems) {
            // "Unresolved" here means pending local changes; conflicts alone do not count.
            foreach (PCTreeItem treeitem in treeitems) {
                if (treeitem.Type == PCTreeItemType.WORKSPACE) {
                    WorkspaceSyncDTO workspaceDTO = treeitem.Handle as WorkspaceSyncDTO;
                    if (workspaceDTO != null && workspaceDTO.Components != null) {
                        foreach (ComponentSyncDTO compDTO in workspaceDTO.Components) {
                            UnresolvedFolderSyncDTO[] unresolved = compDTO.Unresolved;
                            if (unresolved != null && unresolved.Length != 0) {
                                foreach (UnresolvedFolderSyncDTO unresolvedDTO in unresolved) {
                                    if (unresolvedDTO.LocalChanges != null && unresolvedDTO.LocalChanges.Length > 0) {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                } else if (treeitem.Type == PCTreeItemType.UNRESOLVED) {
                    UnresolvedFolderSyncDTO[] unresolvedDTO = treeitem.Handle as UnresolvedFolderSyncDTO[];
                    if (unresolvedDTO != null && unresolvedDTO.Length != 0) {
                        foreach (UnresolvedFolderSyncDTO child in unresolvedDTO) {
                            if (child.LocalChanges != null && child.LocalChanges.Length > 0) {
                                return true;
                            }
                        }
                    }
                } else if (treeitem.Type == PCTreeItemType.UNRESOLVED_FOLDER) {
                    UnresolvedFolderSyncDTO unresolvedDTO = treeitem.Handle as UnresolvedFolderSyncDTO;
                    if (unresolvedDTO == null) {
                        continue;
                    }
                    // A folder row returns its own answer at once, so items after it in the list
                    // are not examined.
                    return unresolvedDTO.LocalChanges != null && unresolvedDTO.LocalChanges.Length > 0;
                } else if (treeitem.Type == PCTreeItemType.LOCALCHANGE && treeitem.Handle is LocalChangeSyncDTO) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether any of the itemss selected has conflicts
        /// False otherwise.
        /// </summary>
        public static bool AreThereConflictsInSelection(List<PCTreeItem> treeitems) {
            // An UNRESOLVED row checks every folder in its handle array. Any other row uses the
            // UnresolvedFolderSyncDTO FindHandleOfType finds for it. Only Conflicts count, not
            // LocalConflicts.
            foreach (PCTreeItem treeitem in treeitems) {
                if (treeitem.Type == PCTreeItemType.UNRESOLVED) {
                    UnresolvedFolderSyncDTO[] unresolvedFolders = treeitem.Handle as UnresolvedFolderSyncDTO[];
                    if (unresolvedFolders != null) {
                        foreach (var unresolvedFolderDTO in unresolvedFolders) {
                            if (unresolvedFolderDTO.Conflicts != null && unresolvedFolderDTO.Conflicts.Length > 0) {
                                return true;
                            }
                        }
                    }
                } else {
                    UnresolvedFolderSyncDTO unresolvedFolderDTO = treeitem.FindHandleOfType<UnresolvedFolderSyncDTO>();
                    if (unresolvedFolderDTO != null && unresolvedFolderDTO.Conflicts != null && unresolvedFolderDTO.Conflicts.Length != 0) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup as AreThereConflictsInSelection, but counts LocalConflicts.
        /// </summary>
        public static bool AreThereLocalConflictsInSelection(List<PCTreeItem> treeitems) {
            foreach (PCTreeItem treeitem in treeitems) {
                if (treeitem.Type == PCTreeItemType.UNRESOLVED) {
                    UnresolvedFolderSyncDTO[] unresolvedFolders = treeitem.Handle as UnresolvedFolderSyncDTO[];
                    if (unresolvedFolders != null) {
                        foreach (var unresolvedFolderDTO in unresolvedFolders) {
                            if (unresolvedFolderDTO.LocalConflicts != null && unresolvedFolderDTO.LocalConflicts.Length > 0) {
                                return true;
                            }
                        }
                    }
                } else {
                    UnresolvedFolderSyncDTO unresolvedFolderDTO = treeitem.FindHandleOfType<UnresolvedFolderSyncDTO>();
                    if (unresolvedFolderDTO != null && unresolvedFolderDTO.LocalConflicts != null && unresolvedFolderDTO.LocalConflicts.Length != 0) {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool IsStructuralConflict(ConflictSyncDTO conflict)
        {
            // Every conflict type other than "modify_modify" counts as structural; a null type
            // does not.
            return conflict != null && conflict.ConflictType != null
                    && !conflict.ConflictType.Equals("modify_modify"); //$NON-NLS-1$
        }

        public static bool IsIncidentalConflict(ConflictSyncDTO conflict)
        {
            return conflict != null && conflict.Kind != null && conflict.Kind.Equals("incidental"); //$NON-NLS-1$
        }
        
        /// <summary>
        /// True only when at least one structural conflict is found and every other conflict is
        /// incidental. Example: [structural, incidental] is true; [incidental] alone is false; any
        /// modify_modify conflict that is not incidental returns false at once.
        /// </summary>
        public static bool AreAllStructuralConflictsInSelection(List<PCTreeItem> treeitems) {
            bool hasStructuralConflict = false;
            foreach (PCTreeItem treeitem in treeitems) {
                if (treeitem.Type == PCTreeItemType.UNRESOLVED) {
                    UnresolvedFolderSyncDTO[] unresolvedFolders = treeitem.Handle as UnresolvedFolderSyncDTO[];
                    if (unresolvedFolders != null) {
                        foreach (var unresolvedFolderDTO in unresolvedFolders) {
                            if (unresolvedFolderDTO.Conflicts != null && unresolvedFolderDTO.Conflicts.Length > 0) {
                                foreach (ConflictSyncDTO conflictSyncDTO in unresolvedFolderDTO.Conflicts) {
                                    if (IsStructuralConflict(conflictSyncDTO)) {
                                        hasStructuralConflict = true;
                                    } else if (!IsIncidentalConflict(conflictSyncDTO)) {
                                        return false; // Non-structural conflicts found.
                                    }
                                }
                            }
                        }
                    }
                } else {
                    UnresolvedFolderSyncDTO unresolvedFolderDTO = treeitem.FindHandleOfType<UnresolvedFolderSyncDTO>();
                    if (unresolvedFolderDTO != null && unresolvedFolderDTO.Conflicts != null && unresolvedFolderDTO.Conflicts.Length != 0) {
                        foreach (ConflictSyncDTO conflictSyncDTO in unresolvedFolderDTO.Conflicts) {
                            if (IsStructuralConflict(conflictSyncDTO)) {
                                hasStructuralConflict = true;
                            } else if (!IsIncidentalConflict(conflictSyncDTO)) {
                                return false; // Non-structural conflicts found.
                            }
                        }
                    }
                }
            }
            return hasStructuralConflict;
        }


        /// <summary>
        /// Returns whether there are more than one baselines per component for baselines 
        /// both incoming and outgoing
        ///  
        /// False otherwise
        /// </summary>
        public static bool AreThereMultipleBaselinesPerComponent(List<PCTreeItem> treeitems) {
            // Records each selected baseline's component id; a second baseline for an already
            // recorded component answers true.
            List<string> componentList = new List<string>();
            foreach (PCTreeItem item in treeitems) {
                if (item.Type == PCTreeItemType.OUTGOING_BASELINE || item.Type == PCTreeItemType.INCOMING_BASELINE) {
                    BaselineArtifact artifact = item.ToArtifact() as BaselineArtifact;
                    if (artifact != null && !componentList.Contains(artifact.componentArtifact.component.ComponentItemId)) {
                        componentList.Add(artifact.componentArtifact.component.ComponentItemId);
                    } else {
                        return true; // there are more than one baseline per component
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns whether tree items selected are change sets without a comment.
        /// False otherwise.
        /// </summary>
        public static bool AreThereChangeSetsWithNoComment(List<PCTreeItem> treeitems) {
            // Dispatches by row type down to single change sets. Only outgoing data is checked.
            foreach (PCTreeItem treeitem in treeitems) {
                if (treeitem.Type == PCTreeItemType.WORKSPACE) {
                    if (AreThereChangeSetsWithNoCommentInWorkspace(treeitem.Handle as WorkspaceSyncDTO)) {
                        return true;
                    }
                } else if (treeitem.Type == PCTreeItemType.COMPONENT || treeitem.Type == PCTreeItemType.OUTGOING || treeitem.Type == PCTreeItemType.OUTGOING_GROUP_DIS) {
                    if (AreThereChangeSetsWithNoCommentInComponent(treeitem.FindHandleOfType<ComponentSyncDTO>())) {
                        return true;
                    }
                } else if (treeitem.Type == PCTreeItemType.OUTGOING_BASELINE) {
                    if (AreThereChangeSetsWithNoCommentInBaseline(treeitem.Handle as BaselineSyncDTO)) {
                        return true;
                    }
                } else if (treeitem.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                    if (ChangeSetsWithNoComment(treeitem.Handle as ChangeSetSyncDTO)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool AreThereChangeSetsWithNoCommentInWorkspace(WorkspaceSyncDTO workspaceDTO) {
            if (workspaceDTO.Components != null) {
                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components) {
                    if (AreThereChangeSetsWithNoCommentInComponent(componentDTO)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool AreThereChangeSetsWithNoCommentInComponent(ComponentSyncDTO componentDTO) {
            if (componentDTO.OutgoingChangeSetsAfterBasis != null) {
                foreach (var changesetDTO in componentDTO.OutgoingChangeSetsAfterBasis) {
                    if (ChangeSetsWithNoComment(changesetDTO)) {
                        return true;
                    }
                }
            }
            if (componentDTO.OutgoingBaselines != null) {
                foreach (var baselineDTO in componentDTO.OutgoingBaselines) {
                    if (AreThereChangeSetsWithNoCommentInBaseline(baselineDTO)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool AreThereChangeSetsWithNoCommentInBaseline(BaselineSyncDTO baselineDTO) {
            if (baselineDTO.ChangeSets != null) {
                foreach (var changesetDTO in baselineDTO.ChangeSets) {
                    if (ChangeSetsWithNoComment(changesetDTO)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool ChangeSetsWithNoComment(ChangeSetSyncDTO changeSetDTO) {
            // No comment means an empty or null comment and a null WorkItems array; an empty
            // work-item array still counts as having work items.
            return String.IsNullOrEmpty(changeSetDTO.ChangeSetComment) && changeSetDTO.WorkItems == null;
        }

        /// <summary>
        /// Returns whether tree items selected are change sets with conflicts.
        /// False otherwise.
        /// </summary>
        public static bool AreThereConflicts(List<PCTreeItem> treeitems) {
            // Work-item buckets check the components of their outgoing change sets. Workspaces
            // check every component. Any other row checks the component FindHandleOfType finds for
            // it.
            foreach (var treeitem in treeitems) {
                if (treeitem.Type == PCTreeItemType.WORKITEM || treeitem.Type == PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET) {
                    if (AreThereChangeSetsUnderWorkitemWithConflict(treeitem)) {
                        return true;
                    }
                } else if (treeitem.Type == PCTreeItemType.WORKSPACE) {
                    if (AreThereConflictsInWorkspace(treeitem.Handle as WorkspaceSyncDTO)) {
                        return true;
                    }
                } else if (AreThereConflictsInComponent(treeitem.FindHandleOfType<ComponentSyncDTO>())) {
                    return true;
                }
            }
            return false;
        }

        public static bool AreThereConflictsInWorkspace(WorkspaceSyncDTO workspaceDTO) {
            if (workspaceDTO.Components != null) {
                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components) {
                    if (AreThereConflictsInComponent(componentDTO)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only conflicts inside unresolved folders count.
        /// </summary>
        public static bool AreThereConflictsInComponent(ComponentSyncDTO componentDTO) {
            if(componentDTO.Unresolved != null && componentDTO.Unresolved.Length > 0) {
                foreach(var unresolved in componentDTO.Unresolved) {
                    if (unresolved.Conflicts != null && unresolved.Conflicts.Length > 0) {
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns whether the workitem bucket has change sets with conflict.
        /// False otherwise.
        /// </summary>
        public static bool AreThereChangeSetsUnderWorkitemWithConflict(PCTreeItem workitem) {
            if (workitem.Count == 0) {
                return false;
            }
            foreach (PCTreeItem item in workitem) {
                if (item.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                    if (AreThereConflictsInComponent(item.FindHandleOfType<ComponentSyncDTO>())) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if any of the selected itemss return false for @see ChangeSetArtifact.IsActive
        /// Mostly used to compute if a changeset is null for shelving.
        /// </summary>
        /// <returns></returns>
        public static bool AreThereCompleteChangeSets(List<PCTreeItem> treeitems) {
            // True when any item's change set, as FindHandleOfType finds it, is not active.
            foreach (PCTreeItem treeitem in treeitems) {
                ChangeSetSyncDTO changeSetDTO = treeitem.FindHandleOfType<ChangeSetSyncDTO>();
                if (changeSetDTO != null && !changeSetDTO.IsActive) { // Completed changesets
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if the item is the component's current outgoing change set.
        /// </summary>
        public static bool IsCurrentChangeSet(PCTreeItem treeitem) {
            // Requires a ComponentSyncDTO to be found for the item whenever the item's own handle
            // is a change set, because that DTO's current outgoing id is read.
            ComponentSyncDTO compSyncDTO = treeitem.FindHandleOfType<ComponentSyncDTO>();
            ChangeSetSyncDTO changesetDTO = treeitem.Handle as ChangeSetSyncDTO;
            if (changesetDTO != null && changesetDTO.ChangeSetItemId.Equals(compSyncDTO.CurrentOutgoingChangeSetItemId)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// "Not local" means added in the target but not here yet, or removed locally. A workspace
        /// row checks all its components.
        /// </summary>
        public static bool AreComponentsNotLocal(List<PCTreeItem> treeitems) {
            foreach (PCTreeItem item in treeitems) {
                if (item.Type == PCTreeItemType.WORKSPACE) {
                    if (AreComponentsNotLocal(new List<ComponentSyncDTO>((item.Handle as WorkspaceSyncDTO).Components))) {
                        return true;
                    }
                } else if (IsComponentNotLocal(item.FindHandleOfType<ComponentSyncDTO>())) {
                    return true;
                }
            }
            return false;
        }

        public static bool AreComponentsNotLocal(List<WorkspaceSyncDTO> workspaceDTOs) {
            foreach (var workspaceDTO in workspaceDTOs) {
                if (workspaceDTO.Components != null && AreComponentsNotLocal(new List<ComponentSyncDTO>(workspaceDTO.Components))) {
                    return true;
                }
            }
            return false;
        }

        public static bool AreComponentsNotLocal(List<ComponentSyncDTO> componentDTOs) {
            foreach (var componentDTO in componentDTOs) {
                if (IsComponentNotLocal(componentDTO)) {
                    return true;
                }
            }
            return false;
        }

        public static bool IsComponentNotLocal(ComponentSyncDTO componentDTO) {
            return componentDTO != null && (componentDTO.TargetAddedType || componentDTO.LocalRemovedType);
        }

        /// <summary>
        /// Returns true if any of the selected itemss have workspaces that are
        /// PrivateType
        /// </summary>
        public static bool AreWorkspacesPrivate(List<PCTreeItem> treeitems) {
            // A workspace counts as private when both its incoming and outgoing targets are
            // itself.
            foreach (PCTreeItem item in treeitems) {
                WorkspaceSyncDTO wDTO = item.FindHandleOfType<WorkspaceSyncDTO>();
                if (wDTO != null && wDTO.WorkspaceItemId.Equals(wDTO.TargetIncomingWorkspaceItemId)
                    && wDTO.WorkspaceItemId.Equals(wDTO.TargetOutgoingWorkspaceItemId)) {
                    return true;
                }
            }
            return false;
        }
        
        public static bool AreComponentsPrivate(List<PCTreeItem> treeitems) {
            foreach (PCTreeItem item in treeitems) {
                ComponentSyncDTO compDTO = item.FindHandleOfType<ComponentSyncDTO>();
                if (compDTO != null && compDTO.PrivateType) {
                    return true;
                }
            }
            return false;
        }

        public static bool AreComponentsPrivate(List<ComponentSyncDTO> componentDTOs) {
            foreach (ComponentSyncDTO compDTO in componentDTOs) {
                if (compDTO != null && compDTO.PrivateType) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if any of the selected itemss have components that are
        /// not loaded
        /// </summary>
        /// <param name="treeitems"></param>
        /// <returns></returns>
        public static bool AreComponentsUnloaded(List<PCTreeItem> treeitems) {
            // Workspaces check every component; component rows check their own DTO. Other row
            // types are ignored.
            foreach (PCTreeItem item in treeitems) {
                if (item.Type == PCTreeItemType.WORKSPACE) {
                    WorkspaceSyncDTO workspaceDTO = item.Handle as WorkspaceSyncDTO;
                    if (workspaceDTO != null && workspaceDTO.Components != null) {
                        foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components) {
                            if (IsComponentUnloaded(componentDTO)) {
                                return true;
                            }
                        }
                    }
                } else if (item.Type == PCTreeItemType.COMPONENT && IsComponentUnloaded(item.Handle as ComponentSyncDTO)) {
                    return true;
                }
            }
            return false;
        }

        public static bool IsComponentUnloaded(ComponentSyncDTO componentDTO) {
            if (!componentDTO.Loaded) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if any of the selected itemss have components that are
        /// added or removed
        /// </summary>
        public static bool AreComponentsAddedRemoved(List<PCTreeItem> treeitems) {
            foreach (PCTreeItem item in treeitems) {
                if (item.Type == PCTreeItemType.WORKSPACE) {
                    WorkspaceSyncDTO workspaceDTO = item.Handle as WorkspaceSyncDTO;
                    if (workspaceDTO != null && workspaceDTO.Components != null) {
                        // A workspace row returns its components' answer at once, so items after
                        // it are not examined.
                        return AreComponentsAddedRemoved(new List<ComponentSyncDTO>(workspaceDTO.Components));
                    }
                } else if (item.Type == PCTreeItemType.COMPONENT && IsComponentsAddedRemoved(item.Handle as ComponentSyncDTO)) {
                    return true;
                }
            }
            return false;
        }

        public static bool AreComponentsAddedRemoved(List<ComponentSyncDTO> componentDTOs) {
            foreach (ComponentSyncDTO component_dto in componentDTOs) {
                if (IsComponentsAddedRemoved(component_dto)) {
                    return true;
                }
            }
            return false;
        }

        public static bool IsComponentsAddedRemoved(ComponentSyncDTO componentDTO) {
            if (componentDTO != null) {
                if (componentDTO.LocalAddedType || componentDTO.LocalRemovedType || componentDTO.TargetAddedType || componentDTO.TargetRemovedType) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each row type maps to its artifact class. A row whose artifact is not of that class is
        /// ignored, and a folder fails the file-or-symlink test. An empty list returns true.
        /// </summary>
        public static bool AreAllFileOrSymlinkChanges(List<PCTreeItem> treeitems) {
            foreach (var treeitem in treeitems) {
                if (treeitem.Type == PCTreeItemType.CHANGE_PATCH) {
                    PatchChangeArtifact artifact = treeitem.ToArtifact() as PatchChangeArtifact;
                    if (artifact != null && !FilesystemClient.IsFile(artifact.change) && !FilesystemClient.IsSymLink(artifact.change)) {
                        return false;
                    }
                } else if (treeitem.Type == PCTreeItemType.LOCALCHANGE) {
                    LocalChangeArtifact artifact = treeitem.ToArtifact() as LocalChangeArtifact;
                    if (artifact != null && !FilesystemClient.IsFile(artifact.localChange) && !FilesystemClient.IsSymLink(artifact.localChange)) {
                        return false;
                    }
                } else if (treeitem.Type == PCTreeItemType.CONFLICT) {
                    ConflictArtifact artifact = treeitem.ToArtifact() as ConflictArtifact;
                    if (artifact != null && !FilesystemClient.IsFile(artifact.conflict) && !FilesystemClient.IsSymLink(artifact.conflict)) {
                        return false;
                    }
                } else if (treeitem.Type == PCTreeItemType.LOCAL_CONFLICT) {
                    LocalConflictArtifact artifact = treeitem.ToArtifact() as LocalConflictArtifact;
                    if (artifact != null && !FilesystemClient.IsFile(artifact.conflict) && !FilesystemClient.IsSymLink(artifact.conflict)) {
                        return false;
                    }
                } else {
                    ChangeArtifact artifact = treeitem.ToArtifact() as ChangeArtifact;
                    if (artifact != null && !FilesystemClient.IsFile(artifact.change) && !FilesystemClient.IsSymLink(artifact.change)) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Collects outgoing change-set rows already in the tree below each selected item,
        /// following workspace, component, outgoing group, baseline, change set. Results keep
        /// selection order then tree order without duplicates. Example: selecting a component and
        /// one of its change sets lists that change set once.
        /// </summary>
        public static List<PCTreeItem> GetOutgoingChangeSets(IEnumerable<PCTreeItem> treeitems) {
            List<PCTreeItem> outgoingTreeItems = new List<PCTreeItem>();            
            foreach (PCTreeItem item in treeitems) {
                switch (item.Type) {
                    case PCTreeItemType.WORKSPACE:
                        AddOutgoingCSInWorkspace(outgoingTreeItems, item);
                        break;
                    case PCTreeItemType.COMPONENT:
                        AddOutgoingCSInComponent(outgoingTreeItems, item);
                        break;
                    case PCTreeItemType.OUTGOING:
                    case PCTreeItemType.OUTGOING_GROUP_DIS:
                        AddOutgoingCSInOutgoing(outgoingTreeItems, item);
                        break;
                    case PCTreeItemType.OUTGOING_BASELINE:
                        AddOutgoingCSInBaseline(outgoingTreeItems, item);
                        break;
                    case PCTreeItemType.OUTGOING_CHANGESET:
                        AddOutgoingChangeSet(outgoingTreeItems, item);
                        break;
                }
            }

            return outgoingTreeItems;
        }
        
        private static void AddOutgoingCSInWorkspace(List<PCTreeItem> treeItems, PCTreeItem wsItem) {
            if (wsItem == null || wsItem.Type != PCTreeItemType.WORKSPACE || wsItem.Count == 0) {
                return;
            }
            for (int i = 0; i < wsItem.Count; i++) {
                PCTreeItem cItem = wsItem[i];
                if (cItem.Type == PCTreeItemType.COMPONENT) {
                    AddOutgoingCSInComponent(treeItems, cItem);
                }
            }
        }
        
        private static void AddOutgoingCSInComponent(List<PCTreeItem> treeItems, PCTreeItem cItem) {
            if (cItem == null || cItem.Type != PCTreeItemType.COMPONENT || cItem.Count == 0) {
                return;
            }
            for (int i = 0; i < cItem.Count; i++) {
                PCTreeItem oItem = cItem[i];
                if (oItem.Type == PCTreeItemType.OUTGOING || oItem.Type == PCTreeItemType.OUTGOING_GROUP_DIS) {
                    AddOutgoingCSInOutgoing(treeItems, oItem);
                } else if (oItem.Type == PCTreeItemType.OUTGOING_BASELINE) {
                    AddOutgoingCSInBaseline(treeItems, oItem);
                } else if (oItem.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                    AddOutgoingChangeSet(treeItems, oItem);
                }
            }
        }
        
        private static void AddOutgoingCSInOutgoing(List<PCTreeItem> treeItems, PCTreeItem oItem) {
            if (oItem == null || (oItem.Type != PCTreeItemType.OUTGOING && oItem.Type != PCTreeItemType.OUTGOING_GROUP_DIS) || oItem.Count == 0) {
                return;
            }
            for (int i = 0; i < oItem.Count; i++) {
                PCTreeItem bItem = oItem[i];
                if (bItem.Type == PCTreeItemType.OUTGOING_BASELINE) {
                    AddOutgoingCSInBaseline(treeItems, bItem);
                } else if (bItem.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                    AddOutgoingChangeSet(treeItems, bItem);
                }
            }
        }
        
        private static void AddOutgoingCSInBaseline(List<PCTreeItem> treeItems, PCTreeItem bItem) {
            if (bItem == null || bItem.Type != PCTreeItemType.OUTGOING_BASELINE || bItem.Count == 0) {
                return;
            }
            for (int i = 0; i < bItem.Count; i++) {
                PCTreeItem csItem = bItem[i];
                if (csItem.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                    AddOutgoingChangeSet(treeItems, csItem);
                }
            }
        }

        /// <summary>
        /// Contains keeps a change set reached from two selected items from being listed twice.
        /// </summary>
        private static void AddOutgoingChangeSet(List<PCTreeItem> treeItems, PCTreeItem csItem) {
            if (treeItems != null) {
                if (!treeItems.Contains(csItem)) {
                    treeItems.Add(csItem);
                }
            }
        }

        #endregion

        #region Outgoing changes for partial deliver

        /// <summary>
        /// Fills the partial-deliver lists from DTO data below each item, so changes hidden by the
        /// tree filter are included.
        /// </summary>
        public static void GetOutgoingChanges(PartialDeliverDilemma dilemma, List<PCTreeItem> treeitems) {
            foreach (var treeitem in treeitems) {
                GetOutgoingChanges(dilemma, treeitem);
            }
        }

        public static void GetOutgoingChanges(PartialDeliverDilemma dilemma, PCTreeItem treeitem) {
            if (treeitem == null) {
                return;
            }
            switch (treeitem.Type) {
                case PCTreeItemType.WORKSPACE:
                    WorkspaceSyncDTO workspaceDTO = treeitem.Handle as WorkspaceSyncDTO;
                    AddOutgoingInWorkspace(dilemma, workspaceDTO);
                    break;
                case PCTreeItemType.COMPONENT:
                case PCTreeItemType.OUTGOING:
                case PCTreeItemType.OUTGOING_GROUP_DIS:
                    ComponentSyncDTO componentDTO = treeitem.FindHandleOfType<ComponentSyncDTO>();
                    AddOutgoingInComponent(dilemma, componentDTO);
                    break;
                case PCTreeItemType.OUTGOING_BASELINE:
                    BaselineSyncDTO baselineDTO = treeitem.Handle as BaselineSyncDTO;
                    AddOutgoingInBaseline(dilemma, baselineDTO);
                    break;
                case PCTreeItemType.OUTGOING_CHANGESET:
                    ChangeSetSyncDTO changesetDTO = treeitem.Handle as ChangeSetSyncDTO;
                    AddOutgoingInChangeSet(dilemma, changesetDTO);
                    break;
                case PCTreeItemType.INCOMING_SUB_COMPONENT:
                case PCTreeItemType.OUTGOING_SUB_COMPONENT:
                    // do nothing
                    break;
            }
        }
        
        private static void AddOutgoingInWorkspace(PartialDeliverDilemma dilemma, WorkspaceSyncDTO workspaceDTO) {
            if (workspaceDTO.Components == null) {
                return;
            }
            foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components) {
                AddOutgoingInComponent(dilemma, componentDTO);
            }
        }
        
        /// <summary>
        /// Baseline changes are gathered before changes in change sets after the basis.
        /// </summary>
        private static void AddOutgoingInComponent(PartialDeliverDilemma dilemma, ComponentSyncDTO componentDTO) {
            if (componentDTO.OutgoingBaselines != null) {
                foreach (BaselineSyncDTO baselineDTO in componentDTO.OutgoingBaselines) {
                    AddOutgoingInBaseline(dilemma, baselineDTO);
                }
            }
            if (componentDTO.OutgoingChangeSetsAfterBasis != null) {
                foreach (ChangeSetSyncDTO changesetDTO in componentDTO.OutgoingChangeSetsAfterBasis) {
                    AddOutgoingInChangeSet(dilemma, changesetDTO);
                }
            }
        }

        private static void AddOutgoingInBaseline(PartialDeliverDilemma dilemma, BaselineSyncDTO baselineDTO) {
            if (baselineDTO.ChangeSets == null) {
                return;
            }
            foreach (ChangeSetSyncDTO changesetDTO in baselineDTO.ChangeSets) {
                AddOutgoingInChangeSet(dilemma, changesetDTO);
            }
        }
        
        private static void AddOutgoingInChangeSet(PartialDeliverDilemma dilemma, ChangeSetSyncDTO changeSetDTO) {
            if (changeSetDTO.Changes == null) {
                return;
            }
            foreach (ChangeFolderSyncDTO changeFolderDTO in changeSetDTO.Changes) {
                AddOutgoingInFolder(dilemma, changeFolderDTO);
            }
        }
        
        private static void AddOutgoingInFolder(PartialDeliverDilemma dilemma, ChangeFolderSyncDTO changeFolderDTO) {
            if (changeFolderDTO.Changes == null) {
                return;
            }
            foreach (var changeDTO in changeFolderDTO.Changes) {
                AddOutgoingChange(dilemma, changeDTO);
            }
        }
        
        /// <summary>
        /// Every change path goes into FileList; additions and deletions also go into their own
        /// lists, while other kinds appear only in FileList.
        /// </summary>
        private static void AddOutgoingChange(PartialDeliverDilemma dilemma, ChangeSyncDTO changeDTO) {
            dilemma.FileList.Add(changeDTO.PathHint);
            if (changeDTO.AddType) {
                dilemma.AdditionList.Add(changeDTO.PathHint);
            } else if (changeDTO.DeleteType) {
                dilemma.DeletionList.Add(changeDTO.PathHint);
            }
        }
        #endregion
        
        #region Matching nodes search
        /// <summary>
        /// Turns wildcard text into a case-insensitive, unanchored regex: dots become literal, an
        /// unescaped ? matches one character, an unescaped * matches any run, and \? or \* stay
        /// literal. Example: "a*.txt" becomes "a.*\.txt", which also matches inside "data.txt.bak".
        /// The pattern is built even when root is null, which returns an empty list.
        /// </summary>
        public static List<PCTreeItem> GetMatchingFileNodes(DependencyObject control, String searchText, PCTreeItem root) {
            StringBuilder searchTextSB = new StringBuilder();
            searchText = searchText.Replace(DOT, ESCAPED_DOT);
            // Any non-backslash starting value works; it means a leading ? or * is not treated as
            // escaped.
            char previous = ASTERISK[0];
            foreach (char c in searchText) {
                if (c == '?' && previous != '\\') {
                    searchTextSB.Append('.');
                    previous = c;
                } else if (c == '*' && previous != '\\') {
                    searchTextSB.Append('.');
                    searchTextSB.Append(c);
                    previous = c;
                } else {
                    searchTextSB.Append(c);
                    previous = c;
                }
            }
            // Drops the backslash before an escaped question mark, so Regex.Escape later escapes
            // the bare ? into a literal.
            searchTextSB = searchTextSB.Replace(ESCAPED_QUESTIONMARK, QUESTIONMARK);
            // Escapes everything, then restores * and ., collapses the doubled backslashes that
            // Escape added to the ones in the text, and restores spaces.
            string searchTextRegEx = Regex.Escape(searchTextSB.ToString()).Replace(ESCAPED_ASTERISK, ASTERISK).Replace(ESCAPED_DOT, DOT)
                .Replace(DOUBLE_ESCAPED_BACKSLASH, ESCAPED_BACKSLASH).Replace(ESCAPED_WHITESPACE, WHITESPACE);
            List<PCTreeItem> result = new List<PCTreeItem>();
            if (root == null) {
                return result;
            }
            // The search starts at the root's children, so the root itself is never a result.
            for (int i = 0; i < root.Count; i++) {
                PCTreeItem node = root[i];
                FindMatchingFileNodes(control, searchTextRegEx, node, result);
            }
            return result;
        }
		
        /// <summary>
        /// Container rows recurse into their children. Change sets match on comment, author or
        /// date, and baselines on name. Baselines with unresolved change sets are fetched before
        /// descending, so their children exist. File leaves match on name, folders never do. A
        /// matching work-item row adds its parent. Row types not listed are neither matched nor
        /// descended into.
        /// </summary>
        public static void FindMatchingFileNodes(DependencyObject control, String searchText, PCTreeItem node, List<PCTreeItem> result) {
            PCTreeItemType type = node.Type;
            switch (type) {
            case PCTreeItemType.WORKSPACE:
            case PCTreeItemType.COMPONENT:
            case PCTreeItemType.OUTGOING_BASELINE:
            case PCTreeItemType.INCOMING_BASELINE:
            case PCTreeItemType.UNRESOLVED:
            case PCTreeItemType.OUTGOING:
            case PCTreeItemType.INCOMING:
            case PCTreeItemType.SUSPENDED:
            case PCTreeItemType.OUTGOING_CHANGESET:
            case PCTreeItemType.INCOMING_CHANGESET:
            case PCTreeItemType.SUSPENDED_CHANGESET:
            case PCTreeItemType.UNRESOLVED_FOLDER:
            case PCTreeItemType.OUTGOING_FOLDER:
            case PCTreeItemType.INCOMING_FOLDER:
            case PCTreeItemType.SUSPENDED_FOLDER:
            case PCTreeItemType.OUTGOING_GROUP_DIS:
                // Let's first check against decorator
                if (node.Type == PCTreeItemType.INCOMING_CHANGESET || node.Type == PCTreeItemType.OUTGOING_CHANGESET || node.Type == PCTreeItemType.SUSPENDED_CHANGESET) {
                    if (node.Handle is ChangeSetSyncDTO) {
                        ChangeSetSyncDTO cDto = node.Handle as ChangeSetSyncDTO;
                        // A change set with a null comment can still match by author or date.
                        if ((cDto.ChangeSetComment!=null && MatchFound(searchText, cDto.ChangeSetComment)) || MatchFound(searchText, cDto.AuthorContributorName) || MatchFound(searchText, cDto.LastChangeFormattedDate)) {
                            result.Add(node);
                        }
                    }
                }
                if (node.Type == PCTreeItemType.OUTGOING_BASELINE || node.Type == PCTreeItemType.INCOMING_BASELINE) {
                    BaselineSyncDTO dto = node.Handle as BaselineSyncDTO;
                    if (dto != null && !result.Contains(node) && dto.BaselineName!=null && MatchFound(searchText, dto.BaselineName)) {
                        result.Add(node);
                    }
                    // The fetch runs whenever change sets are unresolved, even if the baseline
                    // name already matched.
                    if (dto != null && !dto.ChangeSetsResolved) {
                        ExpandChildrenHandler.FetchBaseline(control, node, true);
                    }
                }
                // Then check against children
                for (int i = 0; i < node.Count; i++) {
                    PCTreeItem child = node[i];
                    FindMatchingFileNodes(control, searchText, child, result);
                }
                break;
            case PCTreeItemType.LOCALCHANGE:
                LocalChangeSyncDTO lDto = node.Handle as LocalChangeSyncDTO;
                if (lDto != null && FilesystemClient.IsFile(lDto) && MatchFound(searchText, lDto.Name)) {
                    result.Add(node);
                }
                break;
            case PCTreeItemType.CONFLICT:
                ConflictSyncDTO cDto1 = node.Handle as ConflictSyncDTO;
                if (cDto1 != null && FilesystemClient.IsFile(cDto1) && MatchFound(searchText, cDto1.Name)) {
                    result.Add(node);
                }
                break;
            case PCTreeItemType.LOCAL_CONFLICT:
                LocalConflictSyncDTO lDto1 = node.Handle as LocalConflictSyncDTO;
                if (lDto1 != null && FilesystemClient.IsFile(lDto1) && MatchFound(searchText, lDto1.Name)) {
                    result.Add(node);
                }
                break;
            case PCTreeItemType.CHANGE_OUTGOING:
            case PCTreeItemType.CHANGE_INCOMING:
            case PCTreeItemType.CHANGE_SUSPENDED:
                ChangeSyncDTO aDTO = node.Handle as ChangeSyncDTO;
                if (aDTO != null && FilesystemClient.IsFile(aDTO) && MatchFound(searchText, aDTO.VersionableName)) {
                    result.Add(node);
                }
                break;
            // The following node types are ignored for Find function
            case PCTreeItemType.INCOMING_SUB_COMPONENT:
            case PCTreeItemType.OUTGOING_SUB_COMPONENT:
            case PCTreeItemType.RELATED_CHANGESET:
            case PCTreeItemType.CHANGE_REQUEST:
                break;
            case PCTreeItemType.WORKITEM:
                WorkItemSyncDTO wiDTO = node.Handle as WorkItemSyncDTO;
                PCTreeItem parent = node.Parent;
                // The parent (the change set) is added, not the work-item row, and only once.
                if (parent != null && !result.Contains(parent) && wiDTO.Label != null && MatchFound(searchText, wiDTO.Label)) {
                    result.Add(parent);
                }
                break;
            }
        }

        /// <summary>
        /// A new case-insensitive Regex is built per call. A pattern that is not valid regex makes
        /// the constructor throw ArgumentException. Null text or candidate gives false.
        /// </summary>
        private static bool MatchFound(string searchText, string candidate) {
            if (searchText != null && candidate != null) {
                Regex regEx = new Regex(searchText, RegexOptions.IgnoreCase);
                return regEx.IsMatch(candidate);
            }
            return false;
        }
        #endregion
        
        #region List of nodes
        /// <summary>
        /// Returns a new PCTreeItem used only as a container for matching nodes; an empty container
        /// for a null root.
        /// </summary>
        public static PCTreeItem GetTreeItemCollectionOfType(DependencyObject control, PCTreeItemType type, PCTreeItem root, bool expandBaselines = true) {
            PCTreeItem result = new PCTreeItem();
            if (root == null) {
                return result;
            }
            GetTreeItemCollectionOfType(control, type, root, result, expandBaselines);
            return result;
        }
        
        /// <summary>
        /// Depth-first. A node of the requested type is collected and not descended into.
        /// Unresolved baselines are fetched first when expandBaselines is set, so their change sets
        /// can be found.
        /// </summary>
        private static void GetTreeItemCollectionOfType(DependencyObject control, PCTreeItemType type, PCTreeItem node, PCTreeItem result, bool expandBaselines = true) {
            if (expandBaselines) {
                if (node.Type == PCTreeItemType.OUTGOING_BASELINE || node.Type == PCTreeItemType.INCOMING_BASELINE) {
                    BaselineSyncDTO dto = node.Handle as BaselineSyncDTO;
                    if (dto != null && !dto.ChangeSetsResolved) {
                        ExpandChildrenHandler.FetchBaseline(control, node, true);
                    }
                }
            }
            if (type == node.Type) {
                if (!ContainsMatchingNode(result, node)) {
                    result.Add(node);
                }
            } else {
                for (int i = 0; i < node.Count; i++) {
                    PCTreeItem child = node[i];
                    GetTreeItemCollectionOfType(control, type, child, result, expandBaselines);
                }
            }
        }

        /// <summary>
        /// Treats two nodes as the same when the container already holds the node or an item whose
        /// handle has the same GetId value.
        /// </summary>
        private static bool ContainsMatchingNode(PCTreeItem result, PCTreeItem node) {
            if (result.Contains(node)) {
                return true;
            }
            if (node.Handle != null) {
                int id = GetId(node.Handle);
                foreach (PCTreeItem item in result) {
                    if (item.Handle != null && id == GetId(item.Handle)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the changesets under component that contain the given
        /// workitemId. The function expands all the baselines under the given
        /// component.
        /// Returns empty list if not found
        /// </summary>
        public static List<PCTreeItem> GetChangeSetsAssociatedWithWorkitem(DependencyObject control, String workitemId,  PCTreeItemType changeSetType, PCTreeItem root) {
            List<PCTreeItem> result = new List<PCTreeItem>();
            if (root == null) {
                return result;
            }
            GetChangeSetsAssociatedWithWorkitem(control, workitemId, changeSetType, root, result);
            return result;
        }
        
        /// <summary>
        /// Baselines are fetched only in the direction being searched. A matching change-set row is
        /// added once per work-item entry with the wanted id and is not descended into.
        /// </summary>
        private static void GetChangeSetsAssociatedWithWorkitem(DependencyObject control, String workitemId, PCTreeItemType changeSetType, PCTreeItem node, List<PCTreeItem> result) {
            if ((node.Type == PCTreeItemType.OUTGOING_BASELINE && changeSetType==PCTreeItemType.OUTGOING_CHANGESET) 
                || (node.Type == PCTreeItemType.INCOMING_BASELINE && changeSetType == PCTreeItemType.INCOMING_CHANGESET)) {
                BaselineSyncDTO dto = node.Handle as BaselineSyncDTO;
                if (dto != null && !dto.ChangeSetsResolved) {
                    ExpandChildrenHandler.FetchBaseline(control, node, true);
                }
            }
            if (changeSetType == node.Type) {
                ChangeSetSyncDTO changeSetDTO = node.Handle as ChangeSetSyncDTO;
                if (changeSetDTO != null && changeSetDTO.WorkItems != null) {
                    foreach (var workItemDTO in changeSetDTO.WorkItems) {
                        if (String.Equals(workItemDTO.WorkItemItemId, workitemId)) {
                            result.Add(node);
                        }
                    }
                }
            } else {
                for (int i = 0; i < node.Count; i++) {
                    PCTreeItem child = node[i];
                    GetChangeSetsAssociatedWithWorkitem(control, workitemId, changeSetType, child, result);
                }
            }
        }
        #endregion

        #region Get list of nodes that match the matching criteria
        /// <summary>
        /// Return a list of filenames (Incoming ChangeFile hints) that are also seen in the 
        /// selected PC tree items.
        /// </summary>
        /// <param name="treeitems"></param>
        /// <returns></returns>
        public static IList<string> GetIncomingFileList(IList<PCTreeItem> treeitems) {
            // Collects paths of modified files (AddToList) from DTO data below each selected row,
            // without duplicates in first-seen order. Workspace, component and incoming rows cover
            // incoming baselines and change sets. Suspended rows cover suspended change sets.
            // Change-set, folder and change rows of any direction cover their own changes.
            // Unresolved rows use local-change Path instead of PathHint.
            IList<PCTreeItem> list = treeitems;
            IList<String> result = new List<String>();
            if (list != null) {
                foreach (PCTreeItem item in list) {
                    switch (item.Type ) {
                        case PCTreeItemType.WORKSPACE:
                            WorkspaceSyncDTO workspaceDTO = item.Handle as WorkspaceSyncDTO;
                            if (workspaceDTO.Components != null) {
                                // For each component
                                foreach (ComponentSyncDTO compDTO in workspaceDTO.Components) {
                                    // For each incoming baseline
                                    if (compDTO.IncomingBaselines != null) {
                                        foreach (BaselineSyncDTO baselineDTO in compDTO.IncomingBaselines) {
                                            if (baselineDTO.ChangeSets != null) {
                                                foreach (ChangeSetSyncDTO cSetDTO in baselineDTO.ChangeSets) {
                                                    if (cSetDTO.Changes != null) {
                                                        foreach (var changeFolderDTO in cSetDTO.Changes) {
                                                            if (changeFolderDTO.Changes != null) {
                                                                foreach (var changeDTO in changeFolderDTO.Changes) {
                                                                    if (AddToList(changeDTO)) {
                                                                        if (!result.Contains(changeDTO.PathHint)) {
                                                                            result.Add(changeDTO.PathHint);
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
                                    // For each incoming changeset
                                    if (compDTO.IncomingChangeSetsAfterBasis != null) {
                                        foreach (ChangeSetSyncDTO cSetDTO in compDTO.IncomingChangeSetsAfterBasis) {
                                            if (cSetDTO.Changes != null) {
                                                foreach (var changeFolderDTO in cSetDTO.Changes) {
                                                    if (changeFolderDTO.Changes != null) {
                                                       foreach (var changeDTO in changeFolderDTO.Changes) {
                                                            if (AddToList(changeDTO)) {
                                                                if (!result.Contains(changeDTO.PathHint)) {
                                                                    result.Add(changeDTO.PathHint);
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
                            break;
                        // Component and incoming-group rows share this branch; the component DTO
                        // is found through FindHandleOfType.
                        case PCTreeItemType.COMPONENT:
                        case PCTreeItemType.INCOMING:
                            {                            
                                ComponentSyncDTO compDTO = item.FindHandleOfType<ComponentSyncDTO>();
                                // For each incoming baseline
                                if (compDTO.IncomingBaselines != null) {
                                    foreach (BaselineSyncDTO baselineDTO in compDTO.IncomingBaselines) {
                                        if (baselineDTO.ChangeSets != null) {
                                            foreach (ChangeSetSyncDTO cSetDTO in baselineDTO.ChangeSets) {
                                                if (cSetDTO.Changes != null) {
                                                    foreach (var changeFolderDTO in cSetDTO.Changes) {
                                                        if (changeFolderDTO.Changes != null) {
                                                            foreach (var changeDTO in changeFolderDTO.Changes) {
                                                                if (AddToList(changeDTO)) {
                                                                    if (!result.Contains(changeDTO.PathHint)) {
                                                                        result.Add(changeDTO.PathHint);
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
                                // For each incoming changeset
                                if (compDTO.IncomingChangeSetsAfterBasis != null) {
                                    foreach (ChangeSetSyncDTO cSetDTO in compDTO.IncomingChangeSetsAfterBasis) {
                                        if (cSetDTO.Changes != null) {
                                            foreach (var changeFolderDTO in cSetDTO.Changes) {
                                                if (changeFolderDTO.Changes != null) {
                                                    foreach (var changeDTO in changeFolderDTO.Changes) {
                                                        if (AddToList(changeDTO)) {
                                                            if (!result.Contains(changeDTO.PathHint)) {
                                                                result.Add(changeDTO.PathHint);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case PCTreeItemType.SUSPENDED:
                            {
                                ComponentSyncDTO compDTO = item.FindHandleOfType<ComponentSyncDTO>();
                                // For each suspended changeset
                                if (compDTO.Suspended != null) {
                                    foreach (ChangeSetSyncDTO cSetDTO in compDTO.Suspended) {
                                        if (cSetDTO.Changes != null) {
                                            foreach (var changeFolderDTO in cSetDTO.Changes) {
                                                if (changeFolderDTO.Changes != null) {
                                                    foreach (var changeDTO in changeFolderDTO.Changes) {
                                                        if (AddToList(changeDTO)) {
                                                            if (!result.Contains(changeDTO.PathHint)) {
                                                                result.Add(changeDTO.PathHint);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case PCTreeItemType.INCOMING_BASELINE:
                            {
                                BaselineSyncDTO bDTO = item.Handle as BaselineSyncDTO;
                                if (bDTO.ChangeSets != null) {
                                    foreach (ChangeSetSyncDTO cSetDTO in bDTO.ChangeSets) {
                                        if (cSetDTO.Changes != null) {
                                            foreach (var changeFolderDTO in cSetDTO.Changes) {
                                                if (changeFolderDTO.Changes != null) {
                                                    foreach (var changeDTO in changeFolderDTO.Changes) {
                                                        if (AddToList(changeDTO)) {
                                                            if (!result.Contains(changeDTO.PathHint)) {
                                                                result.Add(changeDTO.PathHint);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case PCTreeItemType.OUTGOING_CHANGESET:
                        case PCTreeItemType.INCOMING_CHANGESET:
                        case PCTreeItemType.SUSPENDED_CHANGESET:
                            {
                                ChangeSetSyncDTO cSetDTO = item.Handle as ChangeSetSyncDTO;
                                if (cSetDTO.Changes != null) {
                                    foreach (var changeFolderDTO in cSetDTO.Changes) {
                                        if (changeFolderDTO.Changes != null) {
                                            foreach (var changeDTO in changeFolderDTO.Changes) {
                                                if (AddToList(changeDTO)) {
                                                    if (!result.Contains(changeDTO.PathHint)) {
                                                        result.Add(changeDTO.PathHint);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case PCTreeItemType.OUTGOING_FOLDER:
                            {
                                var changeFolderDTO = item.Handle as ChangeFolderSyncDTO;
                                if(changeFolderDTO!=null)
                                {
                                    if (changeFolderDTO.Changes != null) {
                                        foreach (var changeDTO in changeFolderDTO.Changes) {
                                            if (AddToList(changeDTO)) {
                                                if (!result.Contains(changeDTO.PathHint)) {
                                                    result.Add(changeDTO.PathHint);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case PCTreeItemType.CHANGE_OUTGOING: {
                            var changeDTO = item.Handle as ChangeSyncDTO;
                            if (changeDTO != null) {
                                if (AddToList(changeDTO) && !result.Contains(changeDTO.PathHint)) {
                                    result.Add(changeDTO.PathHint);
                                }
                            }
                            break;
                        }
                        // The unresolved group's handle is the folder array that
                        // MakeUnresolvedNode stored.
                        case PCTreeItemType.UNRESOLVED: {
                            UnresolvedFolderSyncDTO[] unresolvedDTO = item.Handle as UnresolvedFolderSyncDTO[];
                            if (unresolvedDTO != null) {
                                foreach (var unresolvedChildDTO in unresolvedDTO) {
                                    if (unresolvedChildDTO.LocalChanges != null) {
                                        foreach (var localChangeDTO in unresolvedChildDTO.LocalChanges) {
                                            if (AddToList(localChangeDTO)) {
                                                if (!result.Contains(localChangeDTO.Path)) {
                                                    result.Add(localChangeDTO.Path);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        }
                        case PCTreeItemType.UNRESOLVED_FOLDER: {
                            UnresolvedFolderSyncDTO unresolvedDTO = item.Handle as UnresolvedFolderSyncDTO;
                            if(unresolvedDTO!=null)
                            {
                                if (unresolvedDTO.LocalChanges != null) {
                                    foreach (var localChangeDTO in unresolvedDTO.LocalChanges) {
                                        if (AddToList(localChangeDTO)) {
                                            if (!result.Contains(localChangeDTO.Path)) {
                                                result.Add(localChangeDTO.Path);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        }
                        case PCTreeItemType.LOCALCHANGE: {
                            LocalChangeSyncDTO localChangeDTO = item.Handle as LocalChangeSyncDTO;
                            if (localChangeDTO != null) {
                                if (AddToList(localChangeDTO) && !result.Contains(localChangeDTO.Path)) {
                                    result.Add(localChangeDTO.Path);
                                }
                            }
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the outgoing or suspended change set tree items that have a comment.
        /// If given item has none it will return an empty list.
        /// Result may include duplicates.
        /// </summary>
        /// <returns></returns>
        public static List<PCTreeItem> GetChangesWithEditableComments(PCTreeItem treeitem) {
            // Walks fixed depths below the row, one level per case, collecting outgoing and
            // suspended change sets that have a comment, including change sets inside outgoing
            // baselines.
            List<PCTreeItem> comments = new List<PCTreeItem>();
            switch (treeitem.Type) {
                case PCTreeItemType.WORKSPACE:
                    foreach (var node in treeitem.SubItems) {
                        if (node.Type == PCTreeItemType.COMPONENT) {
                            foreach (var subnode in node.SubItems) {
                                if (subnode.Type == PCTreeItemType.SUSPENDED || subnode.Type == PCTreeItemType.OUTGOING) {
                                    foreach (var cnode in subnode.SubItems) {
                                        if (cnode.Type == PCTreeItemType.SUSPENDED_CHANGESET || cnode.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                                            ChangeSetSyncDTO cSyncDTO = cnode.Handle as ChangeSetSyncDTO;
                                            if (cSyncDTO != null && !string.IsNullOrEmpty(cSyncDTO.ChangeSetComment)) {
                                                comments.Add(cnode);
                                            }
                                        } else if (cnode.Type == PCTreeItemType.OUTGOING_BASELINE) {
                                            foreach (PCTreeItem cSetItem in cnode) {
                                                ChangeSetSyncDTO cSyncDTO = cSetItem.Handle as ChangeSetSyncDTO;
                                                if (cSyncDTO != null && !string.IsNullOrEmpty(cSyncDTO.ChangeSetComment)) {
                                                    comments.Add(cSetItem);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case PCTreeItemType.COMPONENT:
                    foreach (var node in treeitem.SubItems) {
                        if (node.Type == PCTreeItemType.OUTGOING || node.Type == PCTreeItemType.SUSPENDED) {
                            foreach (var subnode in node.SubItems) {
                                if (subnode.Type == PCTreeItemType.SUSPENDED_CHANGESET || subnode.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                                    ChangeSetSyncDTO cSyncDTO = subnode.Handle as ChangeSetSyncDTO;
                                    if (cSyncDTO != null && !string.IsNullOrEmpty(cSyncDTO.ChangeSetComment)) {
                                        comments.Add(subnode);
                                    }
                                } else if (subnode.Type == PCTreeItemType.OUTGOING_BASELINE) {
                                    foreach (PCTreeItem cSetItem in subnode) {
                                        ChangeSetSyncDTO cSyncDTO = cSetItem.Handle as ChangeSetSyncDTO;
                                        if (cSyncDTO != null && !string.IsNullOrEmpty(cSyncDTO.ChangeSetComment)) {
                                            comments.Add(cSetItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case PCTreeItemType.OUTGOING:
                case PCTreeItemType.SUSPENDED:
                    foreach (var node in treeitem.SubItems) {
                        if (node.Type == PCTreeItemType.SUSPENDED_CHANGESET || node.Type == PCTreeItemType.OUTGOING_CHANGESET) {
                            ChangeSetSyncDTO cSyncDTO = node.Handle as ChangeSetSyncDTO;
                            if (cSyncDTO != null && !string.IsNullOrEmpty(cSyncDTO.ChangeSetComment)) {
                                comments.Add(node);
                            }
                        } else if (node.Type == PCTreeItemType.OUTGOING_BASELINE) {
                            foreach (PCTreeItem cSetItem in node) {
                                ChangeSetSyncDTO cSyncDTO = cSetItem.Handle as ChangeSetSyncDTO;
                                if (cSyncDTO != null && !string.IsNullOrEmpty(cSyncDTO.ChangeSetComment)) {
                                    comments.Add(cSetItem);
                                }
                            }
                        }
                    }
                    break;
                case PCTreeItemType.OUTGOING_BASELINE:
                    foreach (PCTreeItem cSetItem in treeitem) {
                        ChangeSetSyncDTO cSyncDTO = cSetItem.Handle as ChangeSetSyncDTO;
                        if (cSyncDTO != null && !string.IsNullOrEmpty(cSyncDTO.ChangeSetComment)) {
                            comments.Add(cSetItem);
                        }
                    }
                    break;
                case PCTreeItemType.OUTGOING_CHANGESET:
                case PCTreeItemType.SUSPENDED_CHANGESET:
                    ChangeSetSyncDTO cSyncDTO1 = treeitem.Handle as ChangeSetSyncDTO;
                    if (cSyncDTO1 != null && !string.IsNullOrEmpty(cSyncDTO1.ChangeSetComment)) {
                        comments.Add(treeitem);
                    }
                    break;
            }
            return comments;
        }
        #endregion
        #region Private helper functions
        
        /// <summary>
        /// Uses exact type checks, so subclasses of these DTOs are not accepted. A repository
        /// change qualifies when it is a modified file. A local change qualifies when it is a file
        /// that is neither added nor deleted and whose path equals its original path, meaning it
        /// was not moved. Example: an edited, unmoved file qualifies; a renamed one does not.
        /// </summary>
        private static bool AddToList(object syncDTO) {
            if (syncDTO.GetType() == typeof(ChangeSyncDTO)) {
                ChangeSyncDTO changeDTO = syncDTO as ChangeSyncDTO;
                if (changeDTO != null) {
                    if (FilesystemClient.IsFile(changeDTO))
                    {
                        if (changeDTO.ModifyType) {
                            return true;
                        }
                    }
                }
            } else if (syncDTO.GetType() == typeof(LocalChangeSyncDTO)) {
                LocalChangeSyncDTO lChangeDTO = syncDTO as LocalChangeSyncDTO;
                if (lChangeDTO != null) {
                    if (FilesystemClient.IsFile(lChangeDTO) && !lChangeDTO.AdditionType && !lChangeDTO.DeletionType && lChangeDTO.Path == lChangeDTO.OriginalPath) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Patch change rows therefore get a null Decorator2.
        /// </summary>
        private static String GetPatchDecorator(ChangeSyncDTO changeDTO) {
            return null;
        }

        /// <summary>
        /// A change counts as merged when it carries a last merge state.
        /// </summary>
        private static bool HasMergeStates(ChangeSyncDTO changeDTO) {
            return changeDTO.LastMergeState != null;
        }

        /// <summary>
        /// Counts merged changes in one folder. The overloads below sum it over a change set's
        /// folders and over a component's outgoing change sets, both after-basis and inside
        /// outgoing baselines.
        /// </summary>
        private static int CountItemsMerged(ChangeFolderSyncDTO changeFolderDTO) {
            int mergeCount = 0;
            if (changeFolderDTO.Changes != null) {
                foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes) {
                    if (HasMergeStates(changeDTO)) {
                        ++mergeCount;
                    }
                }
            }
            return mergeCount;
        }

        private static int CountItemsMerged(ChangeSetSyncDTO changeSetDTO) {
            int mergeCount = 0;
            if (changeSetDTO.Changes != null) {
                foreach (ChangeFolderSyncDTO changeFolderDTO in changeSetDTO.Changes) {
                    mergeCount += CountItemsMerged(changeFolderDTO);
                }
            }
            return mergeCount;
        }

        private static int CountItemsMerged(ComponentSyncDTO componentDTO) {
            int mergeCount = 0;
            if (componentDTO.OutgoingChangeSetsAfterBasis != null) {
                foreach (ChangeSetSyncDTO changeSetDTO in componentDTO.OutgoingChangeSetsAfterBasis) {
                    mergeCount += CountItemsMerged(changeSetDTO);
                }
            }
            if (componentDTO.OutgoingBaselines != null) {
                foreach (BaselineSyncDTO baselineDTO  in componentDTO.OutgoingBaselines) {
                    if (baselineDTO.ChangeSets != null) {
                        foreach (var changeSetDTO in baselineDTO.ChangeSets) {
                            mergeCount += CountItemsMerged(changeSetDTO);
                        }
                    }
                }
            }
            return mergeCount;
        }

        /// <summary>
        /// A single change gets the plain merged text. The counted overloads below return null for
        /// zero and otherwise, for example, MergedCountDecorator(4) for four merged changes.
        /// </summary>
        private static String GetMergedDecorator(ChangeSyncDTO changeDTO) {
            if (!HasMergeStates(changeDTO)) {
                return null;
            }
            return FilesystemUILibraryResources.MergedDecorator;
        }
        
        private static String GetMergedDecorator(ChangeFolderSyncDTO changeFolderDTO) {
            int mergeCount = CountItemsMerged(changeFolderDTO);
            if (mergeCount <= 0) {
                return null;
            }
            return string.Format(FilesystemUILibraryResources.MergedCountDecorator, mergeCount);
        }

        private static String GetMergedDecorator(ChangeSetSyncDTO changeSetDTO) {
            int mergeCount = CountItemsMerged(changeSetDTO);
            if (mergeCount <= 0) {
                return null;
            }
            return string.Format(FilesystemUILibraryResources.MergedCountDecorator, mergeCount);
        }

        private static String GetMergedDecorator(ComponentSyncDTO componentDTO) {
            int mergeCount = CountItemsMerged(componentDTO);
            if (mergeCount <= 0) {
                return null;
            }
            return string.Format(FilesystemUILibraryResources.MergedCountDecorator, mergeCount);
        }

        /// <summary>
        /// Single-group form of the core UpdateChildren.
        /// </summary>
        private static PCTreeItem[] UpdateChildren(PCTreeItem parent, object[] dtos, bool expandedDefault) {
            return UpdateChildren(parent, new Object[][] { dtos }, expandedDefault);
        }

        /// <summary>
        /// Two-group form: children of the first group come before those of the second.
        /// </summary>
        private static PCTreeItem[] UpdateChildren(PCTreeItem parent, object[] dtos1, object[] dtos2, bool expandedDefault) {
            return UpdateChildren(parent, new Object[][] { dtos1, dtos2 }, expandedDefault);
        }

        /// <summary>
        /// Maps the parent's current children by handle id and returns, in DTO order, one item per
        /// visible DTO. The old item with the same id is reused when there is one, otherwise a new
        /// item with the given expansion. Each gets the new DTO as its handle. The parent's own
        /// children are not touched, which is why callers Clear and re-add. Example: old [A(3),
        /// B(8)] and new [x(8), y(11)] give [B with handle x, new item with handle y].
        /// </summary>
        private static PCTreeItem[] UpdateChildren(PCTreeItem parent, object[][] dtos, bool expandedDefault) {
            PCTreeItem[] oldItems = new PCTreeItem[parent.Count];
            parent.CopyTo(oldItems, 0);
            Dictionary<int, PCTreeItem> oldIds = CreateId2TreeItemMap(oldItems);
            int inLen = 0;
            //  if dtos is a super set of whats visible after prefiltering, set of items to be populated should only contain visible entries to be populated onto UI.
            foreach (object[] dto in dtos) {
                // The total length is an upper bound; filtered DTOs shrink the final array below.
                inLen += dto != null ? dto.Length : 0;
            }
            PCTreeItem[] children = new PCTreeItem[inLen];
            int outputIndex = 0;
            foreach (object[] newChildArray in dtos) {
                if (newChildArray != null) {
                    foreach (object newChild in newChildArray) {
                        int id = GetId(newChild);
                        if (showItemAfterFilter(newChild)) {
                            PCTreeItem item;
                            // Ids of 0 are never in the map, so DTOs that GetId does not recognise
                            // always get a fresh item. Two new DTOs with the same id receive the
                            // same reused item, and the later handle wins.
                            if (!oldIds.TryGetValue(id, out item)) {
                                item = new PCTreeItem();
                                item.Expanded = expandedDefault;
                            }
                            item.Handle = newChild;
                            children[outputIndex] = item;
                            outputIndex++;
                        }
                    }
                }
            }
            PCTreeItem[] result = new PCTreeItem[outputIndex];
            Array.Copy(children, result, outputIndex);
            return result;
        }

        /// <summary>
        /// With filtering off every item shows; with it on, only items the filter does not match.
        /// </summary>
        private static bool showItemAfterFilter(object dto) {
            // if filters are off, show all,  if filters are on only show non-filtered items
            return !FilterItem.isFilterOn || !FilterItem.DoesFilterMatchItem(dto);
        }

        /// <summary>
        /// Public for generic testing purposes
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static Dictionary<int, PCTreeItem> CreateId2TreeItemMap(PCTreeItem[] items) {
            // Handles with id 0 (null or an unrecognised type) are left out; for a repeated id the
            // later item wins.
            Dictionary<int, PCTreeItem> result = new Dictionary<int, PCTreeItem>();
            foreach (PCTreeItem item in items) {
                int id = GetId(item.Handle);
                if (id != 0) {
                    result[id] = item;
                }
            }
            return result;
        }

        /// <summary>
        /// Type tests run in this order, so a DTO matching more than one type test takes the first
        /// match. OSLC links have no Id, so the hash code of TargetUri stands in; links to the same
        /// URI get the same id.
        /// </summary>
        public static int GetId(object syncDto) {
            if (syncDto == null) {
                return 0;
            }
            if (syncDto is ConflictSyncDTO) {
                return ((ConflictSyncDTO)syncDto).Id;
            }
            if (syncDto is LocalConflictSyncDTO) {
                return ((LocalConflictSyncDTO)syncDto).Id;
            }
            if (syncDto is UnresolvedFolderSyncDTO) {
                return ((UnresolvedFolderSyncDTO)syncDto).Id;
            }
            if (syncDto is LocalChangeSyncDTO) {
                return ((LocalChangeSyncDTO)syncDto).Id;
            }
            if (syncDto is WorkItemSyncDTO) {
                return ((WorkItemSyncDTO)syncDto).Id;
            }
            if (syncDto is ChangeSyncDTO) {
                return ((ChangeSyncDTO)syncDto).Id;
            }
            if (syncDto is ChangeFolderSyncDTO) {
                return ((ChangeFolderSyncDTO)syncDto).Id;
            }
            if (syncDto is ChangeSetSyncDTO) {
                return ((ChangeSetSyncDTO)syncDto).Id;
            }
            if (syncDto is BaselineSyncDTO) {
                return ((BaselineSyncDTO)syncDto).Id;
            }
            if (syncDto is ComponentSyncDTO) {
                return ((ComponentSyncDTO)syncDto).Id;
            }
            if (syncDto is SubComponentSyncDTO)
            {
                return ((SubComponentSyncDTO)syncDto).Id;
            }
            if (syncDto is WorkspaceSyncDTO) {
                return ((WorkspaceSyncDTO)syncDto).Id;
            }
            if (syncDto is SyncViewDTO) {
                return ((SyncViewDTO)syncDto).Id;
            }
            if (syncDto is OslcLinkDTO) {
                return ((OslcLinkDTO)syncDto).TargetUri.GetHashCode();
            }
            return 0;
        }

        /// <summary>
        /// Useful mostly in OUTGOING_COMPONENT and INCOMING_COMPONENT type components
        /// Returns the child PCTreeItem that matches the given PCTreeItemType
        /// Creates a new PCTreeItem with no attributes if not found.
        /// </summary>
        public static PCTreeItem UpdateChildren(PCTreeItem component, PCTreeItemType type) {
            // Returns the first direct child of the given type, or a new unattached item with no
            // attributes; the caller fills and attaches it.
            PCTreeItem changesets = null;
            foreach (PCTreeItem node in component) {
                if (node.Type == type) {
                    changesets = node; // take the first one we can find
                    break;
                }
            }
            if (changesets == null) {
                changesets = new PCTreeItem(); // Null attributes to begin with
            }
            return changesets;
        }

        /// <summary>
        /// Useful mostly in OUTGOING_COMPONENT and INCOMING_COMPONENT type components
        /// Returns the child PCTreeItem that matches the given PCTreeItemType
        /// Creates a new PCTreeItem with no attributes if not found.
        /// </summary>
        public static PCTreeItem UpdateChildren(PCTreeItem[] items, PCTreeItemType type) {
            // Array form used by the Make*Node helpers on the snapshot taken before the component
            // was cleared.
            PCTreeItem changesets = null;
            foreach (PCTreeItem node in items) {
                if (node.Type == type) {
                    changesets = node; // take the first one we can find
                    break;
                }
            }
            if (changesets == null) {
                changesets = new PCTreeItem(); // Null attributes to begin with
            }
            return changesets;
        }

        /// <summary>
        /// index is 0 when no child matches, so callers must check the returned bool.
        /// </summary>
        private static bool HasChildOfType(PCTreeItem parent, PCTreeItemType type, out int index) {
            index = 0;
            for (int i = 0; i < parent.Count; i++) {
                if (parent[i].Type == type) {
                    index = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first over all descendants; the starting item itself is not checked.
        /// </summary>
        private static void GetMultipleSelected(PCTreeItem item, List<PCTreeItem> selected) {
            foreach(PCTreeItem child in item) {
                if (child.Selected) {
                    selected.Add(child);
                }
                GetMultipleSelected(child, selected);
            }
        }

        /// <summary>
        /// Returns false when any argument is null, otherwise asks PortsUtil with the workspace's
        /// repository URL, workspace id and component id.
        /// </summary>
        private static bool IsPortOutputChangeSet(ChangeSetSyncDTO changeSetDto, ComponentSyncDTO componentSyncDto, WorkspaceSyncDTO workspaceSyncDto) {
            if (changeSetDto == null || componentSyncDto == null || workspaceSyncDto == null) {
                return false;
            }
            return PortsUtil.IsPortOutputChangeSet(changeSetDto, workspaceSyncDto.RepositoryUrl, workspaceSyncDto.WorkspaceItemId, componentSyncDto.ComponentItemId);
        }
        #endregion
        #region View and CFA only tree creation

        /// <summary>
        /// Builds a plain workspace-and-component tree with no decorations, glyphs or filtering.
        /// Components are listed once per ComponentItemId, and each component's Parent is its
        /// workspace item.
        /// </summary>
        public static PCTreeItem GetComponentOnlyTree(SyncViewDTO syncDto) {
            PCTreeItem treeRoot = new PCTreeItem();
            if (syncDto != null) {
                WorkspaceSyncDTO[] wsDtos = syncDto.Workspaces;
                if (syncDto.Workspaces != null && syncDto.Workspaces.Length != 0) {
                    foreach (var wsDTO in wsDtos) {
                        if (wsDTO != null) {
                            PCTreeItem repoTreeItem = GetComponentListForWorkspace(wsDTO);
                            repoTreeItem.Name = wsDTO.WorkspaceName;
                            repoTreeItem.Icon = wsDTO.IsStream ? @"images\stream_obj.gif" : @"images\workspace_obj.gif";
                            repoTreeItem.Handle = wsDTO;
                            repoTreeItem.Type = PCTreeItemType.WORKSPACE;
                            treeRoot.Add(repoTreeItem);
                        }
                    }
                }
            }
            return treeRoot;
        }

        private static PCTreeItem GetComponentListForWorkspace(WorkspaceSyncDTO workspace) {
            PCTreeItem wsItem = new PCTreeItem();
            List<string> list = new List<string>();
            if (workspace != null && workspace.Components != null) {
                foreach (var component in workspace.Components) {
                    if (component != null && !list.Contains(component.ComponentItemId)) {
                        list.Add(component.ComponentItemId);
                        PCTreeItem item = new PCTreeItem();
                        item.Name = component.ComponentName;
                        item.Icon = component.Loaded ? @"images\compont_obj.gif" :  @"images\compont_unld_obj.gif";
                        item.Handle = component;
                        item.Type = PCTreeItemType.COMPONENT;
                        // Parent is set by hand here since these items are not built through
                        // Update.
                        item.Parent = wsItem;
                        wsItem.Add(item);
                    }
                }
            }
            return wsItem;
        }
        #endregion
        #region Searching for Custom Filter list items
        /// <summary>
        /// Produces "workspaceItemId:componentItemId" strings for the list's direct children that
        /// are component rows whose Parent is a workspace row with DTO handles. Example: workspace
        /// W1 and component C9 give "W1:C9". Other children are skipped.
        /// </summary>
        internal static String[] GetCustomFilterComponents(PCTreeItem currentFilterList) {
            List<String> compIdData = new List<string>();
            if (currentFilterList != null) {
                foreach (PCTreeItem item in currentFilterList) {
                    if (item != null && item.Parent != null && item.Type == PCTreeItemType.COMPONENT
                        && item.Parent.Type == PCTreeItemType.WORKSPACE && item.Parent.Handle != null 
                        && item.Handle!=null && item.Parent.Handle is WorkspaceSyncDTO 
                        && item.Handle is ComponentSyncDTO) {

                        string workspaceItemId = (item.Parent.Handle as WorkspaceSyncDTO).WorkspaceItemId;
                        string componentItemId = (item.Handle as ComponentSyncDTO).ComponentItemId;
                        string wsAndcompId = workspaceItemId + ":" + componentItemId;
                        compIdData.Add(wsAndcompId);
                    }
                }
            }
            return compIdData.ToArray();
        }
        #endregion
    }
}
