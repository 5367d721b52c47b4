/*
 * Builds and refreshes a tree of component nodes from hierarchical component working copies.
 * CreateComponentTree makes one ScmTreeItem per working copy and recursively one per subcomponent,
 * inserting each into its parent in sort order. Labels carry cycle, missing or inaccessible text,
 * and overlays show cycle or missing state. Outside a stream context, components that SyncCache
 * reports as loaded get a distinct icon. SyncExistingComponentTreeWithNewTree merges a freshly
 * built subtree into the displayed one, level by level. It matches components by ItemId, deletes
 * removed ones, inserts new ones, and updates matched nodes in place before recursing into their
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.teamartifact
{
    class DataProviderUtil
    {        
        /// <summary>
        /// Synchronize the items of existingSubtree with the items from the NewSubtree in order to avoid making the tree collapse
        /// existingSubtree must contain the same components as the ComponentWorkingCopies held by newSubtree        
        /// </summary>
        public static void SyncExistingComponentTreeWithNewTree(/*in/out*/TreeItem existingSubtree, /*in*/TreeItem newSubtree, bool isStreamContext)
        {
            // Relies on a TreeItem being usable as the list of its child items; the cast throws at
            // runtime otherwise.
            var existingCW = (IList<TreeItem>)existingSubtree;
            var newCW = (IList<TreeItem>)newSubtree;

            if (existingCW.Count == 0 && newCW.Count == 0)
            {
                //ensure that the lists are not empty to undesirably collapse the tree
                return;
            }   

            List<TreeItem> addedComponents;
            List<TreeItem> removedComponents;
            List<TreeItem> unchangedComponents;

            // The unchanged list holds the existing nodes, so each one's counterpart has to be
            // looked up again in newCW below.
            CompareList(existingCW, newCW, out addedComponents, out removedComponents, out unchangedComponents);

            foreach (var removedComponent in removedComponents)
            {
                existingCW.Remove(removedComponent);
            }
            foreach (var addedComponent in addedComponents)
            {
                // Added components are the new tree's own nodes, inserted by sort attribute rather
                // than appended.
                existingSubtree.InsertBySortAttribute(addedComponent);
            }

            SyncCache syncCache = SyncCache.Instance;
            foreach (var unchangedComponent in unchangedComponents)
            {
                TreeItem matchedComponent;
                if (ContainsComponent(newCW, unchangedComponent, out matchedComponent))
                {
                    //set handle which stores the component info
                    unchangedComponent.Handle = matchedComponent.Handle;
                    //set icon the be the new icon
                    unchangedComponent.Icon = matchedComponent.Icon;

                    // When Become reports true, the row is redrawn at the position getItemIndex
                    // finds among its siblings.
                    if (unchangedComponent.Become(matchedComponent))
                    {
                        // next we need to update treeItems display
                        TreeItem parent = unchangedComponent.Parent;
                        int location = getItemIndex(parent, unchangedComponent);
                        parent.RefreshTreeItem(unchangedComponent, location);
                    }

                    // Only outside a stream context is the loaded-component icon applied, matching
                    // how nodes are first created.
                    if (!isStreamContext)
                    {
                        SetComponentIconBasedOnSyncInfo(unchangedComponent, syncCache);
                    }

                    //recursively synchronize the subcomponents
                    SyncExistingComponentTreeWithNewTree(unchangedComponent, matchedComponent, isStreamContext);
                }
            }
        }


        /// <summary>
        /// Returns the index of the child component among the sub items of the parent
        /// </summary>
        public static int getItemIndex(TreeItem parent, TreeItem child)
        {
            // Linear scan comparing ItemIds. For siblings A, B, C and child B it returns 1; if the
            // child is absent it returns the sibling count (3). It returns 0 when the child's
            // handle is not a ComponentWorkingCopy. Every sibling must be an ScmTreeItem with a
            // ComponentWorkingCopy handle, or the casts throw.
            var subItems = parent.SubItems;
            var idx = 0;
            if (child.Handle is ComponentWorkingCopy)
            {
                foreach (ScmTreeItem item in subItems)
                {
                    var newCW = (ComponentWorkingCopy)item.Handle;
                    if (newCW.ItemId == ((ComponentWorkingCopy)child.Handle).ItemId)
                    {
                        return idx;
                    }
                    idx++;
                }
            }
            return idx;
        }

        /// <summary>
        /// Create a tree of ComponentWorkingCopies with collapsed subcomponents
        /// </summary>
        public static List<ScmTreeItem> CreateComponentTree(List<IHierarchicalComponentWorkingCopy> componentWorkingCopies, TreeItem parent, bool isStreamContext)
        {
            // Only the top-level nodes are returned. They are also inserted into parent, and
            // subcomponent nodes are reachable only through their own parent node.
            List<ScmTreeItem> rootComponents = new List<ScmTreeItem>(componentWorkingCopies.Count);
            foreach (var componentWorkingCopy in componentWorkingCopies)
            {
                ScmTreeItem componentTreeItem = RecursivelyCreateComponentTree(componentWorkingCopy, parent, isStreamContext);
                rootComponents.Add(componentTreeItem);
            }
            return rootComponents;
        }

        /// <summary>
        /// Create an ScmTreeItem based off a ComponentWorkingCopy and its subcomponents 
        /// Add the tree items to the parent
        /// </summary>
        private static ScmTreeItem RecursivelyCreateComponentTree(IHierarchicalComponentWorkingCopy component, TreeItem parent, bool isStreamContext)
        {
            string displayName = GetTreeItemNameWithDecorator(component, isStreamContext);
            ScmTreeItem componentNode = new ScmTreeItem(displayName, ScmTreeItemType.COMPONENT, parent, component);
            // Loaded state is keyed by repository URI, the component's parent ItemId and its own
            // ItemId, so component.Parent must not be null here.
            if (!isStreamContext && SyncCache.Instance.IsLoadedComponent(component.Repository.ConnectionInfo.RepositoryURI, component.Parent.ItemId, component.ItemId))
            {
                componentNode.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
            }

            AddIconDecorator(component, componentNode);

            if (component is MissingComponentWorkingCopy)
            {
                componentNode.DisplayNameColor = ScmTreeItem.GrayOutColor;
            }

            // add the tree item to the existing subtree
            parent.InsertBySortAttribute(componentNode);
            if (component.HasSubcomponents)
            {
                foreach (IHierarchicalComponentWorkingCopy subComponent in component.Subcomponents)
                {
                    RecursivelyCreateComponentTree(subComponent, componentNode, isStreamContext);
                }
            }
            return componentNode;
        }


        /// <summary>
        /// Compares the list of treeItems lists returns added items and removed element
        /// list1 is the original list.. list2 = "dirty" list
        /// </summary>
        private static void CompareList(IList<TreeItem> list1, IList<TreeItem> list2, out List<TreeItem> added, out List<TreeItem> removed, out List<TreeItem> unchanged)
        {
            // Matching is by ItemId, so it takes time proportional to the product of the list
            // lengths. If list1 is empty, everything in list2 counts as added. If list2 is empty,
            // everything in list1 counts as removed. Items without a ComponentWorkingCopy handle
            // never match, so they land in removed or added.
            added = new List<TreeItem>();
            removed = new List<TreeItem>();
            unchanged = new List<TreeItem>();
            if (list1 == null || list1.Count == 0)
            {
                added.AddRange(list2);
                return;
            }
            if (list2 == null || list2.Count == 0)
            {
                removed.AddRange(list1);
                return;
            }
            foreach (var item in list1)
            {
                if (ContainsComponent(list2, item))
                {
                    unchanged.Add(item);
                    continue;
                }
                removed.Add(item);
            }
            foreach (var item in list2)
            {
                if (!ContainsComponent(list1, item))
                {
                    added.Add(item);
                }
            }
        }

        private static bool ContainsComponent(IList<TreeItem> compList, TreeItem compToMatch)
        {
            TreeItem matchingComp;
            return ContainsComponent(compList, compToMatch, out matchingComp);
        }

        private static bool ContainsComponent(IList<TreeItem> compList, TreeItem compToMatch, out TreeItem matchingComp)
        {
            // The out value stays null whenever no match is found, including on an empty list or a
            // null item.
            matchingComp = null;
            if (compList == null || compList.Count == 0 || compToMatch == null)
            {
                return false;
            }
            if (compToMatch is ScmTreeItem)
            {
                object componentContext = (compToMatch as ScmTreeItem).Handle;
                if (componentContext is ComponentWorkingCopy)
                {
                    string itemId = ((ComponentWorkingCopy)componentContext).ItemId;                   
                    return FindComponentByIdInCollection(compList, itemId, out matchingComp);
                } 
            }
            return false;
        }

        /// <summary>
        /// This step only ever sets the loaded icon; it never resets it. The caller has already
        /// copied the new node's icon before calling it.
        /// </summary>
        private static void SetComponentIconBasedOnSyncInfo(TreeItem node, SyncCache syncCache)
        {
            if (syncCache != null
                && node is ScmTreeItem
                && node.Handle is ComponentWorkingCopy)
            {
                ComponentWorkingCopy cwc = ((ScmTreeItem)node).Handle as ComponentWorkingCopy;
                if (syncCache.IsLoadedComponent(cwc.Repository.ConnectionInfo.RepositoryURI, cwc.Parent.ItemId, cwc.ItemId))
                {
                    node.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
                }
            }
        }


        /// <summary>
        /// match the items by id because the underlying handles will not be the same instance
        /// </summary>
        private static bool FindComponentByIdInCollection(IEnumerable<TreeItem> collection, string itemId, out TreeItem match )
        {
            // Returns the first item whose ItemId matches, so with duplicate ids later items are
            // never reached.
            IEnumerator<TreeItem> enumerator = collection.GetEnumerator();
            enumerator.Reset();
            match = null;
            while (enumerator.MoveNext())
            {
                var currentItem = enumerator.Current as ScmTreeItem;
                if (currentItem != null && currentItem.Handle is ComponentWorkingCopy)
                {
                    ComponentWorkingCopy cwc = (ComponentWorkingCopy)currentItem.Handle;
                    if (cwc.ItemId.Equals(itemId))
                    {
                        match = currentItem;
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// The first matching case wins: missing component, then a branch that contains a cycle
        /// without this node being in it, then a node in a cycle. A node in a cycle gets the
        /// cycle-above overlay if its own id is on its ancestor path. It gets cycle-below if it has
        /// no parent component or the parent is not in a cycle. Otherwise it gets the plain cycle
        /// overlay. Any other node gets no overlay.
        /// </summary>
        private static void AddIconDecorator(IHierarchicalComponentWorkingCopy component, ScmTreeItem componentNode)
        {
            if (component is MissingComponentWorkingCopy)
            {
               
                componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("presence_offline_ovr.gif");
            }
            else if (component.BranchContainsCycles && !component.InCycle)
            {
                componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("branch-has-cycle_ovr.gif"); 
            }
            else if (component.InCycle)
            {                
                if ((component.AncestorPath != null) &&
                     (component.AncestorPath.Contains(component.ItemId)))
                {
                    componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("cycle-above_ovr.gif"); ;
                }
                else if ((component.ParentComponent == null) || (!component.ParentComponent.InCycle))
                {
                    componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("cycle-below_ovr.gif"); ;
                }
                else
                {
                    componentNode.Overlay4 = ScmTreeItemUtil.GetIconUri("cycle_ovr.gif"); ;
                } 
            }           
        }
       
        private static string GetTreeItemNameWithDecorator(IHierarchicalComponentWorkingCopy component, bool isStreamContext)
        {
            string subComponentCycleText = ComponentLabelsUtil.GetSubcomponentCycleText(component);
            string missingComponentText = ComponentLabelsUtil.GetMissingComponentText(component, isStreamContext);
            string inaccessiblecomponentText = ComponentLabelsUtil.GetInaccessibleComponentText(component);

           
            // Falls back to a formatted ItemId when there is no display name.
            string displayName = (component.DisplayName != null) ? component.DisplayName : 
                string.Format(SCMUILibraryResources.ComponentUUID, component.ItemId);

            if (subComponentCycleText != null)
            {
                displayName += " " + subComponentCycleText;
            }
            // Missing text takes precedence over inaccessible text. For example, name "Comp" with
            // cycle text "C" and inaccessible text "I" gives "I Comp C", since the inaccessible
            // text is prefixed.
            if (missingComponentText != null)
            {
                displayName += " " + missingComponentText;
            }
            else if (inaccessiblecomponentText != null)
            {
                displayName = inaccessiblecomponentText + " " + displayName;
            }
           
            return displayName;
        }       
    }
}
