/*
 * Regroups change-set tree nodes under work-item bucket nodes, and gathers baselines whose change
 * sets are unresolved under one bucket node. Buckets are keyed by work-item id, with a sentinel
 * key for change sets that have no work item. A change set linked to several work items gets a
 * copy under each bucket, and its work-item children are dropped from that copy. Expanded state is
 * restored by matching new buckets against direct children of the previous tree, by type and then
 * by name. Once grouping is done, captions and tooltips (Decorator2) are computed from the final
 * bucket contents. These show up to three unique component names, or else a count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.util
{
    class GroupChangeSetsUtil
    {
        /// <summary>
        /// Sentinel key for the bucket of change sets without work items; real work-item ids fill
        /// the other keys.
        /// </summary>
        private const String NO_WORKITEM = "no_associated_workitem";

        /// <summary>
        /// Buckets are added to parent as they are first needed, so bucket order follows the first
        /// appearance of each work item in changeSetCollection. Nodes that are not change sets come
        /// back unchanged through the out parameter and are not placed in any bucket.
        /// </summary>
        internal static void GroupChangeSetsByWorkitem(DependencyObject control, PCTreeItem changeSetCollection, PCTreeItem parent, PCTreeItem oldViewContext)
        {
            Dictionary<String, PCTreeItem> workitemBuckets = new Dictionary<String, PCTreeItem>();
            foreach (PCTreeItem changeSetTreeItem in changeSetCollection)
            {
                PCTreeItem addedChangeSetNode;
                // For a change set with several work items, the out node is the copy made for the
                // last work item, so only that copy receives Decorator6 below.
                AddChangeSetToWorkitemBucket(control, changeSetTreeItem, workitemBuckets, parent, oldViewContext, out addedChangeSetNode);

                String parentComponentName = GetParentComponentName(changeSetTreeItem);
                if (parentComponentName != null)
                {
                    addedChangeSetNode.Decorator6 = System.String.Format(FilesystemUILibraryResources.ComponentInfoDecorator, parentComponentName);
                }
            }

            // This runs only after every change set is bucketed, because the caption depends on
            // the final child count.
            UpdateCaptionForNoWorkitemGroup(workitemBuckets);

            // Create the tooltip for all the groups created.
            foreach (PCTreeItem workitemGroup in workitemBuckets.Values)
            {
                workitemGroup.Decorator2 = GetComponentInfoDecorator(workitemGroup);
            }
        }

        /// <summary>
        /// Adds nothing to parent when no outgoing or incoming baseline has unresolved change sets;
        /// otherwise it adds one bucket holding copies of those baselines.
        /// </summary>
        internal static void CreateNodeForUnExpandedBaselines(DependencyObject control, PCTreeItem baselinesCollection, PCTreeItem parent, PCTreeItem oldViewContext)
        {
            PCTreeItem unResolvedBaselinesCollection = new PCTreeItem();

            foreach (PCTreeItem baselineNode in baselinesCollection)
            {
                if (baselineNode.Type == PCTreeItemType.OUTGOING_BASELINE || baselineNode.Type == PCTreeItemType.INCOMING_BASELINE)
                {
                    BaselineSyncDTO baselineSyncDTO = baselineNode.Handle as BaselineSyncDTO;
                    if (baselineSyncDTO != null && !baselineSyncDTO.ChangeSetsResolved)
                    {
                        unResolvedBaselinesCollection.Add(baselineNode);
                    }
                }
            }

            if (unResolvedBaselinesCollection.Count == 0)
            {
                return;
            }

            // For example, one unresolved baseline gets the single caption, and four get the
            // multiple caption formatted with 4.
            String captionWhenExpanded = unResolvedBaselinesCollection.Count == 1 ?
                FilesystemUILibraryResources.WorkitemGroup_UnExpandedBaselines_Single :
                    String.Format(FilesystemUILibraryResources.WorkitemGroup_UnExpandedBaselines_Multiple, unResolvedBaselinesCollection.Count);

            PCTreeItem oldUnExpandedBaselines = FindChildOfType(oldViewContext, PCTreeItemType.UNEXPANDED_BASELINES_BUCKET);
            PCTreeItem unExpandedBaselinesCollection = new PCTreeItem(captionWhenExpanded, PCTreeItemType.UNEXPANDED_BASELINES_BUCKET, parent, null, parent.CFA);
            // The bucket starts expanded only if the old tree had a bucket of this type that was
            // expanded; with no old context, FindChildOfType returns null and the bucket starts
            // collapsed.
            unExpandedBaselinesCollection.Expanded = (oldUnExpandedBaselines != null && oldUnExpandedBaselines.Expanded);
            unExpandedBaselinesCollection.Icon = "images\\find_all.gif";
            List<String> uniqueComponentNames = new List<String>();

            // Addition for tooltip
            foreach (PCTreeItem baselineNode in unResolvedBaselinesCollection)
            {
                // A copy is built instead of reusing the node; it takes the same children and
                // copied display state, then gets its own tooltips.
                PCTreeItem newBaselineNode = new PCTreeItem(baselineNode.Name, baselineNode.Type, baselineNode.Parent, baselineNode.Handle, baselineNode.CFA);
                CopyTreeItemProperties(baselineNode, newBaselineNode);

                foreach (var component in baselineNode)
                {
                    newBaselineNode.Add(component);
                }

                // Make sure the tooltip does not get overriden when this tree is reused to
                // collapse all the baselines inside the baseline group, as displayed below:
                // Collapse this group       
                //    -- Baseline Group 1
                //    -- Baseline Group 2
                newBaselineNode.Decorator1 = null;

                // When a component DTO is found for the baseline, its name becomes the node's
                // tooltip and is recorded once for the group tooltip.
                ComponentSyncDTO component2 = baselineNode.FindHandleOfType<ComponentSyncDTO>();
                if (component2 != null)
                {
                    newBaselineNode.Decorator2 = System.String.Format(FilesystemUILibraryResources.ComponentInfoDecorator, component2.ComponentName);

                    // Cache the unique component names
                    if (!uniqueComponentNames.Contains(component2.ComponentName))
                    {
                        uniqueComponentNames.Add(component2.ComponentName);
                    }
                }

                unExpandedBaselinesCollection.Add(newBaselineNode);
            }

            // For example, component names A and B give a tooltip listing "A, B", while four or
            // more names give the count form.
            unExpandedBaselinesCollection.Decorator2 = GetComponentInfoDecorator(uniqueComponentNames);

            parent.Add(unExpandedBaselinesCollection);
        }

        /// <summary>
        /// Places one change-set node into its bucket or buckets and returns, through
        /// addedTreeItem, the node that was actually placed. Nodes of other types, or with a handle
        /// that is not a ChangeSetSyncDTO, are left untouched and returned as they are. A change
        /// set with work items is copied per work item, while one without work items is moved into
        /// the no-work-item bucket as the original node.
        /// </summary>
        private static void AddChangeSetToWorkitemBucket(DependencyObject control, PCTreeItem changeSetNode, Dictionary<String, PCTreeItem> workitemBuckets,
            PCTreeItem parent, PCTreeItem oldViewContext, out PCTreeItem addedTreeItem)
        {
            addedTreeItem = changeSetNode;
            ChangeSetSyncDTO changeset = null;
            if (changeSetNode.Type == PCTreeItemType.OUTGOING_CHANGESET ||
                changeSetNode.Type == PCTreeItemType.INCOMING_CHANGESET ||
                changeSetNode.Type == PCTreeItemType.SUSPENDED_CHANGESET)
            {
                changeset = changeSetNode.Handle as ChangeSetSyncDTO;
            }

            if (changeset == null)
            {
                return;
            }

            if (changeset.WorkItems != null && changeset.WorkItems.Length > 0)
            {
                foreach (WorkItemSyncDTO workItemSyncDto in changeset.WorkItems)
                {
                    String id = workItemSyncDto.WorkItemItemId;
                    PCTreeItem workitemBucket;
                    if (!workitemBuckets.TryGetValue(id, out workitemBucket))
                    {
                        // A bucket is created the first time a work-item id is seen, takes its
                        // expanded state from the old tree by type and name, and is attached to
                        // parent immediately.
                        workitemBucket = GetWorkItemNode(control, workItemSyncDto, changeSetNode);
                        workitemBucket.Expanded = IsExpandedEarlier(oldViewContext, workitemBucket, false);
                        workitemBuckets.Add(workItemSyncDto.WorkItemItemId, workitemBucket);
                        parent.Add(workitemBucket);
                    }
                    // An empty or null change-set comment is shown with the EnterComment caption
                    // instead.
                    PCTreeItem newChangeSetTreeItem = new PCTreeItem(String.IsNullOrEmpty(changeset.ChangeSetComment) ? FilesystemUILibraryResources.EnterComment : changeset.ChangeSetComment, changeSetNode.Type, changeSetNode.Parent, changeSetNode.Handle, changeSetNode.CFA);
                    CopyTreeItemProperties(changeSetNode, newChangeSetTreeItem);

                    foreach (PCTreeItem subNode in changeSetNode)
                    {
                        // Work-item children are skipped because the bucket itself now represents
                        // the work item.
                        if (subNode.Type != PCTreeItemType.WORKITEM)
                        {
                            newChangeSetTreeItem.Add(subNode);
                        }
                    }
                    addedTreeItem = newChangeSetTreeItem;
                    workitemBucket.Add(newChangeSetTreeItem);
                }
            }
            else
            {
                PCTreeItem workitemBucket;
                if (!workitemBuckets.TryGetValue(NO_WORKITEM, out workitemBucket))
                {
                    // The bucket starts with the singular caption; UpdateCaptionForNoWorkitemGroup
                    // renames it once the final count is known.
                    workitemBucket = new PCTreeItem(FilesystemUILibraryResources.WorkitemGroup_NoAssociatedWorkitem_Single, PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET, parent, null, changeSetNode.CFA);
                    workitemBucket.Icon = "images\\find_all.gif";
                    // Passing true makes the old-tree match depend on bucket type alone, because
                    // the caption may have changed between builds.
                    workitemBucket.Expanded = IsExpandedEarlier(oldViewContext, workitemBucket, true);
                    workitemBuckets.Add(NO_WORKITEM, workitemBucket);
                    parent.Add(workitemBucket);
                }
                workitemBucket.Add(changeSetNode);
            }
        }

        /// <summary>
        /// Looks among the WORKITEM nodes collected by TreeItemsUtil for one whose handle has the
        /// same work-item id, and returns a fresh node built from that match's fields. If nothing
        /// matches, it returns a new node labelled from the DTO.
        /// </summary>
        private static PCTreeItem GetWorkItemNode(DependencyObject control, WorkItemSyncDTO workItemSyncDto, PCTreeItem parentChangeSet)
        {
            String wId = workItemSyncDto.WorkItemItemId;
            PCTreeItem newWorkitemNode = null;

            // Get the same TreeItem address (if already exist) by comparing WorkItemItemIds
            WorkItemSyncDTO oldWorkItemSyncDto;
            foreach (PCTreeItem workitemNode in TreeItemsUtil.GetTreeItemCollectionOfType(control, PCTreeItemType.WORKITEM, parentChangeSet, false))
            {
                oldWorkItemSyncDto = workitemNode.Handle as WorkItemSyncDTO;
                if (oldWorkItemSyncDto != null && wId.Equals(oldWorkItemSyncDto.WorkItemItemId))
                {
                    newWorkitemNode = workitemNode;
                    break;
                }
            }

            // Create a new TreeItem whenever a similar one is not found.
            if (newWorkitemNode == null)
            {
                return new PCTreeItem(workItemSyncDto.Label, PCTreeItemType.WORKITEM, null, workItemSyncDto, parentChangeSet.CFA);
            }

            // Make a copy of the older TreeItem to make sure the expanded states of
            // the child nodes are preserved, irrespective of the find all updates
            // which can replace the handle values inside the old TreeItem.
            return new PCTreeItem(newWorkitemNode.Name, newWorkitemNode.Type, newWorkitemNode.Parent, newWorkitemNode.Handle, newWorkitemNode.Icon);
        }

        private static String GetParentComponentName(PCTreeItem node)
        {
            // Takes the name from the COMPONENT ancestor that FindParent returns, and returns null
            // when that ancestor's handle is not a ComponentSyncDTO.
            PCTreeItem parentComponent = node.FindParent(PCTreeItemType.COMPONENT);
            ComponentSyncDTO component;
            if (parentComponent.Handle is ComponentSyncDTO)
            {
                component = (ComponentSyncDTO)parentComponent.Handle;
                return component.ComponentName;
            }
            return null;
        }

        /// <summary>
        /// Returns null for an empty group. Otherwise it collects the children's component names
        /// once each, in first-seen order, and formats them with the list overload below.
        /// </summary>
        private static String GetComponentInfoDecorator(PCTreeItem workitemGroup)
        {
            if (workitemGroup.Count > 0)
            {
                // Prepare a tooltip showing the underlying component's name
                List<String> uniqueComponentNames = new List<String>();

                foreach (PCTreeItem changeset in workitemGroup)
                {
                    String parentComponentName = GetParentComponentName(changeset);
                    if (parentComponentName != null && !uniqueComponentNames.Contains(parentComponentName))
                    {
                        uniqueComponentNames.Add(parentComponentName);
                    }
                }

                return GetComponentInfoDecorator(uniqueComponentNames);
            }

            return null;
        }

        /// <summary>
        /// For example, ["A","B","C"] yields ComponentInfoDecorator around "A, B, C". Five names
        /// yield ComponentInfoDecorator around the NComponents text for 5, and an empty list yields
        /// null.
        /// </summary>
        private static String GetComponentInfoDecorator(List<String> uniqueComponentNames)
        {
            // Format: Show the component names if there are less than or equal to 3
            // Otherwise show "In N Components" only
            if (uniqueComponentNames.Count > 3)
            {
                String numOfComponentsInfo = String.Format(FilesystemUILibraryResources.ComponentInfoDecorator_NComponents,
                    uniqueComponentNames.Count);

                return System.String.Format(FilesystemUILibraryResources.ComponentInfoDecorator, numOfComponentsInfo);
            }

            bool first = true;
            StringBuilder buffer = new StringBuilder();
            foreach (String componentName in uniqueComponentNames)
            {
                if (!first)
                {
                    AddCommaSeparator(buffer);
                }

                buffer.Append(componentName);
                first = false;
            }

            if (buffer.Length > 0)
            {
                return System.String.Format(FilesystemUILibraryResources.ComponentInfoDecorator, buffer);
            }

            return null;
        }

        private static void AddCommaSeparator(StringBuilder buffer)
        {
            buffer.Append(", ");
        }

        /// <summary>
        /// Renames the bucket only when it holds more than one change set; for example, three give
        /// the multiple caption with 3, while one keeps the singular caption.
        /// </summary>
        private static void UpdateCaptionForNoWorkitemGroup(Dictionary<String, PCTreeItem> workitemBuckets)
        {
            PCTreeItem noAssociatedWorkitemGroup;
            if (workitemBuckets.TryGetValue(NO_WORKITEM, out noAssociatedWorkitemGroup) && noAssociatedWorkitemGroup != null &&
                noAssociatedWorkitemGroup.Count > 1)
            {
                noAssociatedWorkitemGroup.Name = System.String.Format(
                    FilesystemUILibraryResources.WorkitemGroup_NoAssociatedWorkitem_Multiple, noAssociatedWorkitemGroup.Count);
            }
        }

        /// <summary>
        /// Only direct children of oldViewContext are compared. The first child of the same type,
        /// and with the same name unless isNoAssociatedWiNode is set, decides the result. Without a
        /// context or a match, the result is false.
        /// </summary>
        private static bool IsExpandedEarlier(PCTreeItem oldViewContext, PCTreeItem currentNode, bool isNoAssociatedWiNode)
        {
            // Loop through the old tree nodes and look for a similar node from the current node,
            // and remember if this old node was expanded before.
            if (oldViewContext != null)
            {
                foreach (PCTreeItem oldNode in oldViewContext)
                {
                    // Workaround for defect 326403 :
                    // NoAssociatedWorkitem nodes are not grouped into one node. so if one is expanded sometimes
                    // repositioning happens and it looks like other nodes are also expanded.
                    // We have to group all the no-associated-workitem nodes into one node.
                    if (currentNode.Type == oldNode.Type)
                    {
                        if (isNoAssociatedWiNode && oldNode.Type == PCTreeItemType.NO_ASSOC_WORKITEM_BUCKET)
                        {
                            return oldNode.Expanded;
                        }
                        else if (currentNode.Name.Equals(oldNode.Name))
                        {
                            return oldNode.Expanded;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first direct child of the given type; a null or empty parent gives null.
        /// </summary>
        private static PCTreeItem FindChildOfType(PCTreeItem parent, PCTreeItemType type)
        {
            if (parent != null && parent.Count > 0)
            {
                foreach (PCTreeItem node in parent)
                {
                    if (node.Type == type)
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies only display state; name, type, parent, handle and children are set through the
        /// constructor or added separately by the callers.
        /// </summary>
        private static void CopyTreeItemProperties(PCTreeItem source, PCTreeItem target)
        {
            target.Decorator1 = source.Decorator1;
            target.Decorator2 = source.Decorator2;
            target.Decorator3 = source.Decorator3;
            target.Decorator4 = source.Decorator4;
            target.Decorator5 = source.Decorator5;
            target.Decorator6 = source.Decorator6;
            target.DisplayNameColor = source.DisplayNameColor;
            target.Expanded = source.Expanded;
            target.Icon = source.Icon;
            target.Overlay1 = source.Overlay1;
            target.Overlay2 = source.Overlay2;
            target.Overlay3 = source.Overlay3;
            target.Overlay4 = source.Overlay4;
            target.LockColor = source.LockColor;
        }
    }
}
