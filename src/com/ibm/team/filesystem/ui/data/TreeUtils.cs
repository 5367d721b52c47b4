/*
 * Builds and fills a tree of ChangesetTreeItem nodes from sync DTOs that a
 * RawChangeSetDataProvider fetches from the repository. Components are loaded first, either as a
 * flat list or, when the hierarchy preference is on and the container is a workspace or baseline
 * set, as root-to-component branches that are merged into shared trees. Later calls expand a
 * component into its change sets and baselines, a baseline into change sets, and a change set into
 * subcomponents, folders, files, symlinks and port sources. Component, folder and file builders
 * append to the given parent node, or to the top-level collection when parent is null, and add an
 * UnresolvedChildrenPlaceholderItem to any node whose children are loaded on a later expansion. A
 * per-call map keyed by versionable item ID folds the separate move and content changes of one
 * file or symlink into a single node.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace com.ibm.team.filesystem.ui.data
{
	/// <summary>
	/// Holds no instance state; its only fields are the three static change-type codes at the
	/// bottom, which travel from component loading into SetComponentOverlay and the hierarchy
	/// branches.
	/// </summary>
	public class TreeUtils
	{
        /// <summary>
        /// Returns null in two cases: when nothing is selected, and when the selected item yields
        /// no ChangeSyncDTO through FindHandleOfType. Otherwise the returned Arguments wraps that
        /// DTO and carries the repository URL, the workspace ID, and the selected item's change set
        /// and component IDs.
        /// </summary>
        public static Arguments getArguments(ChangesetTreeItem selectedItem, string repositoryURL, string workspaceID)
		{
            // Stays null when selectedItem is null, so callers cannot tell "no selection" apart
            // from "no change handle" by the return value alone.
            Arguments a = null;

            if (selectedItem != null)
            {
                // The ChangeSyncDTO found here is the only thing passed to the Arguments
                // constructor; the remaining values are copied onto public fields afterwards.
                ChangeSyncDTO folder = selectedItem.FindHandleOfType<ChangeSyncDTO>();

                if (folder == null)
                {
                    return null;
                }

                a = new Arguments(folder);
                a.repositoryURL = repositoryURL;
                a.workspaceID = workspaceID;
                a.changesetID = selectedItem.ChangeSetID;
                a.componentID = selectedItem.ComponentID;
            }

            return a;
		}

        /// <summary>
        /// Gets all the components which are outgoing or incoming depending on the underlying provider. 
        /// If the component hierarchy preference is set, get components as hierarchy, else get as a list.
        /// </summary>
        /// <param name="_changesetCollection">All nodes parsed using provider is added to changeset collection.</param>
        /// <param name="parent">Parent node</param>
        /// <param name="rDP">Provider class to get data from the repository.</param>
        /// <param name="containerItemId">Item ID for a shared item. This could be a baseline set or workspace for which the program will search all the components in the hierarchy.</param>
        /// <param name="containerItemType">Item type. Valid types are Workspace and BaselineSet</param>
        /// <param name="workspaceItemId">If the container itself is the workspace, this parameter would be the same as containerItemId.</param>
        /// <param name="monitor"></param>
        public static void GetComponents(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, RawChangeSetDataProvider rDP,
                                         string containerItemId, string containerItemType, string workspaceItemId, IProgressMonitor monitor)
        {
            // Splits 100 units of work: 50 for fetching the component sync DTO and 50 for building
            // nodes from it. BeginWork returns the monitor that the finally block later closes,
            // which is why the parameter is reassigned.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.ComputingComponents, 100);
            // One request yields the added, changed and removed component ID lists that both the
            // list and the hierarchy builders walk.
            CESyncDTO compDto = rDP.GetComponents(new SubProgressMonitor(monitor, 50));
            
            try
            {
                // The hierarchy view needs both the user preference and a container ID; if either
                // is missing the components are shown as a flat list under the workspace.
                if (ScmPreferences.Instance.ShowComponentHierarchyInPC &&
                    containerItemId != null)
                {
                    // Container types are matched ordinally while ignoring case, so "workspace" or
                    // "BASELINESET" select the hierarchy path as well.
                    if (containerItemType.Equals("Workspace", StringComparison.OrdinalIgnoreCase) ||
                        containerItemType.Equals("BaselineSet", StringComparison.OrdinalIgnoreCase))
                    {
                        GetComponentsAsHierarchy(_changesetCollection, parent, rDP, compDto, containerItemId, containerItemType, new SubProgressMonitor(monitor, 50));
                    }
                    else
                    {
                        // Any other container type, although a container ID is present, falls back
                        // to the flat list keyed by workspaceItemId.
                        GetComponentsAsList(_changesetCollection, parent, rDP, compDto, workspaceItemId, new SubProgressMonitor(monitor, 50));
                    }
                }
                else
                {
                    // Taken when the preference is off or no container ID was supplied.
                    GetComponentsAsList(_changesetCollection, parent, rDP, compDto, workspaceItemId, new SubProgressMonitor(monitor, 50));
                }
            }
            finally
            {
                // Runs even when building the nodes throws, so the progress monitor is always
                // closed once the try block starts.
                monitor.Done();
            }
        }

        /// <summary>
        /// Sometimes we don't want to show the component hierarchy (i.e. when error pops up while trying to retrieve hiararchy).  
        /// This returns the workspace and all its incoming or outgoing components as a list without the hierarchy.
        /// </summary>
        /// <param name="_changesetCollection"></param>
        /// <param name="parent"></param>
        /// <param name="rDP"></param>
        /// <param name="dto"></param>
        /// <param name="workspaceItemId"></param>
        /// <param name="monitor"></param>
        public static void GetComponentsAsList(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, RawChangeSetDataProvider rDP, CESyncDTO dto, string workspaceItemId, IProgressMonitor monitor)
        {
            // Resolves every component name in one call, using the added, changed and removed IDs
            // joined by GetComponentItemIds; a null dto yields an empty ID array. Components
            // missing from the returned map later get the unresolved-path label in
            // LoadComponentData.
            IDictionary<string, string> componentHandleToNameMap =
                    rDP.GetComponentNames(new SubProgressMonitor(monitor, 50), GetComponentItemIds(dto), false, false);

            if (dto != null)
            {
                // Totals the components over all three lists so that each component gets an equal
                // share of a 400-unit progress budget.
                var count = 0;
                if (dto.AddedComponents != null)
                {
                    count += dto.AddedComponents.Length;
                }
                if (dto.ChangedComponents != null)
                {
                    count += dto.ChangedComponents.Length;
                }
                if (dto.RemovedComponents != null)
                {
                    count += dto.RemovedComponents.Length;
                }

                // Example: 3 added, 4 changed and 1 removed gives count 8, so each
                // LoadComponentData call gets a sub-monitor of 400 / 8 = 50 units. Integer
                // division means more than 400 components give 0 units each.
                if (count > 0)
                {
                    count = 400 / count;
                }
                else
                {
                    // No components at all: the share falls back to 1, and none of the loops below
                    // run anyway.
                    count = 1;
                }

                // Lists are walked in the fixed order added, changed, removed, and each ID must
                // pass the provider's ShouldIncludeComponent filter before a node is made.
                if (dto.AddedComponents != null)
                {
                    foreach (String itemId in dto.AddedComponents)
                    {
                        // Components rejected by the provider are skipped silently and get no
                        // node.
                        if (rDP.ShouldIncludeComponent(itemId))
                        {
                            LoadComponentData(_changesetCollection, parent, componentHandleToNameMap, itemId, ADD_TYPE, rDP.IsIncoming, workspaceItemId, new SubProgressMonitor(monitor, count));
                        }
                    }
                }
                // A changed component passes CHANGE_TYPE, which SetComponentOverlay ignores, so a
                // changed component node shows no add or remove overlay.
                if (dto.ChangedComponents != null)
                {
                    foreach (String itemId in dto.ChangedComponents)
                    {
                        if (rDP.ShouldIncludeComponent(itemId))
                        {
                            LoadComponentData(_changesetCollection, parent, componentHandleToNameMap, itemId, CHANGE_TYPE, rDP.IsIncoming, workspaceItemId, new SubProgressMonitor(monitor, count));
                        }
                    }
                }
                // Runs last, so for a component ID found again in the top-level collection the
                // removal overlay replaces an earlier addition overlay.
                if (dto.RemovedComponents != null)
                {
                    foreach (String itemId in dto.RemovedComponents)
                    {
                        if (rDP.ShouldIncludeComponent(itemId))
                        {
                            LoadComponentData(_changesetCollection, parent, componentHandleToNameMap, itemId, REMOVE_TYPE, rDP.IsIncoming, workspaceItemId, new SubProgressMonitor(monitor, count));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets all the Components that are incoming or outgoing (depending on the provider passed in) for the given container item and traverse the hierarchy.
        /// </summary>
        /// <param name="componentContainerItemType">The type of the container item ("Workspace" or "BaselineSet").</param>
        public static void GetComponentsAsHierarchy(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, RawChangeSetDataProvider rDP, CESyncDTO dto,
                                                    string componentContainerItemId, string componentContainerItemType, IProgressMonitor monitor)
        {
            // Collects the root working copies of the container's component hierarchy; the change
            // lists below are then matched against every occurrence inside these trees.
            List<IHierarchicalWorkingCopy> subTreeRoots = new List<IHierarchicalWorkingCopy>();
            // The repository is looked up by the provider's URL; its connection info and the
            // repository object itself feed both hierarchy fetches.
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(rDP.RepositoryURL);
            // A baseline set costs 80 progress units for its hierarchy fetch, after which
            // BaselineHierarchyUtil turns the baseline DTOs into hierarchical working copies.
            if (componentContainerItemType.Equals("BaselineSet", StringComparison.OrdinalIgnoreCase))
            {
                // Get the baseline set
                BaselineDTO[] baselinesDTO = FilesystemClient.DefaultInstance.GetBaselineSetHierarchyResult(repo.ConnectionInfo.RepositoryURI, componentContainerItemId,
                                                                                                            new SubProgressMonitor(monitor, 80));
                // Convert that to tree
                subTreeRoots.AddRange(com.ibm.team.scm.ui.util.BaselineHierarchyUtil.CreateBaselineHierarchy(repo, baselinesDTO));
            }
            else if (componentContainerItemType.Equals("Workspace", StringComparison.OrdinalIgnoreCase))
            {
                // Filled through the out parameter of the component fetch below and then used
                // together with the component list to build the tree.
                List<ComponentHierarchyDTO> compHierarchy;
                // A workspace needs the workspace object itself (10 units) and its components with
                // hierarchy (80 units) before CreateComponentHierarchy can build the working
                // copies.
                com.ibm.team.scm.Workspace workspace = FilesystemClient.DefaultInstance.GetWorkspace(repo, componentContainerItemId,
                                                                                                    new SubProgressMonitor(monitor, 10));
                // Get all the components contained in the workspace.
                List<WorkspaceComponentDTO> workspaceComponentDTOs =
                    FilesystemClient.DefaultInstance.GetComponentsWithHierarchyForWorkspace(repo, componentContainerItemId, out compHierarchy, new SubProgressMonitor(monitor, 80));
                // Create the sub tree
                subTreeRoots.AddRange(SubcomponentsUtil.CreateComponentHierarchy(repo, workspace, workspaceComponentDTOs, compHierarchy));
            }
            else
            {
                // An unrecognised container type returns without adding any node to the collection
                // or parent.
                return;
            }

            if (dto != null)
            {
                // Each entry is a separate root-to-component chain built from scratch;
                // ConvertBranchListToTree later merges chains that share ancestors.
                List<ChangesetTreeItem> branchList = new List<ChangesetTreeItem>();

                if (dto.AddedComponents != null)
                {
                    foreach (String itemId in dto.AddedComponents)
                    {
                        // A component can sit under several parents in the hierarchy, so every
                        // occurrence found produces its own branch carrying the same change type.
                        IEnumerable<IHierarchicalWorkingCopy> occurrences = SubcomponentsUtil.RecursivelyFindAllOccurencesOfSubcomponent(subTreeRoots, itemId);
                        foreach (IHierarchicalWorkingCopy occurrence in occurrences)
                        {
                            ChangesetTreeItem branch = GetRootToNodePathBranch(occurrence, rDP.IsIncoming, ADD_TYPE);
                            branchList.Add(branch);
                        }
                    }
                }
                // Changed components go through the same branch building as added ones, differing
                // only in the change type passed for the overlay.
                if (dto.ChangedComponents != null)
                {
                    foreach (String itemId in dto.ChangedComponents)
                    {
                        IEnumerable<IHierarchicalWorkingCopy> occurrences = SubcomponentsUtil.RecursivelyFindAllOccurencesOfSubcomponent(subTreeRoots, itemId);
                        foreach (IHierarchicalWorkingCopy occurrence in occurrences)
                        {
                            ChangesetTreeItem branch = GetRootToNodePathBranch(occurrence, rDP.IsIncoming, CHANGE_TYPE);
                            branchList.Add(branch);
                        }
                    }
                }
                // Removed components are matched in the hierarchy the same way; a removed
                // component that no longer occurs in it produces no branch.
                if (dto.RemovedComponents != null)
                {
                    foreach (String itemId in dto.RemovedComponents)
                    {
                        IEnumerable<IHierarchicalWorkingCopy> occurrences = SubcomponentsUtil.RecursivelyFindAllOccurencesOfSubcomponent(subTreeRoots, itemId);
                        foreach (IHierarchicalWorkingCopy occurrence in occurrences)
                        {
                            ChangesetTreeItem branch = GetRootToNodePathBranch(occurrence, rDP.IsIncoming, REMOVE_TYPE);
                            branchList.Add(branch);
                        }
                    }
                }

                // Merging happens only after all three lists are walked, so branches from added,
                // changed and removed components can share ancestor nodes.
                List<ChangesetTreeItem> treeList = ConvertBranchListToTree(branchList);
                foreach (ChangesetTreeItem subTree in treeList)
                {
                    // Merged roots go to the top-level collection when there is no parent,
                    // otherwise they become children of the given parent node.
                    if (parent == null)
                    {
                        _changesetCollection.Add(subTree);
                    }
                    else
                    {
                        parent.Add(subTree);
                    }
                }
            }
        }

        #region Component Hierarchy Helper Methods

        /// <summary>
        /// Gets the path branch between a subcomponent and the root. This branch also includes all of the subcomponents in the subtree
        /// that is rooted at the subcomponent being implied in the change set.
        /// </summary>
        /// <returns></returns>
        private static ChangesetTreeItem GetRootToNodePathBranch(IHierarchicalWorkingCopy occurrence, bool isIncoming, int changeType)
        {
            // Selected component and its children
            ChangesetTreeItem subTree = CreateHierarchyPathBranch(occurrence);
            // Only the occurrence's own node gets the direction flag, overlay and placeholder; the
            // ancestor nodes created above it carry none of these.
            subTree.IsIncoming = isIncoming;
            SetComponentOverlay(subTree, isIncoming, changeType);
            // The placeholder marks where the branch ends; MergeBranchIntoTree relies on it to
            // recognise a leaf and to decide whether an existing node is already a changed
            // component.
            subTree.Add(new UnresolvedChildrenPlaceholderItem(subTree));

            // Get the tree that contains all the path and subcomponents beneath each subcomponent in the path
            ChangesetTreeItem currentNode = subTree;
            // Climbs Parent links to the top ancestor. Example: for an occurrence C inside B
            // inside A, CreateHierarchyPathBranch returns C linked under B under A, and this loop
            // returns A.
            while (currentNode.Parent != null)
            {
                currentNode = currentNode.Parent;
            }

            return currentNode;
        }

        /// <summary>
        /// Creates all of the ancestor nodes along the path of the passed in subcomponent.
        /// </summary>
        /// <returns>
        /// The passed in subcomponent node
        /// </returns>
        private static ChangesetTreeItem CreateHierarchyPathBranch(IHierarchicalWorkingCopy occurrence)
        {
            // Recurses to ParentItem before building this node, so ancestors exist first; a null
            // occurrence ends the recursion and returns null, which leaves the topmost node
            // without a parent. Any working-copy type other than the two handled below leaves
            // subComponentNode null.
            ChangesetTreeItem subComponentNode = null;
            if (occurrence != null)
            {
                // The returned node is the ancestor chain's lowest node, which becomes this node's
                // parent.
                ChangesetTreeItem parentNode = CreateHierarchyPathBranch(occurrence.ParentItem);

                if (occurrence is IHierarchicalComponentWorkingCopy)
                {
                    // A component working copy gives a COMPONENT node named after the working
                    // copy, with its ItemId and no handle.
                    subComponentNode = new ChangesetTreeItem(occurrence.Name,
                                                             parentNode,
                                                             ChangesetTreeItemType.COMPONENT,
                                                             null,
                                                             null,
                                                             occurrence.ItemId);

                    // The ItemId of the component working copy's Parent is stored as
                    // OwningWorkspaceID.
                    subComponentNode.OwningWorkspaceID = (occurrence as IHierarchicalComponentWorkingCopy).Parent.ItemId;
                }
                else if (occurrence is HierarchicalBaselineWorkingCopy)
                {
                    // A baseline working copy also gives a COMPONENT node, but one that carries
                    // the baseline handle, component ID, item ID, numeric ID and baseline name.
                    HierarchicalBaselineWorkingCopy workingCopy = (occurrence as HierarchicalBaselineWorkingCopy);
                    ChangesetTreeItem parentNode2 = parentNode;
                    // The working copy's Id goes through Convert.ToInt32 to obtain the integer the
                    // constructor takes, and its Name becomes the baseline name argument.
                    subComponentNode = new ChangesetTreeItem(workingCopy.ComponentName,
                                                             parentNode2,
                                                             ChangesetTreeItemType.COMPONENT,
                                                             workingCopy.Handle,
                                                             null,
                                                             workingCopy.ComponentId,
                                                             workingCopy.ItemId,
                                                             Convert.ToInt32(workingCopy.Id),
                                                             workingCopy.Name);
                }

                // The topmost node has no parentNode and is not added anywhere here; it is reached
                // later by walking Parent links.
                if (parentNode != null)
                {
                    parentNode.Add(subComponentNode);
                }
            }

            return subComponentNode;
        }

        /// <summary>
        /// Converts a List of branches to a List of branches.  This merges the branches into a single branch when
        /// they share the same path.
        /// </summary>
        /// <param name="branchList"></param>
        /// <returns></returns>
        private static List<ChangesetTreeItem> ConvertBranchListToTree(List<ChangesetTreeItem> branchList)
        {
            // Branches are merged one after another in list order; the first branch seeds the tree
            // and a null list gives an empty result.
            List<ChangesetTreeItem> tree = new List<ChangesetTreeItem>();
            if (branchList != null)
            {
                foreach (ChangesetTreeItem branch in branchList)
                {
                    MergeBranchIntoTree(tree, branch);
                }
            }

            return tree;
        }

        /// <summary>
        /// Takes a collection of branches and merges another branch into that collection.
        /// </summary>
        /// <param name="tree">The tree to merge in the branch into.</param>
        /// <param name="branch">The branch to merge in.</param>
        private static void MergeBranchIntoTree(List<ChangesetTreeItem> tree, ChangesetTreeItem branch)
        {
            // The first branch becomes a root as it is, with no merging needed.
            if (tree.Count == 0)
            {
                tree.Add(branch);
                return;
            }

            // tBranch1 walks down the existing tree while tBranch2 walks down the incoming branch;
            // the walk starts at the existing root whose ItemId equals the incoming root's.
            ChangesetTreeItem tBranch1 = null;
            ChangesetTreeItem tBranch2 = branch;
            foreach (ChangesetTreeItem tBranch in tree)
            {
                if (tBranch.ItemId.Equals(branch.ItemId))
                {
                    tBranch1 = tBranch;
                    break;
                }
            }
            // No existing root shares the incoming root's ItemId, so the branch becomes a new
            // root; this keeps roots unique by ItemId.
            if (tBranch1 == null)
            {
                tree.Add(branch);
                return;
            }

            // Descends while both sides still have children. The incoming branch is a single
            // chain, so its first SubItem is its only one.
            while (tBranch1.Count != 0 && tBranch2.Count != 0)
            {
                // On the first pass both roots match, so this only fires after a step down in
                // which the existing single child differs from the incoming one; the incoming node
                // is then attached as a sibling under the existing parent.
                if (!tBranch1.ItemId.Equals(tBranch2.ItemId))
                {
                    // The branches diverge here. Add the current branch next to the node we are looking at.
                    AddAsSubItem(tBranch1.Parent, tBranch2);
                    break;
                }

                // With exactly one child, the existing node is either a leaf (its child is a
                // placeholder) or a single path that both walkers can follow one level down.
                if (tBranch1.Count == 1)
                {
                    if (tBranch1.SubItems[0] is UnresolvedChildrenPlaceholderItem)
                    {
                        // The existing node is already a changed component with pending children,
                        // so the incoming branch adds nothing new at or below it.
                        break; // We are at a leaf node. Nothing else to do.
                    }
                    else
                    {
                        // Both walkers step down together; the ItemId check at the top of the loop
                        // then decides whether the paths still agree.
                        tBranch1 = tBranch1.SubItems[0];
                        tBranch2 = tBranch2.SubItems[0];
                    }
                }
                else if (tBranch1.Count > 1)
                {
                    // With several existing children, only the incoming side steps down and the
                    // match is sought among all the existing children below.
                    tBranch2 = tBranch2.SubItems[0];
                    // Look to see if any current siblings are the same
                    if (tBranch2 is UnresolvedChildrenPlaceholderItem)
                    {
                        // The incoming branch ends at this existing node, so the node itself is a
                        // changed component; it gets a placeholder at index 0 unless it already
                        // has one, and merging stops.
                        if (!PendingChildrenComputer.HasUnresolvedChildren(tBranch1))
                        {
                            // Add the placeholder as a child node
                            tBranch1.Insert(0, tBranch2);
                        }

                        return; // We are at a leaf node. Nothing else to do.
                    }

                    // Placeholders are skipped during the sibling search because only real nodes
                    // have an ItemId worth matching.
                    bool foundMatch = false;
                    foreach (ChangesetTreeItem sibling in tBranch1.SubItems)
                    {
                        if ((sibling is UnresolvedChildrenPlaceholderItem) == false &&
                            sibling.ItemId.Equals(tBranch2.ItemId))
                        {
                            // Continues the walk inside the matching child; the next loop pass
                            // compares its ItemId with tBranch2's, which holds by construction.
                            tBranch1 = sibling;
                            foundMatch = true;
                            break;
                        }
                    }

                    // The incoming node is new at this level, so its whole remaining chain is
                    // attached under the existing node in one step.
                    if (foundMatch == false)
                    {
                        // Didn't find a match. Add the current branch as a sub item to the tree we are looking at.
                        AddAsSubItem(tBranch1, tBranch2);

                        return;
                    }
                }
            }

            // If the item is a placeholder item and there is not an existing placeholder item, then assume we need to remove the "standalone" branch we are about to merge in.
            if ((tBranch2 is UnresolvedChildrenPlaceholderItem) &&
                (PendingChildrenComputer.HasUnresolvedChildren(tBranch1.Parent) == false))
            {
                // Reached when the incoming branch ended on an existing node that has no
                // placeholder. Example: existing A→B→C merged with incoming A→B(placeholder)
                // leaves tBranch1 on C and tBranch2 on the placeholder, so the existing B must be
                // replaced by the incoming B, which carries the overlay and direction flag.
                ChangesetTreeItem tBranch1Parent = tBranch1.Parent;
                // The placeholder's Handle, cast to ChangesetTreeItem, gives the incoming real
                // component node that takes over the existing node's place.
                ChangesetTreeItem tBranch2RealComponent = tBranch2.Handle as ChangesetTreeItem;

                // SubItems is a copy, so removing from tBranch1Parent while iterating it is safe.
                foreach (ChangesetTreeItem subBranch in tBranch1Parent.SubItems)
                {
                    // Moves every existing child, such as C in the example, under the incoming
                    // component so that no part of the subtree is lost in the swap.
                    AddAsSubItem(tBranch2RealComponent, subBranch);
                    
                    tBranch1Parent.Remove(subBranch);
                }

                // This should release the placeholder.
                if (tBranch1Parent.Parent != null)
                {
                    // The existing node is detached from its parent and the incoming component is
                    // attached in its place.
                    tBranch1Parent.Parent.Remove(tBranch1Parent);
                    tBranch1Parent.Parent.Add(tBranch2RealComponent);
                }
                else
                {
                    // The existing node is a root; because roots stay unique by ItemId, Single
                    // finds exactly one match, which is swapped for the incoming component.
                    tree.Remove(tree.Single(r => r.ItemId == tBranch1Parent.ItemId));
                    tree.Add(tBranch2RealComponent);
                }
            }

            // When the existing node is a leaf (no children, or only a placeholder), the incoming
            // node's children are copied under it. Example: existing B with only a placeholder and
            // incoming B with child D ends with D under the existing B.
            if (tBranch1.Count == 0 || (tBranch1.Count == 1 && tBranch1.SubItems[0] is UnresolvedChildrenPlaceholderItem))
            {
                if (tBranch2.Count > 0)
                {
                    foreach (ChangesetTreeItem subBranch in tBranch2.SubItems)
                    {
                        // We only want to add the unresolved children placeholders if there is not already one there. 
                        if (((subBranch is UnresolvedChildrenPlaceholderItem) == false) || 
                            (PendingChildrenComputer.HasUnresolvedChildren(tBranch1) == false))
                        {
                            // Non-placeholder children are always copied; a placeholder is copied
                            // only when the existing node has none yet, so at most one placeholder
                            // ends up there.
                            AddAsSubItem(tBranch1, subBranch);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets Parent explicitly after Add because the merge logic later walks Parent links, for
        /// example tBranch1.Parent, on moved nodes, and these must point to their new location.
        /// </summary>
        private static void AddAsSubItem(ChangesetTreeItem parentNode, ChangesetTreeItem subItemNode)
        {
            parentNode.Add(subItemNode);
            subItemNode.Parent = parentNode;
        }

        #endregion


        /// <summary>
        /// Gets the Item Ids for all the components in one List.
        /// </summary>
        /// <param name="dto">Represents changed components</param>
        /// <returns>An array of all the outgoing or incoming component Ids</returns>
        private static String[] GetComponentItemIds(CESyncDTO dto)
        {
            // IDs are concatenated in the order added, changed, removed, with duplicates kept; the
            // capacity of 1 is only an initial size.
            List<String> itemIdsList = new List<String>(1);
            if (dto != null)
            {
                if (dto.AddedComponents != null)
                {
                    itemIdsList.AddRange(dto.AddedComponents);
                }
                if (dto.ChangedComponents != null)
                {
                    itemIdsList.AddRange(dto.ChangedComponents);
                }
                if (dto.RemovedComponents != null)
                {
                    itemIdsList.AddRange(dto.RemovedComponents);
                }
            }
         
            return itemIdsList.ToArray();
        }

        /// <summary>
        /// Load the added, updated and changed components in the tree for the selected source/target/workspace/container
        /// </summary>
        private static void LoadComponentData(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, IDictionary<string, string> componentNames,
                                              String componentID, int changeType, bool isIncoming, string workspaceID, IProgressMonitor monitor)
        {
            // Reserves 100 units and closes them in the finally block; the body itself reports no
            // intermediate progress.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.LoadingComponents, 100);
            try
            {
                String componentName;
                // A component absent from the name map is labelled with the UnresolvedPath
                // resource text instead of failing.
                if (!componentNames.TryGetValue(componentID, out componentName))
                {
                    componentName = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.UnresolvedPath;
                }
                ChangesetTreeItem comp;
                bool is_component_new = false;

                // An existing component node is reused only when it sits in the top-level
                // collection; GetComponent does not look inside the parent node.
                comp = GetComponent(_changesetCollection, componentID);
                if (comp == null)
                {
                    // Direction and owning workspace are set only on new nodes; a reused node
                    // keeps its earlier values.
                    comp = new ChangesetTreeItem(componentName, parent, ChangesetTreeItemType.COMPONENT, null, null, componentID);
                    comp.IsIncoming = isIncoming;
                    comp.OwningWorkspaceID = workspaceID;

                    is_component_new = true;
                }
                // Applied to new and reused nodes alike, so a later add or remove call changes the
                // overlay of an existing node, while CHANGE_TYPE leaves it as it was.
                SetComponentOverlay(comp, isIncoming, changeType);

                if (is_component_new)
                {
                    // New nodes go under the parent when one is given, otherwise into the
                    // top-level collection.
                    if (parent == null)
                    {
                        _changesetCollection.Add(comp);
                    }
                    else
                    {
                        parent.Add(comp);
                    }

                    // The placeholder is added only once, to new nodes, so a reused component
                    // never gets a second placeholder.
                    comp.Add(new UnresolvedChildrenPlaceholderItem(comp));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Picks one of four overlay images from direction and change type; CHANGE_TYPE or any
        /// other value leaves Overlay1 untouched.
        /// </summary>
        private static void SetComponentOverlay(ChangesetTreeItem component, bool isInComing, int changeType)
        {
            if (isInComing)
            {
                if (changeType == ADD_TYPE)
                {
                    component.Overlay1 = "images\\inadd_ovr.gif";
                }
                else if (changeType == REMOVE_TYPE)
                {
                    component.Overlay1 = "images\\indel_ovr.gif";
                }
            }
            else
            {
                if (changeType == ADD_TYPE)
                {
                    component.Overlay1 = "images\\outadd_ovr.gif";
                }
                else if (changeType == REMOVE_TYPE)
                {
                    component.Overlay1 = "images\\outdel_ovr.gif";
                }
            }
        }

        /// <summary>
        /// Linear search of the top level only: returns the first COMPONENT node whose ComponentID
        /// matches by case-sensitive string Equals, or null for a null or empty collection.
        /// </summary>
        private static ChangesetTreeItem GetComponent(ChangesetTreeItems collection, String componentID)
        {
            ChangesetTreeItem component = null;

            if (collection != null && collection.Count != 0)
            {
                foreach (ChangesetTreeItem tItem in collection)
                {
                    if (tItem.Type == ChangesetTreeItemType.COMPONENT && tItem.ComponentID.Equals(componentID))
                    {
                        component = tItem;
                        break;
                    }
                }
            }
            return component;
        }

        public static List<ChangesetTreeItem> LoadComponentDataForStructuralView(ChangesetTreeItems _changesetCollection, RawChangeSetDataProvider rDP, String componentID, ChangesetTreeItem componentChangesetTreeItem, IProgressMonitor monitor)
        {
            // The whole monitor, not a sub-monitor, is handed to GetStructuralChanges, and the
            // finally block closes it afterwards.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.LoadingStructuralChanges, 100);
            try
            {
                List<ChangesetTreeItem> nodes = new List<ChangesetTreeItem>();

                com.ibm.team.filesystem.client.rest.parameters.ParmsContext pctx = null;
                // Context parameters are built only when the provider has a context ID; otherwise
                // null goes into the resolve parameters.
                if (rDP.ContextID != null)
                {
                    pctx = ChangeSetExplorerUtil.GetParmsContext(rDP.ContextID, rDP.RepositoryURL, rDP.ContextIDType);
                }
                com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet parmsResolveChangeSet =
                    ChangeSetExplorerUtil.GetParmsResolveChangeSet(pctx, false, true, null);
                ChangeSetSyncDTO dto = rDP.GetStructuralChanges(componentID, parmsResolveChangeSet, monitor);

                ChangeFolderSyncDTO[] changes = dto.Changes;
                bool bHasUnresolvedPaths = false;

                if (changes != null)
                {
                    // Sorts the folder changes by path with culture-sensitive string comparison; a
                    // null path on the left compares as equal, while a null path on the right
                    // sorts before any non-null left path.
                    Array.Sort<ChangeFolderSyncDTO>(changes, delegate (ChangeFolderSyncDTO dto1, ChangeFolderSyncDTO dto2)
                    {
                        return dto1.Path != null ? dto1.Path.CompareTo(dto2.Path) : 0;
                    });

                    // The move map is built from all folders before any folder is populated, so a
                    // file whose move and content changes sit in different folders still collapses
                    // into one node.
                    IDictionary<string, MovedFileInfo> movedFileMap = CreateMovedFileMap(changes);

                    for (int i = 0; i < changes.Length; i++)
                    {
                        // Each call overwrites bHasUnresolvedPaths, so the provider flag is raised
                        // as soon as any folder reports unresolved paths and is never cleared
                        // here.
                        nodes.AddRange(PopulateFolders(_changesetCollection, componentChangesetTreeItem, changes[i], rDP.IsIncoming, dto.ChangeSetItemId, componentID, out bHasUnresolvedPaths, movedFileMap));
                        if (bHasUnresolvedPaths)
                        {
                            rDP.HasUnresolvedPaths = true;
                        }
                    }
                    if (movedFileMap != null)
                    {
                        // The map is only needed during this population, so it is emptied once all
                        // folders are processed.
                        movedFileMap.Clear();
                    }
                }
                return nodes;
            }
            finally
            {
                monitor.Done();
            }
        }

        public static List<ChangesetTreeItem> PopulateChangeSetsAsRelatedNode(ChangesetTreeItems _changesetCollection, RawChangeSetDataProvider rDP, ChangesetTreeItem parent, String componentID, IProgressMonitor monitor)
        {
            // Of 200 units, 50 go to fetching the component and 100 to fetching its change sets.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.LoadingChangeSets, 200);
            try
            {
                List<ChangesetTreeItem> nodes = new List<ChangesetTreeItem>();

                CEComponentSyncDTO fileComp = rDP.GetChangedComponent(componentID, new SubProgressMonitor(monitor, 50));
                // Nothing is added when the component is unknown or lists no change sets; the
                // empty node list is returned.
                if (fileComp != null && fileComp.ChangeSets != null)
                {
                    ChangeSetSyncDTO[] changeSets = rDP.GetChangeSets(fileComp.ChangeSets, rDP.ContextID, rDP.ContextIDType, false, new SubProgressMonitor(monitor, 100));

                    if (changeSets != null)
                    {
                        foreach (ChangeSetSyncDTO dto in changeSets)
                        {
                            // Each change set becomes a group node whose label puts the change
                            // set's display string into the related-change-sets header format, and
                            // which keeps the change set and component IDs.
                            RelatedChangeSetsGroupItem relList 
                                = new RelatedChangeSetsGroupItem(String.Format(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.ChangeSetsRelatedToHeader,
                                        TreeUtils.GetChangeSetDisplayString(dto.AuthorContributorName, TreeUtils.GetWorkItemString(dto), dto.ChangeSetComment)), 
                                                                 dto.ChangeSetItemId, dto.ComponentItemId);
                            
                            nodes.Add(relList);

                            relList.ContextID = rDP.ContextID;
                            relList.ContextIDType = rDP.ContextIDType;
                            // parent is dereferenced without a null check, so callers must pass a
                            // real parent node.
                            parent.Add(relList); // Make the relation change set grouping node sibling of current change set.
                            // The group's related change sets are loaded later, when the
                            // placeholder is expanded.
                            relList.Add(new UnresolvedChildrenPlaceholderItem(relList));
                        }
                    }
                }
                return nodes;
            }
            finally
            {
                monitor.Done();
            }
        }

        public static List<ChangesetTreeItem> PopulateRelatedChangeSets(ChangesetTreeItems treeItemsCollection, RawChangeSetDataProvider rDP, ChangesetTreeItem parent, String changeSetID, String componentID, IProgressMonitor monitor)
        {
            // Same budget as the other change set loaders: 50 units for the component and 100 for
            // the change set fetch.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.LoadingChangeSets, 200);
            try
            {
                List<ChangesetTreeItem> nodes = new List<ChangesetTreeItem>();

                CEComponentSyncDTO fileComp = rDP.GetChangedComponent(componentID, new SubProgressMonitor(monitor, 50));
                if (fileComp != null && fileComp.ChangeSets != null)
                {
                    // Only the single requested change set is fetched, and only if the component
                    // exists and lists change sets at all.
                    ChangeSetSyncDTO[] changeSets = rDP.GetChangeSets(new String[] { changeSetID }, rDP.ContextID, rDP.ContextIDType, false, true, new SubProgressMonitor(monitor, 100));

                    if (changeSets != null)
                    {
                        foreach (ChangeSetSyncDTO dto in changeSets)
                        {
                            string displayString = GetChangeSetDisplayString(dto.AuthorContributorName, GetWorkItemString(dto), dto.ChangeSetComment);

                            // Inaccessible changes add a suffix: 1 uses the singular format, and
                            // for example 3 uses the plural format with the display string and the
                            // count 3.
                            if (dto.InaccessibleChanges > 0)
                            {
                                displayString = (dto.InaccessibleChanges == 1) ? 
                                                String.Format(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.ChangeSetDisplayNameWithInAccesibleChange,
                                                 displayString) :
                                                String.Format(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.ChangeSetDisplayNameWithInAccesibleChanges,
                                                 displayString, dto.InaccessibleChanges);
                            }

                            // Change set nodes carry the DTO as handle along with the change set
                            // and component IDs, and inherit the provider's context.
                            ChangesetTreeItem relChangeSet = new ChangesetTreeItem(displayString, parent, ChangesetTreeItemType.CHANGESET, dto, dto.ChangeSetItemId, dto.ComponentItemId);
                            nodes.Add(relChangeSet);

                            relChangeSet.ContextID = rDP.ContextID;
                            relChangeSet.ContextIDType = rDP.ContextIDType;
                            SetChangeSetGlyph(relChangeSet, dto);

                            parent.Add(relChangeSet); // Make the relation change set grouping node sibling of current change set.
                            relChangeSet.Add(new UnresolvedChildrenPlaceholderItem(relChangeSet));
                        }
                    }
                }
                return nodes;
            }
            finally
            {
                monitor.Done();
            }
        }

        public static List<ChangesetTreeItem> PopulateChangeSetsAndBaselines(ChangesetTreeItems _changesetCollection, RawChangeSetDataProvider rDP, ChangesetTreeItem parent, String componentID, IProgressMonitor monitor)
        {
            // Change sets come first, then baselines. Port source IDs gathered while building
            // change set nodes are fetched in a single extra request afterwards.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.LoadingChangeSets, 200);
            try
            {
                List<ChangesetTreeItem> nodes = new List<ChangesetTreeItem>();
                // Collects, without duplicates, every port source and original port source ID that
                // HasPortInfo finds across all change sets.
                List<String> changeIdsToFetchDetails = new List<string>();

                CEComponentSyncDTO fileComp = rDP.GetChangedComponent(componentID, new SubProgressMonitor(monitor, 50));
                if (fileComp != null && fileComp.ChangeSets != null)
                {
                    ChangeSetSyncDTO[] changeSets = rDP.GetChangeSets(fileComp.ChangeSets, rDP.ContextID, rDP.ContextIDType, false, new SubProgressMonitor(monitor, 100));
                    if (changeSets != null)
                    {
                        foreach (ChangeSetSyncDTO dto in changeSets)
                        {
                            string displayString = GetChangeSetDisplayString(dto.AuthorContributorName, GetWorkItemString(dto), dto.ChangeSetComment);

                            if (dto.InaccessibleChanges > 0)
                            {
                                displayString = (dto.InaccessibleChanges == 1) ? 
                                                String.Format(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.ChangeSetDisplayNameWithInAccesibleChange, displayString) :
                                                String.Format(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.ChangeSetDisplayNameWithInAccesibleChanges, displayString, dto.InaccessibleChanges);
                            }
                            
                            ChangesetTreeItem changeSet = new ChangesetTreeItem(displayString, parent, ChangesetTreeItemType.CHANGESET, dto, dto.ChangeSetItemId, dto.ComponentItemId);

                            nodes.Add(changeSet);

                            changeSet.ContextID = rDP.ContextID;
                            changeSet.ContextIDType = rDP.ContextIDType;
                            SetChangeSetGlyph(changeSet, dto);
                            parent.Add(changeSet);

                            // Check if this should have port information.
                            PortDetails portDetails;
                            // Port details hold only IDs at this point;
                            // UpdatePortDetailInChangeSetTreeItem fills in the fetched DTOs after
                            // the loop.
                            if (HasPortInfo(dto, changeIdsToFetchDetails, out portDetails))
                            {
                                changeSet.HasPortInfo = true;
                                changeSet.PortInfo = portDetails;
                            }

                            changeSet.Add(new UnresolvedChildrenPlaceholderItem(changeSet));
                        }

                        // The extra fetch is skipped when no change set is a port, and the detail
                        // update only touches nodes whose HasPortInfo is set.
                        if (changeIdsToFetchDetails.Count > 0)
                        {
                            ChangeSetSyncDTO[] portChangeSets = rDP.GetChangeSets(changeIdsToFetchDetails.ToArray(), rDP.ContextID, rDP.ContextIDType, 
                                                                    false, new SubProgressMonitor(monitor, 100));
                            UpdatePortDetailInChangeSetTreeItem(nodes, portChangeSets);
                        }
                    }
                }
                if (fileComp != null && fileComp.Baselines != null)
                {
                    // Baselines share 50 units; with 4 baselines each gets 50 / 4 = 12 units by
                    // integer division, and the zero check avoids dividing by zero.
                    int progressMonitorCount = fileComp.Baselines.Length > 0 ? 50 / fileComp.Baselines.Length : 0;
                    foreach (string baselineItemID in fileComp.Baselines)
                    {
                        RawChangeSetDataProvider.BaselineIdName baselineIdName = rDP.GetBaselineIdName(componentID, baselineItemID, new SubProgressMonitor(monitor, progressMonitorCount));
                        // Baseline nodes are labelled "id:name" from the resolved baseline ID and
                        // name, and keep the component and baseline item IDs.
                        ChangesetTreeItem changeSet = new ChangesetTreeItem(String.Format("{0}:{1}", baselineIdName.baselineId, baselineIdName.baselineName), parent,
                                                                            ChangesetTreeItemType.BASELINE, null, null, componentID, baselineItemID, baselineIdName.baselineId, baselineIdName.baselineName);

                        nodes.Add(changeSet);

                        // The baseline's item ID and the context type "baseline" become this
                        // node's context; PopulateChangeSetsUnderBaselines reads parent.ContextID
                        // to fetch the baseline's change sets.
                        changeSet.ContextID = baselineItemID;
                        changeSet.ContextIDType = "baseline";
                        changeSet.IsIncoming = rDP.IsIncoming;
                        parent.Add(changeSet);

                        // adding an ability to add child node under baselines so that child change sets will be under the baseline.
                        changeSet.Add(new UnresolvedChildrenPlaceholderItem(changeSet));
                    }
                }
                return nodes;
            }
            finally
            {
                monitor.Done();
            }
        }

        public static List<ChangesetTreeItem> PopulateChangeSetsUnderBaselines(ChangesetTreeItems _changesetCollection, RawChangeSetDataProvider rDP, ChangesetTreeItem parent, IProgressMonitor monitor)
        {
            // Expects a baseline node built by PopulateChangeSetsAndBaselines as parent; its
            // ContextID is passed to GetBaselines as the baseline to read.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.LoadingChangeSets, 200);
            try
            {
                List<ChangesetTreeItem> nodes = new List<ChangesetTreeItem>();

                CEBaselineSyncDTO fileBaseline = rDP.GetBaselines(parent.ContextID, new SubProgressMonitor(monitor, 50));
                if (fileBaseline != null)
                {
                    if (fileBaseline.ChangeSets != null)
                    {
                        // The fetch itself uses the provider's context, while the nodes below
                        // inherit the baseline parent's context instead.
                        ChangeSetSyncDTO[] changeSets = rDP.GetChangeSets(fileBaseline.ChangeSets, rDP.ContextID, rDP.ContextIDType, false, new SubProgressMonitor(monitor, 100));

                        if (changeSets != null)
                        {
                            foreach (ChangeSetSyncDTO dto in changeSets)
                            {
                                // Unlike the other change set loaders, no inaccessible-change
                                // suffix is added to these labels.
                                ChangesetTreeItem changeSet = new ChangesetTreeItem(GetChangeSetDisplayString(dto.AuthorContributorName,
                                                                        TreeUtils.GetWorkItemString(dto), dto.ChangeSetComment), parent, ChangesetTreeItemType.CHANGESET,
                                                                        dto, dto.ChangeSetItemId, dto.ComponentItemId);

                                nodes.Add(changeSet);

                                changeSet.ContextID = parent.ContextID;
                                changeSet.ContextIDType = parent.ContextIDType;
                                SetChangeSetGlyph(changeSet, dto);
                                parent.Add(changeSet);
                                changeSet.Add(new UnresolvedChildrenPlaceholderItem(changeSet));

                            }
                        }
                    }
                }
                return nodes;
            }
            finally
            {
                monitor.Done();
            }
        }

        public static List<ChangesetTreeItem> LoadChangeSet(ChangesetTreeItems _changesetCollection, 
                                                            RawChangeSetDataProvider rDP, 
                                                            String changeSetID, 
                                                            ChangesetTreeItem changeSetChangesetTreeItem,
                                                            IProgressMonitor monitor)
        {
            // Splits 100 units: 80 for the change set fetch and 20 for resolving subcomponent
            // names.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.LoadingChangeSets, 100);

            try
            {
                List<ChangesetTreeItem> nodes = new List<ChangesetTreeItem>();

                // The change set is fetched in the context stored on its tree node, which may be a
                // baseline context set by PopulateChangeSetsAndBaselines.
                ChangeSetSyncDTO dto = rDP.GetChangeSet(changeSetID, changeSetChangesetTreeItem.ContextID,
                                                        changeSetChangesetTreeItem.ContextIDType, true, true, true, new SubProgressMonitor(monitor, 80));

                // Handle added and removed subcomponents first so that the structural layer will contain the most accurate component information
                nodes.AddRange(PopulateSubComponentChanges(_changesetCollection, changeSetChangesetTreeItem, (dto.SubComponentInfo ?? new SubComponentSyncDTO[0]).Where(s => s.ChangeType == "Addition").Select(s => s.ItemId).ToArray(), (dto.SubComponentInfo ?? new SubComponentSyncDTO[0]).Where(s => s.ChangeType == "Removal").Select(s => s.ItemId).ToArray(), rDP, new SubProgressMonitor(monitor, 20)));

                // Subcomponent nodes are already added at this point, so they come before the
                // folder nodes under the change set; a null SubComponentInfo counts as no
                // subcomponents.
                var filesystemClientChanges = dto.Changes;
                bool bHasUnresolvedPaths = false;
                if (filesystemClientChanges != null)
                {
                    // Built over all folders first for the same reason as in the structural view:
                    // move and content changes of one item may sit in different folders.
                    IDictionary<string, MovedFileInfo> movedFileMap = CreateMovedFileMap(filesystemClientChanges);

                    // Folders are processed in the order the DTO gives them; unlike the structural
                    // view, they are not sorted by path here.
                    for (int i = 0; i < filesystemClientChanges.Length; i++)
                    {
                        ChangeFolderSyncDTO folderChanges = filesystemClientChanges[i];
                        nodes.AddRange(PopulateFolders(_changesetCollection, changeSetChangesetTreeItem, folderChanges, rDP.IsIncoming, 
                                                        dto.ChangeSetItemId, dto.ComponentItemId, out bHasUnresolvedPaths, movedFileMap));
                        if (bHasUnresolvedPaths)
                        {
                            rDP.HasUnresolvedPaths = true;
                        }
                    }
                    if (movedFileMap != null)
                    {
                        movedFileMap.Clear();
                    }
                }

                // Port source nodes are appended last and are only created when the change set
                // node was marked as a port while being loaded.
                if (changeSetChangesetTreeItem.HasPortInfo)
                {
                    nodes.AddRange(CreateNodesForPortSources(changeSetChangesetTreeItem));
                }

                return nodes;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Add the nodes for added and removed subcomponents contained only in this change set. 
        /// </summary>
        /// <param name="_changesetCollection">collection of tree items to be return from the Change Explorer and Change Set Details to be filled in and displayed in UI.</param>
        /// <param name="parent">Parent ChangeSetTreeItem which may be tree root or changeset item node in structural change tree.</param>
        /// <param name="subComponentsAdded">subcomponents added whose details is going to be retrieved</param>
        /// <param name="subComponentsRemoved">subcomponents removed whose details is going to be retrieved</param>
        /// <param name="rDP">Raw data provider</param>
        /// <param name="monitor">Progress Monitor</param>
        /// <returns></returns>
        public static List<ChangesetTreeItem> PopulateSubComponentChanges(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, String[] subComponentsAdded, String[] subComponentsRemoved, RawChangeSetDataProvider rDP, IProgressMonitor monitor)
        {
            // Of the 100 units, all go to the single name lookup below.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.LoadingSubComponents, 100);
            try
            {
                List<ChangesetTreeItem> treeItems = new List<ChangesetTreeItem>();
                // A null list counts as empty, so callers may pass null for either side.
                int addCount = subComponentsAdded == null ? 0 : subComponentsAdded.Length;
                int removeCount = subComponentsRemoved == null ? 0 : subComponentsRemoved.Length;
                int totalCount = addCount + removeCount;
                if (totalCount > 0)
                {
                    // Joins the two lists as added IDs first, then removed IDs. Example: added [a]
                    // and removed [b, c] give [a, b, c], with the removed IDs starting at offset
                    // addCount = 1.
                    String[] allSubComponents = new String[totalCount];
                    if (addCount > 0)
                    {
                        Array.Copy(subComponentsAdded, allSubComponents, subComponentsAdded.Length);
                    }
                    if (removeCount > 0)
                    {
                        Array.Copy(subComponentsRemoved, 0, allSubComponents, addCount, subComponentsRemoved.Length);
                    }
                    // One name lookup covers both lists; an ID missing from the result is treated
                    // as an inaccessible subcomponent.
                    IDictionary<string, string> subComponentHandleToNameMap =
                        rDP.GetComponentNames(new SubProgressMonitor(monitor, 100), allSubComponents, true, true);

                    for (int i = 0; i < allSubComponents.Length; i++)
                    {
                        String subComponentName;
                        bool isInaccessible = false;
                        String subComponentItemId = allSubComponents[i];
                        if (!subComponentHandleToNameMap.TryGetValue(subComponentItemId, out subComponentName))
                        {
                            // The node is flagged as inaccessible and labelled with the
                            // inaccessible-subcomponent format around its item ID.
                            isInaccessible = true;
                            subComponentName = String.Format(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.InaccessibleSubcomponentLabel, subComponentItemId);
                        }
                        // The decorator text depends on whether the ID occurs in the added list,
                        // so an ID present in both lists is decorated as added both times it
                        // appears.
                        ChangesetTreeItem subComponent = new ChangesetTreeItem(subComponentName + ((subComponentsAdded != null && subComponentsAdded.Contains(subComponentItemId))
                                                                                    ? com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.DecoratorText_SubcomponentAdded
                                                                             : com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.DecoratorText_SubcomponentRemoved), parent,
                                                                               ChangesetTreeItemType.SUB_COMPONENT, null, null, subComponentItemId, isInaccessible);
                        subComponent.IsIncoming = rDP.IsIncoming;
                        // The overlay follows the provider's direction and the same added-list
                        // membership test as the decorator text.
                        if (rDP.IsIncoming)
                        {
                            if (subComponentsAdded != null && subComponentsAdded.Contains(subComponentItemId))
                            {
                                subComponent.Overlay1 = "images\\inadd_ovr.gif";
                            }
                            else
                            {
                                subComponent.Overlay1 = "images\\indel_ovr.gif";
                            }
                        }
                        else
                        {
                            if (subComponentsAdded != null && subComponentsAdded.Contains(subComponentItemId))
                            {
                                subComponent.Overlay1 = "images\\outadd_ovr.gif";
                            }
                            else
                            {
                                subComponent.Overlay1 = "images\\outdel_ovr.gif";
                            }
                        }

                        // Attached under the parent when one is given, otherwise to the top-level
                        // collection; every node is also returned.
                        if (parent != null)
                        {
                            parent.Add(subComponent);
                        }
                        else
                        {
                            _changesetCollection.Add(subComponent);
                        }
                        treeItems.Add(subComponent);
                    }
                }
                return treeItems;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Create the moved file map for change folder.
        /// </summary>
        private static IDictionary<string, MovedFileInfo> CreateMovedFileMap(ICollection<ChangeFolderSyncDTO> changes)
        {
            // Maps a versionable item ID to the MovedFileInfo of its first move change; a null
            // collection gives an empty map.
            IDictionary<string, MovedFileInfo> movedFileMap = new Dictionary<string, MovedFileInfo>(1);

            if (changes == null)
            {
                return movedFileMap;
            }

            foreach (ChangeFolderSyncDTO changeFolder in changes)
            {
                if (changeFolder.Changes == null)
                {
                    continue;
                }

                foreach (ChangeSyncDTO changeDto in changeFolder.Changes)
                {
                    // Files and symlinks whose MoveType is true are recorded; a later move change
                    // for the same item ID is ignored, so the first one wins.
                    if ((FilesystemClient.IsFile(changeDto) || FilesystemClient.IsSymLink(changeDto)) && changeDto.MoveType == true)
                    {
                        if (movedFileMap.ContainsKey(changeDto.VersionableItemId) == true)
                        {
                            continue;
                        }

                        movedFileMap.Add(changeDto.VersionableItemId, new MovedFileInfo(changeDto));
                    }
                    else if (FilesystemClient.IsFile(changeDto) && movedFileMap.ContainsKey(changeDto.VersionableItemId))
                    {
                        MovedFileInfo info = null;
                        movedFileMap.TryGetValue(changeDto.VersionableItemId, out info);
                        if (info != null && changeDto.PathHint != string.Empty)
                        {
                            info.MovedFrom = changeDto.PathHint;
                        }
                    }
                }
            }

            return movedFileMap;
        }
        
        public static List<ChangesetTreeItem> PopulateFolders(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, ChangeFolderSyncDTO cfsDTO, bool isIncoming, String associatedChangesetID, String associatedComponentID, out bool hasUnresolvedPaths, IDictionary<string, MovedFileInfo> movedFileMap)
        {
            // A null or empty folder path becomes an empty label.
            String path = cfsDTO.Path;
            ChangesetTreeItem folder = null;

            List<ChangesetTreeItem> nodes = new List<ChangesetTreeItem>();

            if (string.IsNullOrEmpty(path))
            {
                path = string.Empty;
            }

            // The folder node is created with its parent but attached only after PopulateChanges
            // shows that it has at least one child.
            folder = new ChangesetTreeItem(path, parent, ChangesetTreeItemType.FOLDER, cfsDTO);
            SetFolderGlph(folder, isIncoming, cfsDTO.FolderChange);
            // Unresolved paths are detected by the folder path containing the UnresolvedPath
            // resource text, and only count when the folder has changes.
            hasUnresolvedPaths = ((path.Contains(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.UnresolvedPath) && cfsDTO.Changes != null));

            PopulateChanges(_changesetCollection, folder, cfsDTO.Changes, isIncoming, associatedChangesetID, associatedComponentID, movedFileMap);

            // A folder is attached only if at least one child was created. Its changes may all
            // have been merged into move entries.
            if (folder.Count != 0)
            {
                if (parent != null)
                {
                    parent.Add(folder);
                }
                else
                {
                    _changesetCollection.Add(folder);
                }
                nodes.Add(folder);
            }
            return nodes;
        }

        public static void PopulateChanges(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, ChangeSyncDTO[] csDTO, bool isIncoming, String associatedChangesetID, String associatedComponentID, IDictionary<string, MovedFileInfo> movedFileMap)
        {
            // A null change array adds nothing.
            if (csDTO == null)
            {
                return;
            }

            // Sort the changes by name.
            Array.Sort<ChangeSyncDTO>(csDTO, delegate (ChangeSyncDTO dto1, ChangeSyncDTO dto2)
                {
                    return dto1.VersionableName != null ? dto1.VersionableName.CompareTo(dto2.VersionableName) : 0; 
            });


            // Then add the individual elements by item type
            for (int i = 0; i < csDTO.Length; i++)
            {
                // Each change is dispatched by item type in the order file, folder, symlink; a
                // change matching none of these is traced as a warning and gets no node.
                if (FilesystemClient.IsFile(csDTO[i]))
                {
                    PopulateFileChanges(_changesetCollection, parent, csDTO[i], movedFileMap, isIncoming, associatedChangesetID, associatedComponentID);
                }
                else if (FilesystemClient.IsFolder(csDTO[i]))
                {
                    PopulateFolderChanges(_changesetCollection, parent, csDTO[i], isIncoming, associatedChangesetID, associatedComponentID);
                }
                else if (FilesystemClient.IsSymLink(csDTO[i]))
                {
                    PopulateSymLinkChanges(_changesetCollection, parent, csDTO[i], movedFileMap, isIncoming, associatedChangesetID, associatedComponentID);
                }
                else
                {
                    com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, "Change Explorer - Unknown Type Found - " + csDTO[i].VersionableItemType);
                }
            }
        }

        private static void PopulateSymLinkChanges(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, ChangeSyncDTO changeDTO, IDictionary<string, MovedFileInfo> movedFileMap, bool isIncoming, String associatedChangesetID, String associatedComponentID)
        {
            // A symlink change ends in one of three ways: it is merged into a move entry and
            // creates no node, it becomes a moved node, or it becomes a plain or inaccessible
            // node.
            if (changeDTO == null)
            {
                return;
            }
            ChangesetTreeItem f = null;

            MovedFileInfo movedFileInfo = null;
            if (movedFileMap != null)
            {
                // A null map simply means no move merging for this symlink.
                movedFileMap.TryGetValue(changeDTO.VersionableItemId, out movedFileInfo);
            }
            // A non-move change of a moved item only fills the state IDs that the move DTO lacks
            // and records its PathHint as MovedFrom; no node is created for it.
            if (changeDTO.MoveType == false && movedFileInfo != null)
            {
                if (string.IsNullOrEmpty(movedFileInfo.DTO.AfterStateId))
                {
                    movedFileInfo.DTO.AfterStateId = changeDTO.AfterStateId;
                }
                if (string.IsNullOrEmpty(movedFileInfo.DTO.BeforeStateId))
                {
                    movedFileInfo.DTO.BeforeStateId = changeDTO.BeforeStateId;
                }
                if (string.IsNullOrEmpty(movedFileInfo.DTO.LastMergeState))
                {
                    movedFileInfo.DTO.LastMergeState = changeDTO.LastMergeState;
                }
                movedFileInfo.MovedFrom = changeDTO.PathHint;
                return;
            }
            else if (movedFileInfo != null)
            {
                // A move change shows the moved name followed by the moved-from text built from
                // the recorded MovedFrom value.
                f = new ChangesetTreeItem(string.Format("{0} {1}", movedFileInfo.DTO.VersionableName, string.Format(com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.MovedFromResource, movedFileInfo.MovedFrom)),
                                         parent, ChangesetTreeItemType.SYMLINK, movedFileInfo.DTO, associatedChangesetID, associatedComponentID);
            }
            else
            {
                // Changes lacking details are labelled with the InaccessibleChange resource text
                // instead of their name.
                if (changeDTO.MissingDetails)
                {
                    f = new ChangesetTreeItem(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.InaccessibleChange, 
                                             parent, ChangesetTreeItemType.SYMLINK, changeDTO, associatedChangesetID, associatedComponentID);
                }
                else
                {
                    f = new ChangesetTreeItem(changeDTO.VersionableName, parent, ChangesetTreeItemType.SYMLINK, 
                                             changeDTO, associatedChangesetID, associatedComponentID);
                }
            }
            // The glyph uses the change passed in, not the move entry's DTO.
            SetSymLinkGlph(f, isIncoming, changeDTO);
            if (parent != null)
            {
                parent.Add(f);
            }
            else
            {
                _changesetCollection.Add(f);
            }
        }

        /// <summary>
        /// Populate tree operation for a File
        /// </summary>
        public static void PopulateFileChanges(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, ChangeSyncDTO changeDTO, IDictionary<string, MovedFileInfo> movedFileMap, bool isIncoming, String associatedChangesetID, String associatedComponentID)
        {
            // Follows the same three outcomes as PopulateSymLinkChanges, except that a moved file
            // without a recorded MovedFrom shows its own PathHint instead.
            if (changeDTO == null)
            {
                return;
            }
            MovedFileInfo movedFileInfo = null;
            if (movedFileMap != null)
            {
                movedFileMap.TryGetValue(changeDTO.VersionableItemId, out movedFileInfo);
            }
            // The non-move content change of a moved file only completes the move DTO's missing
            // before, after and merge states; the single node built from the move change
            // represents both.
            if (changeDTO.MoveType == false && movedFileInfo != null)
            {
                if (string.IsNullOrEmpty(movedFileInfo.DTO.AfterStateId))
                {
                    movedFileInfo.DTO.AfterStateId = changeDTO.AfterStateId;
                }
                if (string.IsNullOrEmpty(movedFileInfo.DTO.BeforeStateId))
                {
                    movedFileInfo.DTO.BeforeStateId = changeDTO.BeforeStateId;
                }
                if (string.IsNullOrEmpty(movedFileInfo.DTO.LastMergeState))
                {
                    movedFileInfo.DTO.LastMergeState = changeDTO.LastMergeState;
                }
                movedFileInfo.MovedFrom = changeDTO.PathHint;
                return;
            }

            ChangesetTreeItem f;
            if (movedFileInfo != null)
            {
                string displayString = null;
                // The origin comes from MovedFrom when CreateMovedFileMap or an earlier content
                // change recorded one, otherwise from the move change's own PathHint.
                if (!string.IsNullOrEmpty(movedFileInfo.MovedFrom))
                {
                    displayString = string.Format("{0} {1}", movedFileInfo.DTO.VersionableName, string.Format(com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.MovedFromResource, movedFileInfo.MovedFrom));
                }
                else
                {
                    displayString = string.Format("{0} {1}", movedFileInfo.DTO.VersionableName, string.Format(com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.MovedFromResource, changeDTO.PathHint));
                }
                // A moved file node carries the move entry's DTO, which may already hold state IDs
                // merged in from the content change.
                f = new ChangesetTreeItem(displayString,
                                         parent, ChangesetTreeItemType.FILE, movedFileInfo.DTO, associatedChangesetID, associatedComponentID);
            }
            else
            {
                if (changeDTO.MissingDetails)
                {
                    f = new ChangesetTreeItem(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.InaccessibleChange, 
                                             parent, ChangesetTreeItemType.FILE, changeDTO, associatedChangesetID, associatedComponentID);
                }
                else
                {
                    f = new ChangesetTreeItem(changeDTO.VersionableName, parent, ChangesetTreeItemType.FILE, 
                                             changeDTO, associatedChangesetID, associatedComponentID);
                }
            }
            // Files get an overlay in every case; a change that is neither an add nor a delete
            // receives the plain incoming or outgoing overlay.
            SetFileGlph(f, isIncoming, changeDTO);
            
            if (parent != null)
            {
                parent.Add(f);
            }
            else
            {
                _changesetCollection.Add(f);
            }
        }

        /// <summary>
        /// Populate tree operation for a Folder
        /// </summary>
        public static void PopulateFolderChanges(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, ChangeSyncDTO changeDTO, bool isIncoming, String associatedChangesetID, String associatedComponentID)
        {
            // Folder changes use the PathHint as label and take no part in move merging.
            if (changeDTO == null)
            {
                return;
            }
            ChangesetTreeItem folder = new ChangesetTreeItem(changeDTO.PathHint, parent, ChangesetTreeItemType.FOLDER, changeDTO, associatedChangesetID, associatedComponentID);
            SetFolderGlph(folder, isIncoming, changeDTO);
            if (parent != null)
            {
                parent.Add(folder);
            }
            else
            {
                _changesetCollection.Add(folder);
            }
        }

        #region Port Change Sets

        private static List<ChangesetTreeItem> CreateNodesForPortSources(ChangesetTreeItem treeitem)
        {
            // Builds at most two nodes: the port source and, when it is a different change set,
            // the original port source.
            List<ChangesetTreeItem> nodes = new List<ChangesetTreeItem>(2);

            if (treeitem.PortInfo != null)
            {
                ChangeSetSyncDTO dto = treeitem.PortInfo.PortSourceChangeDetail;

                // Port source details are null when the extra fetch did not return that change
                // set, and then no port node is shown.
                if (dto == null)
                {
                    // Nothing to do
                    return nodes; 
                }

                // The port node is built from the fetched DTO and attached directly under the
                // ported change set node.
                ChangesetTreeItem portItem = CreateChangeSetTreeItem(dto, treeitem);
                
                treeitem.Add(portItem);
                nodes.Add(portItem);

                ChangeSetSyncDTO originalDTO = treeitem.PortInfo.OriginalPortSourceChangeDetail;

                // When the original source has the same change set ID as the direct source, a
                // second node is skipped so the same change set is not shown twice.
                if (originalDTO != null && !originalDTO.ChangeSetItemId.Equals(dto.ChangeSetItemId))
                {
                    ChangesetTreeItem portOriginalItem = CreateChangeSetTreeItem(originalDTO, treeitem);
                    
                    treeitem.Add(portOriginalItem);
                    nodes.Add(portOriginalItem);
                }
            }
            return nodes;
        }

        #endregion

        #region General Helper methods

        public static void SetChangeSetGlyph(ChangesetTreeItem changeSet, ChangeSetSyncDTO changeSetDTO)
        {
            // Active change sets use the default icon for the node type; inactive ones use the
            // compchange image.
            changeSet.Icon = changeSetDTO.IsActive ? ChangesetTreeItem.GetDefaultIcon(changeSet.Type) 
                                                                        : "images\\compchange.gif";

            bool hasWorkItems = HasWorkItems(changeSetDTO);
            bool hasOSLCLinks = HasOSLCLinks(changeSetDTO);

            // One linked work item or link gives the single-link overlay; more than one of either
            // kind, or both kinds together, gives the many-links overlay. Example: 1 work item and
            // 0 links gives single; 1 work item and 1 link gives many.
            if (hasWorkItems || hasOSLCLinks)
            {
                if ((hasWorkItems && hasOSLCLinks) || 
                    (hasWorkItems && changeSetDTO.WorkItems.Length > 1) || (hasOSLCLinks && changeSetDTO.OslcLinks.Length > 1))
                {
                    changeSet.Overlay1 = "images\\chng-plus-many_ovr.gif";
                }
                else
                {
                    changeSet.Overlay1 = "images\\chng-plus_ovr.gif";
                }
            }
            else
            {
                // Cleared explicitly, so a node reused with a change set that lost its links does
                // not keep a stale overlay.
                changeSet.Overlay1 = null;
            }
        }

        private static bool HasWorkItems(ChangeSetSyncDTO csDTO)
        {
            // A non-null but empty WorkItems array does not count as having work items.
            return (csDTO != null && (csDTO.WorkItems != null) && csDTO.WorkItems.Length > 0);
        }

        private static bool HasOSLCLinks(ChangeSetSyncDTO csDTO)
        {
            // Same rule as HasWorkItems: a null DTO, null array or empty array counts as no links.
            return ((csDTO != null) && (csDTO.OslcLinks != null) && csDTO.OslcLinks.Length > 0);
        }

        private static void SetFolderGlph(ChangesetTreeItem folder, bool isIncoming, ChangeSyncDTO cfsDTO)
        {
            // Does nothing when either the node or the change is null.
            if ((folder == null) || (cfsDTO == null))
            {
                return;
            }

            if (isIncoming)
            {
                // Only additions and deletions get an overlay, with AddType checked first; a
                // modified folder keeps whatever overlay it already had.
                if (cfsDTO.AddType)
                {
                    folder.Overlay1 = "images\\inadd_ovr.gif";
                }
                else if (cfsDTO.DeleteType)
                {
                    folder.Overlay1 = "images\\indel_ovr.gif";
                }
            }
            else
            {
                if (cfsDTO.AddType)
                {
                    folder.Overlay1 = "images\\outadd_ovr.gif";
                }
                else if (cfsDTO.DeleteType)
                {
                    folder.Overlay1 = "images\\outdel_ovr.gif";
                }
            }
        }

        private static void SetSymLinkGlph(ChangesetTreeItem symLink, bool isIncoming, ChangeSyncDTO cfsDTO)
        {
            // Mirrors SetFolderGlph: symlinks that are neither added nor deleted get no overlay.
            if ((symLink == null) || (cfsDTO == null))
            {
                return;
            }

            if (isIncoming)
            {
                if (cfsDTO.AddType)
                {
                    symLink.Overlay1 = "images\\inadd_ovr.gif";
                }
                else if (cfsDTO.DeleteType)
                {
                    symLink.Overlay1 = "images\\indel_ovr.gif";
                }
            }
            else
            {
                if (cfsDTO.AddType)
                {
                    symLink.Overlay1 = "images\\outadd_ovr.gif";
                }
                else if (cfsDTO.DeleteType)
                {
                    symLink.Overlay1 = "images\\outdel_ovr.gif";
                }
            }
        }

        private static void SetFileGlph(ChangesetTreeItem file, bool isIncoming, ChangeSyncDTO cfsDTO)
        {
            // Unlike folders and symlinks, files always get an overlay, falling back to the plain
            // in or out image for a modification.
            if ((file == null) || (cfsDTO == null))
            {
                return;
            }

            if (isIncoming)
            {
                if (cfsDTO.AddType)
                {
                    file.Overlay1 = "images\\inadd_ovr.gif";
                }
                else if (cfsDTO.DeleteType)
                {
                    file.Overlay1 = "images\\indel_ovr.gif";
                }
                else
                {
                    file.Overlay1 = "images\\in_ovr.gif";
                }
            }
            else
            {
                if (cfsDTO.AddType)
                {
                    file.Overlay1 = "images\\outadd_ovr.gif";
                }
                else if (cfsDTO.DeleteType)
                {
                    file.Overlay1 = "images\\outdel_ovr.gif";
                }
                else
                {
                    file.Overlay1 = "images\\out_ovr.gif";
                }
            }
        }

        public static string GetWorkItemString(ChangeSetSyncDTO dto)
        {
            // The first work item's label wins; only without work items does the first link's
            // resolved description, or failing that its local description, get used. With neither,
            // null is returned.
            if (HasWorkItems(dto))
            {
                return dto.WorkItems[0].Label;
            }
            else if (HasOSLCLinks(dto))
            {
                return dto.OslcLinks[0].ResolvedDescription ?? (dto.OslcLinks[0].LocalDescription ?? null);
            }
            else
            {
                return null;
            }
        }

        public static string GetChangeSetDisplayString(string author, string workItem, string changeset)
        {
            bool noComment = true;
            // Builds "author - workItem - comment", leaving out empty parts. Example: author A, no
            // work item and comment C give "A - C"; with neither part it becomes "A - " followed
            // by the NoComment text.
            string retString = string.Format(CultureInfo.CurrentCulture, "{0}", author);
            if (!string.IsNullOrEmpty(workItem))
            {
                retString += string.Format(CultureInfo.CurrentCulture, " - {0}", workItem);
                noComment = false;
            }

            if (!string.IsNullOrEmpty(changeset))
            {
                retString += string.Format(CultureInfo.CurrentCulture, " - {0}", changeset);
                noComment = false;
            }
            
            if (noComment)
            {
                retString += string.Format(CultureInfo.CurrentCulture, " - {0}", com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.NoComment);
            }
            // Control characters are removed from the finished label, including any coming from
            // the comment text.
            return com.ibm.team.foundation.ui.labels.LabelUtil.RemoveControlCharacters(retString);
        }

        private static bool HasPortInfo(ChangeSetSyncDTO changeSetDto, List<String> changeIdsToFetchDetails, out PortDetails portDetails)
        {
            // portDetails stays null whenever false is returned.
            portDetails = null;
            if (changeSetDto == null || changeSetDto.Source == null)
            {
                return false;
            }

            String sourceId = null;
            String originalSourceId = null;

            sourceId = changeSetDto.Source.SourceId;

            // If the port sourceid matches the changeset's itemid, then we dont display any ported change sets as this change is not a port.
            if (sourceId.Equals(changeSetDto.ChangeSetItemId))
            {
                return false;
            }

            // The source ID is queued for the batch fetch only once, however many change sets
            // share it.
            if (!changeIdsToFetchDetails.Contains(sourceId))
            {
                changeIdsToFetchDetails.Add(sourceId);
            }

            originalSourceId = changeSetDto.OriginalSource.SourceId;

            // The original source is queued only when it differs from the direct source;
            // CreateNodesForPortSources makes the same check by change set ID before adding a
            // second node.
            if (originalSourceId != null && !originalSourceId.Equals(sourceId))
            {
                if (!changeIdsToFetchDetails.Contains(originalSourceId))
                {
                    changeIdsToFetchDetails.Add(originalSourceId);
                }
            }

            // Only IDs and the other-direction flag are stored here; the DTOs are attached later
            // by UpdatePortDetailInChangeSetTreeItem.
            portDetails = new PortDetails(sourceId, originalSourceId, changeSetDto.LinkedToChangeSetInOtherDirection);
            return true;
        }

        private static ChangesetTreeItem CreateChangeSetTreeItem(ChangeSetSyncDTO dto, ChangesetTreeItem parent)
        {
            // Labels the node the same way as the change set loaders, including the singular or
            // plural inaccessible-change suffix.
            string displayString = TreeUtils.GetChangeSetDisplayString(dto.AuthorContributorName, GetWorkItemString(dto), dto.ChangeSetComment);

            if (dto.InaccessibleChanges > 0)
            {
                displayString = (dto.InaccessibleChanges == 1) ?
                                String.Format(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.ChangeSetDisplayNameWithInAccesibleChange,
                                 displayString) :
                                String.Format(com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources.ChangeSetDisplayNameWithInAccesibleChanges,
                                displayString, dto.InaccessibleChanges);
            }

            // The node is returned unattached and without glyph or context; the caller adds it to
            // the tree.
            ChangesetTreeItem portItem = new ChangesetTreeItem(displayString, parent,
                                                               ChangesetTreeItemType.CHANGESET, dto,
                                                               dto.ChangeSetItemId, dto.ComponentItemId);

            return portItem;
        }

        private static void UpdatePortDetailInChangeSetTreeItem(List<ChangesetTreeItem> treeItems, ChangeSetSyncDTO[] portDetails)
        {
            // Does nothing unless there are both nodes and fetched port change sets.
            if (treeItems != null && treeItems.Count > 0 && portDetails != null && portDetails.Length > 0)
            {
                Dictionary<String, ChangeSetSyncDTO> dtoDict = new Dictionary<String, ChangeSetSyncDTO>(portDetails.Length);

                foreach (ChangeSetSyncDTO dto in portDetails)
                {
                    // The fetched change sets are indexed by item ID, and the first DTO wins when
                    // an ID repeats.
                    if (!dtoDict.ContainsKey(dto.ChangeSetItemId))
                    {
                        dtoDict.Add(dto.ChangeSetItemId, dto);
                    }
                }

                foreach (ChangesetTreeItem treeItem in treeItems)
                {
                    // Only port-marked nodes are updated; a source missing from the fetch leaves
                    // its detail null, and CreateNodesForPortSources then shows no node for it.
                    if (treeItem.HasPortInfo)
                    {
                        if (dtoDict.ContainsKey(treeItem.PortInfo.PortSourceId))
                        {
                            treeItem.PortInfo.PortSourceChangeDetail = dtoDict[treeItem.PortInfo.PortSourceId];
                        }

                        String originalSourceChangeId = treeItem.PortInfo.OriginalPortSourceId;

                        // The original source is looked up only when HasPortInfo recorded one.
                        if (originalSourceChangeId != null && dtoDict.ContainsKey(originalSourceChangeId))
                        {
                            treeItem.PortInfo.OriginalPortSourceChangeDetail = dtoDict[treeItem.PortInfo.OriginalPortSourceId];
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Change-type codes 1, 2 and 3 passed from the component loaders; only ADD_TYPE and
        /// REMOVE_TYPE select an overlay in SetComponentOverlay.
        /// </summary>
        private static int ADD_TYPE = 1;
        private static int REMOVE_TYPE = 2;
        private static int CHANGE_TYPE = 3;
	}
}
