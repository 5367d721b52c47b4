/*
 * Builds the result tree for a search that locates change sets. Compute makes one root item per
 * target, each holding three folders: included directly, included indirectly and not included. It
 * then walks the work item hierarchy depth-first, handling each node before its children. For each
 * node, the searched change sets that the node owns are filed into those folders under an entry
 * for the node's work item. Results collect in the observable collection exposed by SearchEntries,
 * and Compute clears that collection first.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.util;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.workitem.wizards;
using System.Collections.ObjectModel;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.workitems.hierarchy;
using com.ibm.team.RTC.NET.diagnostic;
using System.Linq;
using System;
using com.ibm.team.scm.workitem.operations;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    /// <summary>
    /// Receives all its input at construction and fetches nothing, so Compute only rearranges the
    /// lists it was given.
    /// </summary>
    public class LCSResultViewSearchData : ISearchInput
    {
        private readonly String resultDescription;
        private readonly ObservableCollection<ISearchResultObject> resultCollection;
        private readonly List<TargetListViewItem> targetInputDetails;
        /// <summary>
        /// These are the change sets being located. Every hierarchy node is checked against all of
        /// them, and their count is also the total used for the not-included label.
        /// </summary>
        private readonly List<ChangeSetDTO> changeSets;
        /// <summary>
        /// Holds the top-level hierarchy nodes; their descendants are reached through each node's
        /// Children array.
        /// </summary>
        private List<WorkItemHierarchyNodeData> ChangeSetHierarchy;

        /// <summary>
        /// Stores the list references as given, so changes the caller makes to those lists before
        /// Compute runs are seen by Compute.
        /// </summary>
        internal LCSResultViewSearchData(String resultDescription, List<TargetListViewItem> inputDetails, List<ChangeSetDTO> changeSets, List<WorkItemHierarchyNodeData> ChangeSetHierarchy )
        {

            this.resultDescription = resultDescription;
            this.targetInputDetails = inputDetails;
            this.resultCollection = new ObservableCollection<ISearchResultObject>();
            this.changeSets = changeSets;
            this.ChangeSetHierarchy = ChangeSetHierarchy;

        }

        public String Description
        {
            get
            {
                return resultDescription;
            }
        }




        public ObservableCollection<ISearchResultObject> SearchEntries
        {
            get
            {
                return resultCollection;
            }
        }
        /// <summary>
        /// Produces one root entry per target, in the order of the input details list. Done is
        /// called in the finally block, so the progress monitor is finished even when building a
        /// tree throws.
        /// </summary>
        public void Compute(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingChangeSets, 5);
            try
            {
                // Clearing first means a second call to Compute rebuilds the same tree rather than
                // appending duplicate roots.
                resultCollection.Clear();

                // Each target carries its own DirectMatches and IndirectMatches lists, so the same
                // hierarchy is classified differently for each target.
                foreach (TargetListViewItem targetInputDetailse in targetInputDetails)
                {
                    ResultViewTreeItem parentElement = new ResultViewTreeItem(targetInputDetailse.WorkspaceObject.Label, targetInputDetailse.WorkspaceObject.TargetInputType, null, targetInputDetailse, targetInputDetailse.WorkspaceObject.RepositoryUrl);
                    parentElement.Expanded = true;
                    ResultViewTreeItem includedDirectlyFolder = new ResultViewTreeItem(FilesystemUIResourceUtil.ChangeSetsIncludedDirectly, ResultTreeItemType.INCLUDED_FOLDER, parentElement, null, targetInputDetailse.WorkspaceObject.RepositoryUrl);
                    includedDirectlyFolder.Expanded = true;
                    ResultViewTreeItem includedIndirectlyFolder = new ResultViewTreeItem(FilesystemUIResourceUtil.ChangeSetsIncludedIndirectly, ResultTreeItemType.INCLUDED_FOLDER, parentElement, null, targetInputDetailse.WorkspaceObject.RepositoryUrl);
                    includedIndirectlyFolder.Expanded = true;
                    ResultViewTreeItem excludedFolder = new ResultViewTreeItem(FilesystemUIResourceUtil.ChangesetsNotIncluded, ResultTreeItemType.INCLUDED_FOLDER, parentElement, null, targetInputDetailse.WorkspaceObject.RepositoryUrl);
                    excludedFolder.Expanded = true;
                    // Each top-level node is handled first and then its descendants recursively.
                    // All of them add into the same three folders, so each folder holds a flat
                    // list of work item entries, not a nested hierarchy.
                    foreach (WorkItemHierarchyNodeData nodeDto in ChangeSetHierarchy)
                    {
                        PopulateHierarchyNodes(targetInputDetailse, nodeDto, includedDirectlyFolder, includedIndirectlyFolder, targetInputDetailse.DirectMatches, targetInputDetailse.IndirectMatches, targetInputDetailse.OnlyIndirectMatchesFound, excludedFolder);
                        PopulateHierarchyNodesforChildren(targetInputDetailse, nodeDto, includedDirectlyFolder, includedIndirectlyFolder, targetInputDetailse.DirectMatches, targetInputDetailse.IndirectMatches, targetInputDetailse.OnlyIndirectMatchesFound, excludedFolder);

                    }


                    // The three folders are attached in a fixed order even when empty. The root is
                    // added to the collection only after it is complete.
                    parentElement.Add(includedDirectlyFolder);
                    parentElement.Add(includedIndirectlyFolder);
                    parentElement.Add(excludedFolder);
                    resultCollection.Add(parentElement);
                }
            }
            finally
            {
                monitor.Done();

            }
        }

        /// <summary>
        /// Classifies one hierarchy node. Each searched change set that the node also owns, matched
        /// by ItemId, goes to the direct folder if it is in the direct list. Otherwise it goes to
        /// the indirect folder if it is in the indirect list, and to the not-included folder if it
        /// is in neither. A change set in both lists counts as direct only, because that check
        /// comes first. The node's work item entry is attached to a folder only if at least one
        /// change set landed there, so a node owning none of the searched change sets leaves no
        /// trace.
        /// </summary>
        private void PopulateHierarchyNodes(TargetListViewItem targetInputDetailse, WorkItemHierarchyNodeData nodeDto, ResultViewTreeItem includedDirectlyFolder, ResultViewTreeItem includedIndirectlyFolder, List<ChangeSetDisplayItem> changeSetsIncludedDirectly , List<ChangeSetDisplayItem> changeSetsIncludedIndirectly, List<string> changeSetsForWhichIndirectMatchFound, ResultViewTreeItem excludedFolder)
        {
            if (nodeDto == null) return;
            // With no searched change sets nothing can match, so the node is skipped entirely.
            if (changeSets != null && changeSets.Count > 0)
            {
                // Three separate entries are made for the same node because a tree item has one
                // parent, so each folder needs its own.
                ResultViewTreeItem currentNodeChangesetsthink, currentNodeChangesetsindirect, currentNodeChangesetsexcluded;
                if (nodeDto.WorkItem != null)
                {
                    currentNodeChangesetsthink = new ResultViewTreeItem(String.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, nodeDto.WorkItem.Id, nodeDto.WorkItem.Summary), ResultTreeItemType.WORKITEM, includedDirectlyFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                    currentNodeChangesetsindirect = new ResultViewTreeItem(String.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, nodeDto.WorkItem.Id, nodeDto.WorkItem.Summary), ResultTreeItemType.WORKITEM, includedIndirectlyFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                    currentNodeChangesetsexcluded = new ResultViewTreeItem(String.Format(WorkItemUIResourceUtil.WorkItemDisplayFormat, nodeDto.WorkItem.Id, nodeDto.WorkItem.Summary), ResultTreeItemType.WORKITEM, excludedFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                }
                else
                {
                    // A node without a work item gets a placeholder label. The number in it is the
                    // size of the whole list for the target, not the count of change sets under
                    // this node, and the singular message is chosen only when that number is 1.
                    currentNodeChangesetsthink = new ResultViewTreeItem(String.Format(changeSetsIncludedDirectly.Count == 1 ? LCSMessages.LocateChangesetEditorNoWorkItemsforChangeset : LCSMessages.LocateChangesetEditorNoWorkItemsforChangesets, changeSetsIncludedDirectly.Count ), ResultTreeItemType.WORKITEM, includedDirectlyFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                    currentNodeChangesetsindirect = new ResultViewTreeItem(String.Format(changeSetsIncludedIndirectly.Count == 1 ? LCSMessages.LocateChangesetEditorNoWorkItemsforChangeset : LCSMessages.LocateChangesetEditorNoWorkItemsforChangesets, changeSetsIncludedIndirectly.Count), ResultTreeItemType.WORKITEM, includedIndirectlyFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                    // Example: 6 searched change sets with 2 direct and 3 indirect gives 1, so the
                    // singular message is used. With 1 direct and 1 indirect it gives 4, and the
                    // plural message is used.
                    int totalexpected = changeSets.Count - (changeSetsIncludedDirectly.Count + changeSetsIncludedIndirectly.Count);
                    currentNodeChangesetsexcluded = new ResultViewTreeItem(String.Format( totalexpected == 1 ? LCSMessages.LocateChangesetEditorNoWorkItemsforChangeset : LCSMessages.LocateChangesetEditorNoWorkItemsforChangesets, totalexpected), ResultTreeItemType.WORKITEM, excludedFolder, nodeDto.WorkItem, nodeDto.RepositoryUrl);
                }
                currentNodeChangesetsthink.Expanded = true;
                includedIndirectlyFolder.Expanded = true;
                currentNodeChangesetsexcluded.Expanded = true;
                bool atLeastOneMatchinDirect = false;
                bool atLeastOneMatchinIndirect = false;
                bool atLeastOneMatchInexcluded = false;
                foreach (ChangeSetDTO changeSetDto in changeSets)
                {
                    // Only change sets owned by this node are placed; a null ChangeSets array
                    // means none are.
                    if (nodeDto.ChangeSets != null && nodeDto.ChangeSets.ToList().Exists((ChangeSetDTO match) => match.ItemId.Equals(changeSetDto.ItemId)))
                    {
                        if (changeSetsIncludedDirectly.Exists(match => match.ItemId.Equals(changeSetDto.ItemId)))
                        {
                            String dateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                            String leftText = String.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSetDto.Component.Name, changeSetDto.Author.FullName, changeSetDto.Comment, dateLabel);
                            ChangeSetDisplayItem changeSetData = new ChangeSetDisplayItem(changeSetDto);
                            // The workspace is attached only when the target is a workspace or
                            // stream, with the last argument marking the stream case. Other target
                            // types leave Workspace unset.
                            TargetInputDetails targetData = targetInputDetailse.WorkspaceObject;
                            if (targetData != null)
                            {
                                if (targetData.TargetInputType == ResultTreeItemType.WORKSPACE || targetData.TargetInputType == ResultTreeItemType.STREAM)
                                    changeSetData.Workspace = new WorkspaceWrapper(targetData.RepositoryUrl, targetData.ItemId, targetData.Label, null, null, targetData.TargetInputType == ResultTreeItemType.STREAM);
                            }
                            currentNodeChangesetsthink.Add(new ResultViewTreeItem(leftText, ResultTreeItemType.CHANGESET, currentNodeChangesetsthink, changeSetData, nodeDto.RepositoryUrl));
                            atLeastOneMatchinDirect = true;
                        }
                        else if (changeSetsIncludedIndirectly.Exists(match => match.ItemId.Equals(changeSetDto.ItemId)))
                        {
                            String indirectdateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                            String indirectleftText = String.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSetDto.Component.Name, changeSetDto.Author.FullName, changeSetDto.Comment, indirectdateLabel);
                            // The indirect entry is built before the linked item is looked up, so
                            // the included-by folder can be hung under it.
                            ResultViewTreeItem currentChangesetindirect = new ResultViewTreeItem(indirectleftText, ResultTreeItemType.CHANGESET, currentNodeChangesetsindirect, changeSetDto, nodeDto.RepositoryUrl);
                            ChangeSetDisplayItem parentDisplayItem = null;
                            // Uses the same ItemId test as the Exists check above, so
                            // parentDisplayItem is always found whenever this branch runs.
                            foreach (ChangeSetDisplayItem tempDisplayItem in changeSetsIncludedIndirectly)
                            {
                                if (tempDisplayItem.ItemId.Equals(changeSetDto.ItemId))
                                {
                                    parentDisplayItem = tempDisplayItem;
                                    break;
                                }
                            }
                            if (parentDisplayItem != null)
                            {
                                AddLinkedDisplayItemAsChild(currentChangesetindirect, parentDisplayItem , nodeDto.RepositoryUrl);
                            }
                            currentNodeChangesetsindirect.Add(currentChangesetindirect);
                            atLeastOneMatchinIndirect = true;
                        }
                        else
                        {
                            // The change set is owned by the node but is in neither match list for
                            // this target, so it is shown as not included.
                            String excludeddateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(changeSetDto.LastChangeDate);
                            String excludedleftText = String.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSetDto.Component.Name, changeSetDto.Author.FullName, changeSetDto.Comment, excludeddateLabel);
                            currentNodeChangesetsexcluded.Add(new ResultViewTreeItem(excludedleftText, ResultTreeItemType.CHANGESET, currentNodeChangesetsexcluded, changeSetDto, nodeDto.RepositoryUrl));
                            atLeastOneMatchInexcluded = true;
                        }
                    }
                    
                }
                if (atLeastOneMatchinDirect)
                {
                    includedDirectlyFolder.Add(currentNodeChangesetsthink);
                }
                if (atLeastOneMatchinIndirect)
                {
                    includedIndirectlyFolder.Add(currentNodeChangesetsindirect);
                }
                if (atLeastOneMatchInexcluded)
                {
                    excludedFolder.Add(currentNodeChangesetsexcluded);
                }
            }
        }

        /// <summary>
        /// When the indirect match has a LinkedChangeSetItem, adds an included-by folder under the
        /// change set entry, holding one entry for that linked change set. Without a linked item,
        /// nothing is added. The label uses the display item's own component and contributor names,
        /// in the same format as the other change set entries.
        /// </summary>
        private void AddLinkedDisplayItemAsChild( ResultViewTreeItem parent , ChangeSetDisplayItem parentDisplayItem , String repositoryUrl)
        {
            ChangeSetDisplayItem childChangeSetItem = parentDisplayItem.LinkedChangeSetItem;
            if (childChangeSetItem != null)
            {
               ResultViewTreeItem includedByItemFolder = new ResultViewTreeItem(FilesystemUIResourceUtil.IncludedByFolderTitle, ResultTreeItemType.EXCLUDED_FOLDER, parent, null, repositoryUrl);
               includedByItemFolder.Expanded = true;
               parent.Add(includedByItemFolder);
               String dateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(childChangeSetItem.LastChangeDate);
               String leftText = String.Format(FilesystemUIResourceUtil.ChangesetsFormat, childChangeSetItem.ComponentName, childChangeSetItem.ContributorName, childChangeSetItem.Comment, dateLabel);
               ResultViewTreeItem childtreeItem = new ResultViewTreeItem(leftText, ResultTreeItemType.CHANGESET, includedByItemFolder, childChangeSetItem, repositoryUrl);
               includedByItemFolder.Add(childtreeItem);
            }
        }
            /// <summary>
            /// Recursively visits every descendant of nodeDto depth-first, handling each child
            /// before that child's own children. Each child is given its parent's RepositoryUrl, so
            /// the top-level node's URL carries down the whole subtree. Recursion depth equals the
            /// depth of the hierarchy.
            /// </summary>
            private void PopulateHierarchyNodesforChildren(TargetListViewItem targetInputDetailse, WorkItemHierarchyNodeData nodeDto, ResultViewTreeItem includedDirectlyFolder, ResultViewTreeItem includedIndirectlyFolder, List<ChangeSetDisplayItem> changeSetsIncludedDirectly, List<ChangeSetDisplayItem> changeSetsIncludedIndirectly, List<string> changeSetsForWhichIndirectMatchFound, ResultViewTreeItem excludedFolder)
        {
            if (nodeDto == null) return;
                WorkItemHierarchyDTO[] children = nodeDto.Children;
                if (children == null || children.Length == 0 ) return;
                foreach (WorkItemHierarchyNodeDTO childNodeDto in children )
                {
                
                    // Wraps the child DTO in the node data type so that PopulateHierarchyNodes can
                    // take it.
                    WorkItemHierarchyNodeData thisNodeData = new WorkItemHierarchyNodeData
                    {
                        ChangeSets = childNodeDto.ChangeSets,
                        WorkItem = childNodeDto.WorkItem,
                        Children = childNodeDto.Children,
                        RepositoryUrl = nodeDto.RepositoryUrl
                    };
                    PopulateHierarchyNodes(targetInputDetailse, thisNodeData, includedDirectlyFolder, includedIndirectlyFolder, changeSetsIncludedDirectly, changeSetsIncludedIndirectly, changeSetsForWhichIndirectMatchFound,excludedFolder);
                    // The callee also returns on an empty array, so this null check only saves a
                    // call.
                    if(thisNodeData.Children != null )
                        PopulateHierarchyNodesforChildren(targetInputDetailse, thisNodeData, includedDirectlyFolder, includedIndirectlyFolder, changeSetsIncludedDirectly, changeSetsIncludedIndirectly, changeSetsForWhichIndirectMatchFound,excludedFolder);
                    }
            
        }
    }
}
