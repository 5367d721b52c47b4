/*
 * Builds the component tree under a pending-changes parent item from a workspace sync result, in
 * two passes that the constructor runs. Components are grouped by target workspace, and the flow
 * target hierarchies decide which components are roots and which nest under others. BuildTreeItems
 * walks the hierarchy, skips repeated cycle members, applies the active filter and records in
 * items each tree item to keep, keyed by a path. PopulateTreeItems then walks the same paths,
 * fills each item, computes glyph flags bottom-up and attaches the children. Both passes must
 * build the same paths, because the second pass finds items only through that map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.ui
{
    public class ComponentHierarchyBuilder
    {
        /// <summary>
        /// Passed as the starting path, but the outer overloads start each path with the target
        /// workspace id instead. Paths therefore look like "W/A/B" for workspace W, component A and
        /// subcomponent B.
        /// </summary>
        private static String ROOT_PATH = "";
        private WorkspaceSyncDTO workspace;
        private PCTreeItem parent;
        // Maps from workspaceId to another map from component ItemId to ComponentSyncDTO
        private Dictionary<String, Dictionary<String, ComponentSyncDTO>> componentSyncDTOs = new Dictionary<String, Dictionary<string, ComponentSyncDTO>>();
        /// <summary>
        /// Keeps the first hierarchy node seen for each component id. The component loops never add
        /// a component found here as a separate root.
        /// </summary>
        private Dictionary<String, ComponentHierarchyDTO> componentHierarchyDTOs = new Dictionary<String, ComponentHierarchyDTO>();
        private HashSet<String> cycleEntryPoints = new HashSet<String>();
        /// <summary>
        /// Top-level component ids, shared by every target workspace group; an id missing from a
        /// group is skipped in that group.
        /// </summary>
        private HashSet<String> roots = new HashSet<String>();
        /// <summary>
        /// Tree items kept by the build pass, keyed by component path; the populate pass shows only
        /// paths found here.
        /// </summary>
        Dictionary<string, PCTreeItem> items = new Dictionary<string, PCTreeItem>();
        private bool isIncomingOnline;
        private bool isOutgoingOnline;
        private bool showAllTargets;
        /// <summary>
        /// Counts component occurrences hidden by the filter, one per path, so a component reached
        /// through two parents can be counted twice.
        /// </summary>
        private int filteredComponents;

        public ComponentHierarchyBuilder(PCTreeItem parent, WorkspaceSyncDTO workspace, bool isIncomingOnline,
            bool isOutgoingOnline, bool showAllTargets)
        {
            this.workspace = workspace;
            this.parent = parent;
            this.isIncomingOnline = isIncomingOnline;
            this.isOutgoingOnline = isOutgoingOnline;
            this.showAllTargets = showAllTargets;
            ComponentSyncDTO[] components = workspace.Components;
            // With no component list, the constructor leaves parent untouched and builds nothing.
            if (components == null) // failed to get the components
            {
                return;
            }
            if (workspace.FlowTargetHierarchies != null)
            {
                foreach (ComponentHierarchyDTO ch in workspace.FlowTargetHierarchies)
                {
                    // Only hierarchies rooted in this workspace are recorded, and their top
                    // components become roots.
                    if (ch.WorkspaceItemId.Equals(workspace.WorkspaceItemId))
                    {
                        RecordHierarchy(ch, false);
                        roots.Add(ch.ComponentItemId);
                    }
                }
            }
            // With all targets shown, each component is grouped under its own target workspace id.
            // Otherwise every component goes into one group, keyed by the workspace's target.
            if(showAllTargets)
            {
                foreach (ComponentSyncDTO c in components)
                {
                    String wsId = GetTargetWorkspaceId(c);
                    Dictionary<String, ComponentSyncDTO> componentItemIdToSyncDTO;
                    if (!componentSyncDTOs.TryGetValue(wsId, out componentItemIdToSyncDTO))
                    {
                        componentItemIdToSyncDTO = new Dictionary<String, ComponentSyncDTO>();
                        componentSyncDTOs[wsId] = componentItemIdToSyncDTO;
                    }
                    componentItemIdToSyncDTO[c.ComponentItemId] = c;

                    // A component already in a recorded hierarchy appears through that hierarchy,
                    // not as a separate root.
                    if (!componentHierarchyDTOs.ContainsKey(c.ComponentItemId) &&
                        !roots.Contains(c.ComponentItemId))
                    {
                        roots.Add(c.ComponentItemId);
                    }
                }
            }
            else
            {
                Dictionary<string, ComponentSyncDTO> componentItemIdToSyncDTO = new Dictionary<string, ComponentSyncDTO>();
                foreach (ComponentSyncDTO c in components)
                {
                    componentItemIdToSyncDTO[c.ComponentItemId] = c;

                    if (!componentHierarchyDTOs.ContainsKey(c.ComponentItemId) &&
                        !roots.Contains(c.ComponentItemId))
                    {
                        roots.Add(c.ComponentItemId);
                    }
                }
                string currentWorkspaceId = GetTargetWorkspaceId(workspace);
                componentSyncDTOs[currentWorkspaceId] = componentItemIdToSyncDTO;
            }
            // The build pass reads the parent's current children so it can reuse their items, so
            // the parent is cleared only after that pass. The populate pass then adds the kept
            // roots back in sorted order.
            BuildTreeItems(parent, ROOT_PATH, roots);
            parent.Clear();
            foreach (PCTreeItem item in PopulateTreeItems(parent, ROOT_PATH, roots))
            {
                parent.Add(item);
            }
        }

        /// <summary>
        /// Populates each target workspace group from the shared roots, using the workspace id as
        /// the path prefix just as the build pass does. The top level's combined glyph flags are
        /// dropped.
        /// </summary>
        private List<PCTreeItem> PopulateTreeItems(PCTreeItem parent, String parentPath, HashSet<String> componentIds)
        {
            List<PCTreeItem> childItems = new List<PCTreeItem>();
            foreach (String wsId in componentSyncDTOs.Keys)
            {
                ComponentGlyphFlags glyphFlags;
                List<PCTreeItem> treeItems = PopulateTreeItems(parent, wsId, componentIds, wsId, out glyphFlags);
                childItems.AddRange(treeItems);
            }

            // The key joins component name and target workspace name. For example, component Core
            // on target Stream B gives "CoreStream B", which sorts before "DocsStream A".
            return childItems.OrderBy(o => GetRootOrderName((ComponentSyncDTO) o.Handle)).ToList();
        }

        private string GetRootOrderName(ComponentSyncDTO component)
        {
            return component.ComponentName + GetTargetWorkspaceName(component);
        }

        /// <summary>
        /// Fills every kept item among componentIds, recursing into subcomponents first so that
        /// each item's glyph flags include its descendants' flags. The combined flags of all
        /// processed items return through glyphFlags for the caller's own item. Ids whose path the
        /// build pass did not keep, such as filtered components or cycle repeats, are skipped,
        /// which also ends the recursion around a cycle.
        /// </summary>
        private List<PCTreeItem> PopulateTreeItems(PCTreeItem parent, String parentPath, HashSet<String> componentIds, String workspaceId, out ComponentGlyphFlags glyphFlags)
        {
            List<PCTreeItem> childItems = new List<PCTreeItem>();
            glyphFlags = new ComponentGlyphFlags();
            foreach (String componentId in componentIds)
            {
                String childPath = PathAppend(parentPath, componentId);
                PCTreeItem item;
                if (items.TryGetValue(childPath, out item))
                {
                    // The item's old children are saved before it is cleared, and they are handed
                    // to TreeItemsUtil.PopulateComponent together with the flags.
                    PCTreeItem[] oldItems = new PCTreeItem[item.Count];
                    item.CopyTo(oldItems, 0);
                    item.Clear();
                    ComponentHierarchyDTO hierarchy;
                    List<PCTreeItem> subComponents = null;
                    ComponentSyncDTO componentDTO = componentSyncDTOs[workspaceId][componentId];
                    item.Update(componentDTO.ComponentName,
                        PCTreeItemType.COMPONENT,
                        parent,
                        componentDTO,
                        parent.CFA);
                    ComponentGlyphFlags myGlyphFlags = new ComponentGlyphFlags(componentDTO);
                    // Cycle is marked only on components that have subcomponents in the hierarchy.
                    if (componentHierarchyDTOs.TryGetValue(componentId, out hierarchy) &&
                        HasSubcomponents(hierarchy))
                    {
                        myGlyphFlags.Cycle = hierarchy.InCycle;
                        HashSet<String> subComponentIds = GetSubComponentIds(hierarchy);
                        ComponentGlyphFlags tmpGlyphFlags;
                        subComponents = PopulateTreeItems(item, childPath, subComponentIds, workspaceId, out tmpGlyphFlags);
                        myGlyphFlags.ApplyChildFlags(tmpGlyphFlags);
                    }
                    TreeItemsUtil.PopulateComponent(item,
                        oldItems,
                        workspace,
                        isIncomingOnline,
                        isOutgoingOnline,
                        showAllTargets,
                        myGlyphFlags);
                    childItems.Add(item);
                    glyphFlags.ApplyChildFlags(myGlyphFlags);
                    // Subcomponent items are added only after PopulateComponent has run on the
                    // item.
                    if (subComponents != null)
                    {
                        foreach (PCTreeItem subItem in subComponents)
                        {
                            item.Add(subItem);
                        }
                    }
                }
            }
            return childItems.OrderBy(o => ((ComponentSyncDTO) o.Handle).ComponentName).ToList();
        }

        /// <summary>
        /// Runs the build pass once for each target workspace group, each with the workspace id as
        /// the path prefix.
        /// </summary>
        private void BuildTreeItems(PCTreeItem parent, String parentPath, HashSet<String> componentIds)
        {
            foreach (String wsId in componentSyncDTOs.Keys)
            {
                BuildTreeItems(parent, wsId, componentIds, wsId);
            }
        }

        /// <summary>
        /// Returns whether any of componentIds produced a kept item, so a parent stays visible when
        /// the filter hides it but not one of its descendants. Existing children of parent are
        /// indexed by component Id so their items are reused. When parent is null, as for a
        /// component that had no item before, every descendant gets a new item.
        /// </summary>
        private bool BuildTreeItems(PCTreeItem parent, string parentPath, HashSet<String> componentIds,
            String workspaceId)
        {
            Dictionary<int, PCTreeItem> indexMap = new Dictionary<int, PCTreeItem>();
            if (parent != null)
            {
                PCTreeItem[] existingNodes = new PCTreeItem[parent.Count];
                parent.CopyTo(existingNodes, 0);
                foreach (PCTreeItem treeItem in existingNodes)
                {
                    ComponentSyncDTO componentDTO = AsComponentSyncDTO(treeItem);
                    if (componentDTO != null)
                    {
                        indexMap[componentDTO.Id] = treeItem;
                    }
                }
            }

            int startCount = componentIds.Count();
            bool hasItems = false;
            foreach (String componentId in componentIds)
            {
                ComponentSyncDTO componentDTO;
                if (componentSyncDTOs[workspaceId].TryGetValue(componentId, out componentDTO))
                {
                    PCTreeItem item;
                    bool iWasPopulated = indexMap.TryGetValue(componentDTO.Id, out item);

                    String childPath = PathAppend(parentPath, componentId);

                    bool childHasItems = false;
                    ComponentHierarchyDTO hierarchy;
                    if (componentHierarchyDTOs.TryGetValue(componentId, out hierarchy))
                    {
                        // Skips a cycle member that is already on the current path, which keeps
                        // the recursion from running forever. For path "W/A/B" with a cyclic A
                        // under B, A is dropped at that point.
                        if (hierarchy.InCycle &&
                            InParentPath(parentPath, hierarchy))
                        {
                            continue;
                        }

                        if (HasSubcomponents(hierarchy))
                        {
                            HashSet<String> subComponentIds = GetSubComponentIds(hierarchy);
                            if (iWasPopulated)
                            {
                                childHasItems = BuildTreeItems(item, childPath, subComponentIds, workspaceId);
                            }
                            else
                            {
                                childHasItems = BuildTreeItems(null, childPath, subComponentIds, workspaceId);
                            }
                        }
                    }

                    // A component stays if the filter lets it through or if one of its descendants
                    // stayed; new items start collapsed.
                    if (childHasItems || showItemAfterFilter(componentDTO))
                    {
                        if (!iWasPopulated)
                        {
                            item = new PCTreeItem();
                            item.Expanded = false;
                        }
                        item.Handle = componentDTO;
                        hasItems = true;
                        items[childPath] = item;
                    }
                    else
                    {
                        filteredComponents++;
                    }
                }
            }

            return hasItems;
        }

        private String PathAppend(String parentPath, String componentId)
        {
            return parentPath + "/" + componentId;
        }

        private HashSet<String> GetSubComponentIds(ComponentHierarchyDTO hierarchy)
        {
            HashSet<String> subComponentIds = new HashSet<String>();
            foreach (ComponentHierarchyDTO ch in hierarchy.Subcomponents)
            {
                subComponentIds.Add(ch.ComponentItemId);
            }

            return subComponentIds;
        }

        private bool InParentPath(String parentPath, ComponentHierarchyDTO hierarchy)
        {
            if (!hierarchy.InCycle)
            {
                return false;
            }
            // This is a plain substring test on the path string, so an id that occurs inside
            // another segment also matches.
            return parentPath.IndexOf(hierarchy.ComponentItemId) != -1;
        }

        private bool InParentPath(String parentPath, String segment)
        {
            return parentPath.IndexOf(segment) != -1;
        }

        private bool HasSubcomponents(ComponentHierarchyDTO hierarchy)
        {
            return hierarchy != null && hierarchy.Subcomponents != null &&
                   hierarchy.Subcomponents.Count() > 0;
        }

        private ComponentSyncDTO AsComponentSyncDTO(PCTreeItem item)
        {
            if (item.Handle is ComponentSyncDTO)
            {
                return (ComponentSyncDTO) item.Handle;
            }
            return null;
        }

        /// <summary>
        /// With the filter on, a match means the item is hidden; with the filter off, every item is
        /// shown.
        /// </summary>
        private static bool showItemAfterFilter(Object dto)
        {
            if (FilterItem.isFilterOn)
            {
                return !(FilterItem.DoesFilterMatchItem(dto));
            }

            return true;
        }

        /// <summary>
        /// Records each component's node once, walking subcomponents depth first. A component that
        /// is already recorded is not walked again, which stops repeats and cyclic references. A
        /// node marked InCycle whose ancestors are not in a cycle becomes a cycle entry point, and
        /// the flag is passed on so its cyclic descendants are not added as entry points.
        /// </summary>
        private void RecordHierarchy(ComponentHierarchyDTO hierarchy, bool parentInCycle)
        {
            bool thisInCycle = false;
            if (hierarchy.InCycle &&
                !parentInCycle)
            {
                cycleEntryPoints.Add(hierarchy.ComponentItemId);
                thisInCycle = true;
            }

            if (!componentHierarchyDTOs.ContainsKey(hierarchy.ComponentItemId))
            {
                componentHierarchyDTOs[hierarchy.ComponentItemId] = hierarchy;
                if (hierarchy.Subcomponents != null)
                {
                    foreach (ComponentHierarchyDTO sub in hierarchy.Subcomponents)
                    {
                        RecordHierarchy(sub, parentInCycle || thisInCycle);
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the outgoing target when it differs from the workspace itself, then the incoming
        /// target, and otherwise falls back to the workspace's own id. For example, an outgoing
        /// target equal to the workspace with incoming target S gives S.
        /// </summary>
        private String GetTargetWorkspaceId(WorkspaceSyncDTO workspace)
        {
            if (workspace.TargetOutgoingWorkspaceItemId != null &&
                !workspace.TargetOutgoingWorkspaceItemId.Equals(workspace.WorkspaceItemId))
            {
                return workspace.TargetOutgoingWorkspaceItemId;
            }
            if (workspace.TargetIncomingWorkspaceItemId != null &&
                !workspace.TargetIncomingWorkspaceItemId.Equals(workspace.WorkspaceItemId))
            {
                return workspace.TargetIncomingWorkspaceItemId;
            }
            return workspace.WorkspaceItemId;
        }

        /// <summary>
        /// Makes the same choice for a single component, compared against its local workspace id.
        /// GetTargetWorkspaceName follows the same order, so the id and the name always refer to
        /// the same workspace.
        /// </summary>
        private String GetTargetWorkspaceId(ComponentSyncDTO component)
        {
            if (component.TargetOutgoingWorkspaceItemId != null &&
                !component.TargetOutgoingWorkspaceItemId.Equals(component.LocalWorkspaceItemId))
            {
                return component.TargetOutgoingWorkspaceItemId;
            }
            if (component.TargetIncomingWorkspaceItemId != null &&
                !component.TargetIncomingWorkspaceItemId.Equals(component.LocalWorkspaceItemId))
            {
                return component.TargetIncomingWorkspaceItemId;
            }
            return component.LocalWorkspaceItemId;
        }

        private String GetTargetWorkspaceName(ComponentSyncDTO component)
        {
            if (component.TargetOutgoingWorkspaceItemId != null &&
                !component.TargetOutgoingWorkspaceItemId.Equals(component.LocalWorkspaceItemId))
            {
                return component.TargetOutgoingWorkspaceName;
            }
            if (component.TargetIncomingWorkspaceItemId != null &&
                !component.TargetIncomingWorkspaceItemId.Equals(component.LocalWorkspaceItemId))
            {
                return component.TargetIncomingWorkspaceName;
            }
            return component.LocalWorkspaceName;
        }

        /// <summary>
        /// Gives the number of hidden occurrences counted by the build pass that the constructor
        /// runs.
        /// </summary>
        public int GetFilteredComponentsCount()
        {
            return filteredComponents;
        }
    }
}
