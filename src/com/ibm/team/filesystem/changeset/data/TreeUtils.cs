/*
 * Builds the change set explorer's tree of ChangesetTreeItem nodes from sync DTOs fetched through
 * a RawChangeSetDataProvider, one level at a time as nodes are expanded. GetComponents adds
 * component nodes, and the Populate and Load methods expand a chosen node into change sets,
 * baselines, related change sets, folders, files, symbolic links and port sources. New component,
 * change set and baseline nodes get an UnresolvedChildrenPlaceholderItem child so they can be
 * expanded later. Folder and file population shares a moved-file map built before any change is
 * visited, so the two halves of a move merge into one node. The methods that take a progress
 * monitor begin work on it and call Done in a finally block, and glyph helpers set the icons and
 * overlays of the nodes they create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.ui.util;

using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.patch;

using com.ibm.team.RTC.NET.diagnostic;


using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest;


namespace com.ibm.team.filesystem.changeset.data
{
    /// <summary>
    /// Static helpers only; the sole fields are the three change-type codes, so calls share no
    /// state beyond the tree collections, providers and moved-file maps passed in.
    /// </summary>
    internal class TreeUtils
    {
	    /// <summary>
	    /// Change-type codes that GetComponents passes to LoadComponentData, one per component
	    /// list. Only ADD_TYPE and REMOVE_TYPE select an overlay; CHANGE_TYPE leaves the component
	    /// node's overlay as it was.
	    /// </summary>
	    private static int ADD_TYPE = 1;
	    private static int REMOVE_TYPE = 2;
	    private static int CHANGE_TYPE = 3;


        /// <summary>
        /// Builds the Arguments for a selected node from the ChangeSyncDTO found on it, the given
        /// repository and workspace, and the node's change set and component ids. Returns null when
        /// no node is selected or the node carries no ChangeSyncDTO, so callers must check for null
        /// before use.
        /// </summary>
        public static Arguments getArguments(ChangesetTreeItem selectedItem, string repositoryURL, string workspaceID)
	    {
		    Arguments args = null;
		    if (selectedItem != null) {
                ChangeSyncDTO handle = selectedItem.FindHandleOfType<ChangeSyncDTO>();
			    if (handle == null)
					return null;

			    args = new Arguments(handle);
			    args.repositoryURL = repositoryURL;
			    args.workspaceID = workspaceID;
			    args.changesetID = selectedItem.ChangeSetID;
                args.componentID = selectedItem.ComponentID;
		    }

		    return args;
	    }

        /// <summary>
        /// Adds one node per included component under parent, or to the top-level collection when
        /// parent is null. The 500 units of work are split as 50 for fetching components, 50 for
        /// fetching their names and 400 shared by the per-component loads.
        /// </summary>
        public static void GetComponents(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, RawChangeSetDataProvider rDP, string workspaceID, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ComputingComponents, 500);
            // GetComponentItemIds turns a null compDTO into an empty id array, so the name lookup
            // below still runs before compDTO is checked for null.
            CESyncDTO compDTO = rDP.GetComponents(new SubProgressMonitor(monitor, 50));

                     // Get the component names to prefetch
                    IDictionary<string, string> compNameCache =
                        rDP.GetComponentNames(new SubProgressMonitor(monitor, 50), GetComponentItemIds(compDTO));

            try
            {
                if (compDTO != null)
                {
                    // Work remaining
                    int itemsToVisit = 0;
                    // Counts every id in the three lists, including ones ShouldIncludeComponent
                    // later skips, to size each per-component share of progress.
                    if (compDTO.AddedComponents != null)
                        itemsToVisit += compDTO.AddedComponents.Length;
                    if (compDTO.ChangedComponents != null)
                        itemsToVisit += compDTO.ChangedComponents.Length;
                    if (compDTO.RemovedComponents != null)
                        itemsToVisit += compDTO.RemovedComponents.Length;
                    // Integer share of the 400 units per component: 3 components give 133 each,
                    // and 401 or more give 0 each. With no components the share is set to 1,
                    // though no load then runs.
                    if (itemsToVisit > 0)
                        itemsToVisit = 400 / itemsToVisit;
                    else
                        itemsToVisit = 1;   // Unless there are zero items.

                    // The three lists are visited in added, changed, removed order with the same
                    // code, differing only in the change-type code; an id in more than one list
                    // reaches LoadComponentData once per list.
                    if (compDTO.AddedComponents != null)
                    {
                        foreach (String s in compDTO.AddedComponents)
                        {
                            if (rDP.ShouldIncludeComponent(s))
                                LoadComponentData(_changesetCollection, parent, compNameCache, s, ADD_TYPE, rDP.IsIncoming, workspaceID, new SubProgressMonitor(monitor, itemsToVisit));
                        }
                    }
                    if (compDTO.ChangedComponents != null)
                    {
                        foreach (String s in compDTO.ChangedComponents)
                        {
                            if (rDP.ShouldIncludeComponent(s))
                                LoadComponentData(_changesetCollection, parent, compNameCache, s, CHANGE_TYPE, rDP.IsIncoming, workspaceID, new SubProgressMonitor(monitor, itemsToVisit));
                        }
                    }
                    if (compDTO.RemovedComponents != null)
                    {
                        foreach (String s in compDTO.RemovedComponents)
                        {
                            if (rDP.ShouldIncludeComponent(s))
                                LoadComponentData(_changesetCollection, parent, compNameCache, s, REMOVE_TYPE, rDP.IsIncoming, workspaceID, new SubProgressMonitor(monitor, itemsToVisit));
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
        /// Gets the ids for the components in a sync DTO.
        /// </summary>
        /// <returns>Array of component ids or an empty array.</returns>
        private static String[] GetComponentItemIds(CESyncDTO dto)
        {
            // Concatenates added, changed and then removed ids without removing duplicates; a null
            // dto or a null list contributes nothing.
            List<String> componentIds = new List<string>(1);
            if (dto != null)
            {
                if (dto.AddedComponents != null)
                    componentIds.AddRange(dto.AddedComponents);
                if (dto.ChangedComponents != null)
                    componentIds.AddRange(dto.ChangedComponents);
                if (dto.RemovedComponents != null)
                    componentIds.AddRange(dto.RemovedComponents);
            }
            return componentIds.ToArray();
        }

        /// <summary>
        /// Finds or creates the component node and sets its add or remove overlay from the
        /// direction and change type. A new node is attached under parent, or to the top-level
        /// collection, and gets a placeholder child for lazy expansion. The 100 units begun here
        /// are finished with no intermediate progress.
        /// </summary>
        private static void LoadComponentData(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent,
		        IDictionary<string, string> componentNames, string componentID, int changeType, bool isInComing, string workspaceID, IProgressMonitor monitor)
	    {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingComponents, 100);
            try
            {
                string fileName;
                // Ids missing from the prefetched names map are labelled with the unresolved-path
                // text instead of failing.
                if (!componentNames.TryGetValue(componentID, out fileName)) {
                    fileName = ChangeSetExplorerResources.UnresolvedPath;
                }
                bool isNew = false;
                // GetComponent searches only the top-level collection, so an existing node is
                // reused only when it sits there; otherwise a new node is created and isNew marks
                // it for attaching below.
                ChangesetTreeItem componentItem = GetComponent(_changesetCollection, componentID);

                if (componentItem == null)
                {
                    componentItem = new ChangesetTreeItem(fileName, parent, ChangesetTreeItemType.COMPONENT, null, null, componentID);
                    componentItem.IsIncoming = isInComing;
                    componentItem.OwningWorkspaceID = workspaceID;
                    isNew = true;
                }

                // Incoming ADD_TYPE gets the incoming-add overlay and outgoing REMOVE_TYPE the
                // outgoing-delete one, and so on; CHANGE_TYPE sets nothing, so a reused node keeps
                // any overlay set while visiting an earlier list.
                if (isInComing)
                {
                    if (changeType == ADD_TYPE)
                        componentItem.Overlay1 = "..\\images\\inadd_ovr.gif"; //$NON-NLS-1$
                    else
                        if (changeType == REMOVE_TYPE)
                        componentItem.Overlay1 = "..\\images\\indel_ovr.gif"; //$NON-NLS-1$
                }
                else
                {
                    if (changeType == ADD_TYPE)
                        componentItem.Overlay1 = "..\\images\\outadd_ovr.gif"; //$NON-NLS-1$
                    else
                        if (changeType == REMOVE_TYPE)
                        componentItem.Overlay1 = "..\\images\\outdel_ovr.gif"; //$NON-NLS-1$
                }

                // Only a new node is attached and given a placeholder, so a reused node is not
                // added twice and keeps its existing children.
                if (isNew)
                {
                    if (parent == null)
                        _changesetCollection.Add(componentItem);
                    else
                        parent.Add(componentItem);
                    componentItem.Add(new UnresolvedChildrenPlaceholderItem(componentItem));
                }
            }
            finally
            {
                monitor.Done();
            }
	    }

        /// <summary>
        /// Linear scan of the collection's own items, not their descendants, returning the first
        /// COMPONENT node whose ComponentID equals componentID; a null or empty collection, or no
        /// match, gives null.
        /// </summary>
        static ChangesetTreeItem GetComponent(ChangesetTreeItems collection, string componentID)
        {
            ChangesetTreeItem retval = null;
            if (collection != null)
            {
                if (collection.Count != 0)
                {
                    foreach (ChangesetTreeItem item in collection)
                    {
                        if (item.Type == ChangesetTreeItemType.COMPONENT && item.ComponentID.Equals(componentID))
                        {
                            retval = item;
                            break;
                        }
                    }
                }
            }
            return retval;
        }

	    /// <summary>
	    /// Fetches one component's structural changes, in the provider's context when it has a
	    /// context id, and builds one folder node per changed folder under
	    /// componentChangesetTreeItem. Returns only the folder nodes that received children, since
	    /// PopulateFolders drops the rest.
	    /// </summary>
	    public static List<ChangesetTreeItem> LoadComponentDataForStructuralView(ChangesetTreeItems _changesetCollection, 
            RawChangeSetDataProvider rDP, String componentID, ChangesetTreeItem componentChangesetTreeItem, IProgressMonitor monitor)
	    {
	        monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingStructuralChanges, 100);
            try
            {
                List<ChangesetTreeItem> result = new List<ChangesetTreeItem>();
                ParmsContext context = null;
                if (rDP.ContextID != null)
                {
                    context = ChangeSetExplorerUtil.GetParmsContext(rDP.ContextID, rDP.RepositoryURL, rDP.ContextIDType);
                }
                // Context stays null when the provider has no context id, and the parameters are
                // then built without one.
                ParmsResolveChangeSet parms = ChangeSetExplorerUtil.GetParmsResolveChangeSet(context, false, true, null);
                ChangeSetSyncDTO changeset = rDP.GetStructuralChanges(componentID, parms, monitor);
                ChangeFolderSyncDTO[] folders = changeset.Changes;
                bool unresolvedPath = false;

                if (folders != null)
                {
                    // Folders are sorted by path so the tree lists them in order; a folder with a
                    // null path compares as equal to any other.
                    Array.Sort(folders, delegate(ChangeFolderSyncDTO dto1, ChangeFolderSyncDTO dto2)
                    {
                        return (dto1.Path != null) ? dto1.Path.CompareTo(dto2.Path) : 0;
                    });
                    // The map is built from every folder before any folder is populated, because
                    // the paired half of a move may lie in a different folder than the move entry
                    // and must find it already mapped.
                    IDictionary<String, MovedFileInfo> movedFileMap = CreateMovedFileMap(folders);
                    // unresolvedPath is overwritten for each folder, but this loop only ever sets
                    // HasUnresolvedPaths to true, so one unresolved folder flags the whole load.
                    for (int i = 0; i < folders.Length; i++)
                    {
                        result.AddRange(PopulateFolders(_changesetCollection, componentChangesetTreeItem, folders[i], rDP.IsIncoming,
                            changeset.ChangeSetItemId, componentID, out unresolvedPath, movedFileMap));
                        if (unresolvedPath)
                            rDP.HasUnresolvedPaths = true;
                    }
                    // The map is local to this load and is cleared once every folder has been
                    // populated.
                    if (movedFileMap != null)
                        movedFileMap.Clear();
                }
                return result;
            }
            finally
            {
                monitor.Done();
            }
	    }

        /// <summary>
        /// For each change set of the component, adds a RelatedChangeSetsGroupItem whose label
        /// wraps the change set's display string in the related-header format, with the provider's
        /// context and a placeholder child. Of the 200 units, 50 go to the component fetch and 100
        /// to the change set fetch.
        /// </summary>
        public static List<ChangesetTreeItem> PopulateChangeSetsAsRelatedNode(ChangesetTreeItems _changesetCollection, 
            RawChangeSetDataProvider rDP, ChangesetTreeItem parent, string componentID, IProgressMonitor monitor)
	    {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 200); // Somewhat arbitrary amount of work

            try
            {
                List<ChangesetTreeItem> result = new List<ChangesetTreeItem>();
                CEComponentSyncDTO compDTO = rDP.GetChangedComponent(componentID, new SubProgressMonitor(monitor, 50));
                if (compDTO != null)
                {
                    if (compDTO.ChangeSets != null)
                    {
                        ChangeSetSyncDTO[] changesets = rDP.GetChangeSets(compDTO.ChangeSets, rDP.ContextID, rDP.ContextIDType,false, new SubProgressMonitor(monitor, 100));
                        if (changesets != null)
                        {
                            foreach (ChangeSetSyncDTO csDTO in changesets)
                            {
                                // Unlike the plain change set nodes, this label gets no
                                // inaccessible-change suffix and no glyph is set on the group
                                // item.
                                string displayname = string.Format(ChangeSetExplorerResources.ChangeSetsRelatedToHeader, GetChangeSetDisplayString(csDTO.AuthorContributorName, GetWorkItemString(csDTO), csDTO.ChangeSetComment));


                                RelatedChangeSetsGroupItem changesetItem = new RelatedChangeSetsGroupItem(displayname, csDTO.ChangeSetItemId, csDTO.ComponentItemId);
                                result.Add(changesetItem);
                                changesetItem.ContextID = rDP.ContextID;
                                changesetItem.ContextIDType = rDP.ContextIDType;
                                parent.Add(changesetItem);
                                changesetItem.Add(new UnresolvedChildrenPlaceholderItem(changesetItem));
                            }
                        }
                    }
                }
                return result;
            }
            finally
            {
                monitor.Done();
            }
	    }

        /// <summary>
        /// Adds one CHANGESET node per DTO returned for the single id changeSetID rather than the
        /// component's whole change set list; that list is only checked to be non-null before
        /// fetching. The fetch passes one more true argument than the calls in the other populate
        /// methods.
        /// </summary>
        public static List<ChangesetTreeItem> PopulateRelatedChangeSets(ChangesetTreeItems treeItemsCollection, RawChangeSetDataProvider rDP, ChangesetTreeItem parent, string changeSetID, string componentID, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 200);//somewhat arbitrary amount of work
            try
            {
                List<ChangesetTreeItem> result = new List<ChangesetTreeItem>();
                CEComponentSyncDTO compDTO = rDP.GetChangedComponent(componentID, new SubProgressMonitor(monitor, 50));
                if (compDTO != null)
                {
                    if (compDTO.ChangeSets != null)
                    {
                        var selectedChangeSet = new string[] { changeSetID };
                        ChangeSetSyncDTO[] changesets = rDP.GetChangeSets(selectedChangeSet, rDP.ContextID, rDP.ContextIDType, false, true, 
                            new SubProgressMonitor(monitor,100));
                        if (changesets != null)
                        {
                            foreach (ChangeSetSyncDTO csDTO in changesets)
                            {
                                string displayname = GetChangeSetDisplayString(csDTO.AuthorContributorName, GetWorkItemString(csDTO), csDTO.ChangeSetComment);
                                // Inaccessible-change suffix: a count of 1 uses the singular
                                // format with just the name, while a count of 3 uses the plural
                                // format with the name and 3.
                                if (csDTO.InaccessibleChanges > 0)
                                {
                                    displayname = csDTO.InaccessibleChanges == 1
                                        ? string.Format(ChangeSetExplorerResources.ChangeSetDisplayNameWithInAccesibleChange, displayname)
                                        : string.Format(ChangeSetExplorerResources.ChangeSetDisplayNameWithInAccesibleChanges, displayname, csDTO.InaccessibleChanges);
                                }
                                ChangesetTreeItem changesetItem = new ChangesetTreeItem(displayname, parent, ChangesetTreeItemType.CHANGESET, 
                                    csDTO, csDTO.ChangeSetItemId, csDTO.ComponentItemId);
                                result.Add(changesetItem);
                                changesetItem.ContextID = rDP.ContextID;
                                changesetItem.ContextIDType = rDP.ContextIDType;
                                SetChangeSetGlyph(changesetItem, csDTO);
                                parent.Add(changesetItem);
                                changesetItem.Add(new UnresolvedChildrenPlaceholderItem(changesetItem));
                            }
                        }
                    }
                }
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

	    /// <summary>
	    /// Expands a component into change set nodes followed by baseline nodes under parent.
	    /// Change sets take two passes: the first builds each node and collects the ids of port
	    /// sources needing details, and one batch fetch afterwards fills PortSourceChangeDetail on
	    /// the nodes so LoadChangeSet can later show port-source children.
	    /// </summary>
	    public static List<ChangesetTreeItem> PopulateChangeSetsAndBaselines(ChangesetTreeItems _changesetCollection, 
            RawChangeSetDataProvider rDP, ChangesetTreeItem parent, String componentID, IProgressMonitor monitor)
	    {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 200); // Somewhat arbitrary amount of work

            try
            {
                List<ChangesetTreeItem> result = new List<ChangesetTreeItem>();
                // Shared by all change sets in the first pass; HasPortInfo adds an id only when it
                // is absent, so a port source used by several change sets is fetched once.
                List<string> changeIdsToFetchDetails = new List<String>();

                CEComponentSyncDTO compDTO = rDP.GetChangedComponent(componentID, new SubProgressMonitor(monitor, 50));
                if (compDTO != null)
                {
                    if (compDTO.ChangeSets != null)
                    {
                        ChangeSetSyncDTO[] changesets = rDP.GetChangeSets(compDTO.ChangeSets, rDP.ContextID, rDP.ContextIDType, false, new SubProgressMonitor(monitor, 100));
                        if (changesets != null)
                        {
                            foreach (ChangeSetSyncDTO csDTO in changesets)
                            {
                                string displayname = GetChangeSetDisplayString(csDTO.AuthorContributorName, GetWorkItemString(csDTO), csDTO.ChangeSetComment);
                                if (csDTO.InaccessibleChanges > 0)
                                {
                                    displayname = csDTO.InaccessibleChanges == 1 
                                        ? string.Format(ChangeSetExplorerResources.ChangeSetDisplayNameWithInAccesibleChange, displayname)
                                        : string.Format(ChangeSetExplorerResources.ChangeSetDisplayNameWithInAccesibleChanges, displayname, csDTO.InaccessibleChanges);
                                }
                                ChangesetTreeItem changesetItem = new ChangesetTreeItem(displayname, parent,
                                                                                        ChangesetTreeItemType.CHANGESET,
                                                                                        csDTO, csDTO.ChangeSetItemId,
                                                                                        csDTO.ComponentItemId);
                                result.Add(changesetItem);
                                changesetItem.ContextID = rDP.ContextID;
                                changesetItem.ContextIDType = rDP.ContextIDType;
                                SetChangeSetGlyph(changesetItem, csDTO);
                                parent.Add(changesetItem);
                                PortDetails portDetails;
                                // HasPortInfo returns false for a change set with no source or
                                // whose source is itself, and the node is then left without
                                // PortInfo.
                                if (HasPortInfo(csDTO, changeIdsToFetchDetails, out portDetails))
                                {
                                    changesetItem.HasPortInfo = true;
                                    changesetItem.PortInfo = portDetails;
                                }
                                changesetItem.Add(new UnresolvedChildrenPlaceholderItem(changesetItem));
                            }
                            // The detail fetch runs only when some change set has a port source;
                            // matching by change set id afterwards lets details arrive in any
                            // order.
                            if (changeIdsToFetchDetails.Count > 0)
                            {
                                ChangeSetSyncDTO[] details = rDP.GetChangeSets(
                                    changeIdsToFetchDetails.ToArray(), rDP.ContextID, rDP.ContextIDType,
                                    false, new SubProgressMonitor(monitor, 100));
                                // result holds only change set nodes at this point, since
                                // baselines are added below, so only those nodes' PortInfo is
                                // updated.
                                UpdatePortDetailInChangeSetTreeItem(result, details);
                            }
                        }
                    }

                    if (compDTO.Baselines != null)
                    {
                        // Splits 50 units among the baselines with integer division, so 3
                        // baselines get 16 each. More than 50 baselines give 0 units each. An
                        // empty, non-null array gives 0 units and the loop does not run.
                        int numberOfBaselines = compDTO.Baselines.Length > 0 ? 50 / compDTO.Baselines.Length : 0;
                        // Each baseline's id and name come from a separate provider call made
                        // inside the loop.
                        foreach (String baseline in compDTO.Baselines)
                        {
                            RawChangeSetDataProvider.BaselineIdName idName = rDP.GetBaselineIdName(componentID, baseline, new SubProgressMonitor(monitor, numberOfBaselines));
                            // The label joins the baseline id and name with a colon, so an id of
                            // 12 and a name of Beta give 12:Beta.
                            ChangesetTreeItem baselineItem = new ChangesetTreeItem(string.Format("{0}:{1}", idName.baselineId, idName.baselineName), parent,  //$NON-NLS-1$ //$NON-NLS-2$
                                ChangesetTreeItemType.BASELINE, null, null, componentID, baseline, idName.baselineId, idName.baselineName);
                            result.Add(baselineItem);
                            // The baseline's own id becomes the node's context, with type
                            // baseline; PopulateChangeSetsUnderBaselines reads parent.ContextID to
                            // fetch this baseline, and its change set nodes inherit both values.
                            baselineItem.ContextID = baseline;
                            baselineItem.ContextIDType = "baseline"; //$NON-NLS-1$
                            baselineItem.IsIncoming = rDP.IsIncoming;
                            parent.Add(baselineItem);
                            baselineItem.Add(new UnresolvedChildrenPlaceholderItem(baselineItem));
                        }
                    }
                }
                return result;
            }
            finally
            {
                monitor.Done();
            }
	    }

        /// <summary>
        /// Expands a baseline node into its change set nodes. The baseline is looked up by
        /// parent.ContextID, so parent must be a baseline node built by
        /// PopulateChangeSetsAndBaselines, while the change sets themselves are fetched in the
        /// provider's context.
        /// </summary>
        public static List<ChangesetTreeItem> PopulateChangeSetsUnderBaselines(ChangesetTreeItems _changesetCollection, RawChangeSetDataProvider rDP, ChangesetTreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 200); // Somewhat arbitrary amount of work

            try
            {
                List<ChangesetTreeItem> result = new List<ChangesetTreeItem>();
                CEBaselineSyncDTO baseline = rDP.GetBaselines(parent.ContextID, new SubProgressMonitor(monitor, 50));
                if (baseline != null)
                {
                    if (baseline.ChangeSets != null)
                    {
                        ChangeSetSyncDTO[] changesets = rDP.GetChangeSets(baseline.ChangeSets, rDP.ContextID, rDP.ContextIDType, false, new SubProgressMonitor(monitor, 100));
                        if (changesets != null)
                        {
                            foreach (ChangeSetSyncDTO csDTO in changesets)
                            {
                                // These labels get no inaccessible-change suffix, and no port
                                // information is set on the nodes here.
                                string displayname = GetChangeSetDisplayString(csDTO.AuthorContributorName, GetWorkItemString(csDTO), csDTO.ChangeSetComment);
                                ChangesetTreeItem changesetItem = new ChangesetTreeItem(displayname, parent,
                                                                                        ChangesetTreeItemType.CHANGESET, csDTO, csDTO.ChangeSetItemId,
                                                                                        csDTO.ComponentItemId);
                                result.Add(changesetItem);
                                // Children take the baseline's context rather than the provider's,
                                // so LoadChangeSet later fetches their contents in that baseline's
                                // context.
                                changesetItem.ContextID = parent.ContextID;
                                changesetItem.ContextIDType = parent.ContextIDType;
                                SetChangeSetGlyph(changesetItem, csDTO);
                                parent.Add(changesetItem);
                                changesetItem.Add(new UnresolvedChildrenPlaceholderItem(changesetItem));
                            }
                        }
                    }
                }

                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Expands a change set node into folder nodes, then adds port-source nodes when the change
        /// set has port info. The change set is fetched in the node's own context, so a node
        /// created under a baseline loads in that baseline's context.
        /// </summary>
        public static List<ChangesetTreeItem> LoadChangeSet(ChangesetTreeItems _changesetCollection, RawChangeSetDataProvider rDP,
            String changeSetID, ChangesetTreeItem changeSetChangesetTreeItem, IProgressMonitor monitor)
	    {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.LoadingChangeSets, 100);
            try
            {
                List<ChangesetTreeItem> result = new List<ChangesetTreeItem>();

                ChangeSetSyncDTO changeset = rDP.GetChangeSet(changeSetID, changeSetChangesetTreeItem.ContextID, changeSetChangesetTreeItem.ContextIDType, true, new SubProgressMonitor(monitor, 100));
                ChangeFolderSyncDTO[] folders = changeset.Changes;
                bool unresolvedPath = false;
                if (folders != null)
                {
                    IDictionary<String, MovedFileInfo> movedFileMap = CreateMovedFileMap(folders);
                    for (int i = 0; i < folders.Length; i++)
                    {
                        // The component id comes from the fetched change set rather than the node;
                        // otherwise this mirrors LoadComponentDataForStructuralView, except that
                        // the folders here are not sorted first.
                        result.AddRange(PopulateFolders(_changesetCollection, changeSetChangesetTreeItem, folders[i], rDP.IsIncoming, changeset.ChangeSetItemId, changeset.ComponentItemId, out unresolvedPath, movedFileMap));
                        if (unresolvedPath)
                            rDP.HasUnresolvedPaths = true;
                    }
                    if (movedFileMap != null)
                        movedFileMap.Clear();
                }

                // PortInfo is set only by PopulateChangeSetsAndBaselines; port-source nodes are
                // added after the folders, so they follow them among the node's children.
                if (changeSetChangesetTreeItem.HasPortInfo)
                {
                    result.AddRange(CreateNodesForPortSources(changeSetChangesetTreeItem));
                }
                return result;
            }
            finally
            {
                monitor.Done();
            }
	    }

        /// <summary>
        /// Moved files are represented as two changes (delete and add).  We need to combine these changes into one entry in the result dictionary.  The
        /// add will not know the file was moved unless it processes the delete first.
        /// </summary>
        private static IDictionary<String, MovedFileInfo> CreateMovedFileMap(ICollection<ChangeFolderSyncDTO> changes)
        {
            // Keys are VersionableItemId values. Only file and symbolic link changes are
            // considered, and a null collection or a folder with null Changes contributes nothing.
            IDictionary<String, MovedFileInfo> map = new Dictionary<String, MovedFileInfo>(1);
            if (changes == null)
                return map;

            foreach (var folder in changes)
            {
                if (folder.Changes == null)
                    continue;

                foreach (var change in folder.Changes)
                {
                    // The first move-type change seen for an item id wins, and later ones with the
                    // same id are ignored.
                    if ((FilesystemClient.IsFile(change) || FilesystemClient.IsSymLink(change)) && change.MoveType)
                    {
                        if (map.ContainsKey(change.VersionableItemId))
                            continue;
                        map.Add(change.VersionableItemId, new MovedFileInfo(change));
                    }
                    else if (FilesystemClient.IsFile(change)) //need to set the movedFrom variable on the add
                    {
                        // Only non-move file changes are paired here, and only when their move
                        // entry came earlier in iteration order; a non-move symbolic link change
                        // gets its pairing later in PopulateSymLinkChanges. An empty PathHint
                        // leaves MovedFrom unset.
                        if (map.ContainsKey(change.VersionableItemId))
                        {
                            MovedFileInfo movedFileInfo = null;
                            map.TryGetValue(change.VersionableItemId, out movedFileInfo);
                            if (movedFileInfo != null && change.PathHint != String.Empty)
                                movedFileInfo.MovedFrom = change.PathHint;
                        }
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// Builds a folder node for one changed folder and fills it with its file, folder and
        /// symbolic link changes. The node is attached under parent, or to the top-level collection
        /// when parent is null, only if it ended up with children; the returned list then holds
        /// that one node, otherwise it is empty.
        /// </summary>
        public static List<ChangesetTreeItem> PopulateFolders(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent,
                                            ChangeFolderSyncDTO cfsDTO, bool isIncoming, String associatedChangesetID,
                                            String associatedComponentID, out bool hasUnresolvedPaths, IDictionary<String, MovedFileInfo> movedFileMap)
        {
            String pathName = cfsDTO.Path;
            ChangesetTreeItem folder = null;
            List<ChangesetTreeItem> result = new List<ChangesetTreeItem>();
            // Set up changes under the parent
            if (string.IsNullOrEmpty(pathName))
                pathName = ChangeSetExplorerResources.UnresolvedPath;

            folder = new ChangesetTreeItem(pathName, parent, ChangesetTreeItemType.FOLDER, cfsDTO);
            // FolderChange may be null, in which case SetFolderGlph sets no overlay on the node.
            SetFolderGlph(folder, isIncoming, cfsDTO.FolderChange);
            // Reports an unresolved path when the folder's path was empty or already contained the
            // unresolved text, but only if the folder has a change list; a null list is not
            // reported.
            hasUnresolvedPaths = (pathName.Contains(ChangeSetExplorerResources.UnresolvedPath) && (cfsDTO.Changes != null));
            PopulateChanges(_changesetCollection, folder, cfsDTO.Changes, isIncoming, associatedChangesetID, associatedComponentID, movedFileMap);

            // The folder stays empty when its change list is null or every change was the non-move
            // half of a file move, since those add no node, and such folders are dropped.
            if (folder.Count != 0)
            {
                if (parent != null)
                    parent.Add(folder);
                else
                    _changesetCollection.Add(folder);
                result.Add(folder);
            }
            return result;
        }

        /// <summary>
        /// Sorts csDTO in place by VersionableName, so the caller's array is reordered, then
        /// dispatches each change to the file, folder or symbolic link builder; other types are
        /// only traced as warnings. A null array adds nothing.
        /// </summary>
        public static void PopulateChanges(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, ChangeSyncDTO[] csDTO, bool isIncoming, String associatedChangesetID, String associatedComponentID, IDictionary<String, MovedFileInfo> movedFileMap)
        {
            if (csDTO == null)
                return;
            // Sort by the changes in the folder for orderly presentation.
            Array.Sort(csDTO, delegate(ChangeSyncDTO dto1, ChangeSyncDTO dto2){
                // A change with a null name compares as equal to any other, so its place in the
                // sorted order is not fixed.
                return (dto1.VersionableName != null) ? dto1.VersionableName.CompareTo(dto2.VersionableName) : 0;
            });

            for (int i = 0; i < csDTO.Length; i++)
            {
                // The sorted order decides whether a move entry or its paired non-move change is
                // visited first; the file builder handles either order.
                if (FilesystemClient.IsFile(csDTO[i]))
                    PopulateFileChanges(_changesetCollection, parent, csDTO[i], movedFileMap, isIncoming, associatedChangesetID, associatedComponentID);
                else if (FilesystemClient.IsFolder(csDTO[i]))
                    PopulateFolderChanges(_changesetCollection, parent, csDTO[i], isIncoming, associatedChangesetID, associatedComponentID);
                else if (FilesystemClient.IsSymLink(csDTO[i]))
                    PopulateSymLinkChanges(_changesetCollection, parent, csDTO[i],  movedFileMap, isIncoming, associatedChangesetID, associatedComponentID);
                else
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Change Explorer - Unknown Type Found - " + csDTO[i].VersionableItemType);
            }
        }

        /// <summary>
        /// Symbolic link counterpart of PopulateFileChanges: a non-move change belonging to a
        /// mapped move merges its state ids and path into the move's DTO and adds no node, and any
        /// other change adds a SYMLINK node. Unlike the file version, the move title uses MovedFrom
        /// directly, with no fallback to PathHint when it is empty.
        /// </summary>
        private static void PopulateSymLinkChanges(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, ChangeSyncDTO changeDTO, 
                    IDictionary<String, MovedFileInfo> movedFileMap, bool isIncoming, String associatedChangesetID, String associatedComponentID)
        {
            if (changeDTO == null)
                return;

            ChangesetTreeItem symLinkChange;
            MovedFileInfo movedSymLinkInfo = null;
            // movedSymLinkInfo stays null when there is no map or no entry for this item.
            if (movedFileMap != null)
                movedFileMap.TryGetValue(changeDTO.VersionableItemId, out movedSymLinkInfo);

            // State ids are copied only when empty on the move DTO, so the first value seen wins,
            // whereas MovedFrom is overwritten with each such change's PathHint.
            if (!changeDTO.MoveType && movedSymLinkInfo != null) //need to collect the before and after data in the dto
            {
                if (String.IsNullOrEmpty(movedSymLinkInfo.DTO.AfterStateId))
                    movedSymLinkInfo.DTO.AfterStateId = changeDTO.AfterStateId;
                if (String.IsNullOrEmpty(movedSymLinkInfo.DTO.BeforeStateId))
                    movedSymLinkInfo.DTO.BeforeStateId = changeDTO.BeforeStateId;
                if (String.IsNullOrEmpty(movedSymLinkInfo.DTO.LastMergeState))
                    movedSymLinkInfo.DTO.LastMergeState = changeDTO.LastMergeState;
                movedSymLinkInfo.MovedFrom = changeDTO.PathHint;
            }
            else
            {
                if (movedSymLinkInfo != null)
                {
                    // Reached for the move-type change itself; the node uses the move DTO, which
                    // holds merged state ids when the paired change was visited first.
                    String moveTitle = String.Format("{0} {1}", movedSymLinkInfo.DTO.VersionableName, String.Format(FilesystemUIResourceUtil.MovedFromResource, movedSymLinkInfo.MovedFrom));
                    symLinkChange = new ChangesetTreeItem(moveTitle, parent, ChangesetTreeItemType.SYMLINK,
                      movedSymLinkInfo.DTO, associatedChangesetID, associatedComponentID);
                }
                else if (changeDTO.MissingDetails)
                {
                    // Changes missing details get the generic inaccessible label instead of their
                    // name.
                    symLinkChange = new ChangesetTreeItem(ChangeSetExplorerResources.InaccessibleChange, parent, ChangesetTreeItemType.SYMLINK,
                        changeDTO, associatedChangesetID, associatedComponentID);
                }
                else
                    symLinkChange = new ChangesetTreeItem(changeDTO.VersionableName, parent, ChangesetTreeItemType.SYMLINK,
                        changeDTO, associatedChangesetID, associatedComponentID);

                // The overlay comes from this change's DTO, not the move DTO; symbolic links with
                // neither add nor delete get no overlay.
                SetSymLinkGlph(symLinkChange, isIncoming, changeDTO);
                if (parent != null)
                    parent.Add(symLinkChange);
                else
                    _changesetCollection.Add(symLinkChange);
            }
        }

	    // Called by PopulateFolders or from Root node (when changeset item is selected visualizer mode is changeset)
	    public static void PopulateFileChanges(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, ChangeSyncDTO changeDTO, 
                        IDictionary<String, MovedFileInfo> movedFileMap, bool isIncoming, String associatedChangesetID, String associatedComponentID)
	    {
            // Adds a FILE node for changeDTO under parent or the top-level collection. For an item
            // in the moved-file map, the non-move half only merges its data into the move's DTO
            // and returns, while the move-type half produces the single node, titled with the
            // moved-from path.
            if (changeDTO == null)
                return;

            MovedFileInfo movedFileInfo = null;
            if (movedFileMap != null)
                movedFileMap.TryGetValue(changeDTO.VersionableItemId, out movedFileInfo);

            // Example: for a move entry M and a non-move change C with the same item id and
            // PathHint p, visiting C copies C's states into any of M's empty after, before and
            // merge fields, sets MovedFrom to p, and adds no node for C.
            if (!changeDTO.MoveType && movedFileInfo != null) //need to collect the before and after data in the dto
            {
                if (String.IsNullOrEmpty(movedFileInfo.DTO.AfterStateId))
                    movedFileInfo.DTO.AfterStateId = changeDTO.AfterStateId;
                if (String.IsNullOrEmpty(movedFileInfo.DTO.BeforeStateId))
                    movedFileInfo.DTO.BeforeStateId = changeDTO.BeforeStateId;
                if (String.IsNullOrEmpty(movedFileInfo.DTO.LastMergeState))
                    movedFileInfo.DTO.LastMergeState = changeDTO.LastMergeState;
                movedFileInfo.MovedFrom = changeDTO.PathHint;
                return;
            }

            ChangesetTreeItem fileChange;
            if (movedFileInfo != null)
            {
                String moveTitle = null;
                // Workspace does not return movedfrom so we must provide it
                if (!string.IsNullOrEmpty(movedFileInfo.MovedFrom))
                {
                    moveTitle = String.Format("{0} {1}", movedFileInfo.DTO.VersionableName, String.Format(FilesystemUIResourceUtil.MovedFromResource, movedFileInfo.MovedFrom));
                } else {
                    // With no MovedFrom recorded, the title falls back to the PathHint of this
                    // move-type change.
                    moveTitle = String.Format("{0} {1}", movedFileInfo.DTO.VersionableName, String.Format(FilesystemUIResourceUtil.MovedFromResource, changeDTO.PathHint));
                }
                fileChange = new ChangesetTreeItem(moveTitle, parent, ChangesetTreeItemType.FILE,
                    movedFileInfo.DTO, associatedChangesetID, associatedComponentID);
            }
            else if (changeDTO.MissingDetails)
            {
                fileChange = new ChangesetTreeItem(ChangeSetExplorerResources.InaccessibleChange, parent, ChangesetTreeItemType.FILE,
                    changeDTO, associatedChangesetID, associatedComponentID);
            }
            else
                fileChange = new ChangesetTreeItem(changeDTO.VersionableName, parent, ChangesetTreeItemType.FILE,
                    changeDTO, associatedChangesetID, associatedComponentID);

            // Unlike folders and symbolic links, files with neither add nor delete still get the
            // plain incoming or outgoing overlay.
            SetFileGlph(fileChange, isIncoming, changeDTO);
            if (parent != null)
                parent.Add(fileChange);
            else
                _changesetCollection.Add(fileChange);
	    }

        // Called from Structural View
        public static void PopulateFolderChanges(ChangesetTreeItems _changesetCollection, ChangesetTreeItem parent, ChangeSyncDTO changeDTO, bool isIncoming, String associatedChangesetID, String associatedComponentID)
        {
            // Folder changes are labelled by PathHint rather than name, are not looked up in the
            // moved-file map, and get no children or placeholder.
            if (changeDTO == null)
                return;

            ChangesetTreeItem folderChange = new ChangesetTreeItem(changeDTO.PathHint, parent, ChangesetTreeItemType.FOLDER, changeDTO, associatedChangesetID, associatedComponentID);
            SetFolderGlph(folderChange, isIncoming, changeDTO);
            // Like the file and symbolic link nodes, this folder node is added under parent, or to
            // the top-level collection when parent is null.
            if (parent != null)
                parent.Add(folderChange);
            else
                _changesetCollection.Add(folderChange);
        }

        /// <summary>
        /// Adds up to two CHANGESET children to treeitem: the port source, plus the original port
        /// source when it is known and has a different change set id. Nothing is added when
        /// PortInfo or its port source detail is null, as happens when the batch fetch in
        /// PopulateChangeSetsAndBaselines returned no detail for that id.
        /// </summary>
        private static List<ChangesetTreeItem> CreateNodesForPortSources(ChangesetTreeItem treeitem)
        {
            List<ChangesetTreeItem> result = new List<ChangesetTreeItem>(2);
            if (treeitem.PortInfo != null)
            {
                ChangeSetSyncDTO portSourceChangeDetail = treeitem.PortInfo.PortSourceChangeDetail;
                if (portSourceChangeDetail == null) {
                    return result;
                }
                // These children get no placeholder, context or glyph, unlike the change set nodes
                // built by the populate methods.
                ChangesetTreeItem portSourceItem = CreateChangeSetTreeItem(portSourceChangeDetail, treeitem);
                treeitem.Add(portSourceItem);
                result.Add(portSourceItem);

                ChangeSetSyncDTO originalPortSoruceChangeDetail = treeitem.PortInfo.OriginalPortSourceChangeDetail;
                if (originalPortSoruceChangeDetail != null && !originalPortSoruceChangeDetail.ChangeSetItemId.Equals(portSourceChangeDetail.ChangeSetItemId))
                {
                    ChangesetTreeItem originalPortSourceItem = CreateChangeSetTreeItem(originalPortSoruceChangeDetail, treeitem);
                    treeitem.Add(originalPortSourceItem);
                    result.Add(originalPortSourceItem);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the type's default icon for an active change set, and a fixed image otherwise. The
        /// overlay reflects linked work items and OSLC links: one work item alone or one link alone
        /// gives the single overlay; two work items, two links, or one of each give the many
        /// overlay; none clears the overlay.
        /// </summary>
        public static void SetChangeSetGlyph(ChangesetTreeItem changeSet, ChangeSetSyncDTO changeSetDTO)
        {
            changeSet.Icon = changeSetDTO.IsActive ? ChangesetTreeItem.GetDefaultIcon(changeSet.Type) : "..\\images\\compchange.gif"; //$NON-NLS-1$
            bool hasWorkItems = HasWorkItems(changeSetDTO);
            bool hasOSLCLinks = HasOSLCLinks(changeSetDTO);
            if (hasWorkItems || hasOSLCLinks)
            {
                if ((hasWorkItems && hasOSLCLinks) || (hasWorkItems && changeSetDTO.WorkItems.Length > 1) || (hasOSLCLinks && changeSetDTO.OslcLinks.Length > 1))
                    changeSet.Overlay1 = "..\\images\\chng-plus-many_ovr.gif"; //$NON-NLS-1$
                else
                    changeSet.Overlay1 = "..\\images\\chng-plus_ovr.gif"; //$NON-NLS-1$
            }
            else
                changeSet.Overlay1 = null;
        }

        /// <summary>
        /// Return false for a null DTO, a null array or an empty array; used by SetChangeSetGlyph
        /// and GetWorkItemString.
        /// </summary>
        private static bool HasWorkItems(ChangeSetSyncDTO csDTO)
        {
            return (csDTO != null && csDTO.WorkItems != null && csDTO.WorkItems.Length > 0);
        }

        private static bool HasOSLCLinks(ChangeSetSyncDTO csDTO)
        {
            return (csDTO != null && csDTO.OslcLinks != null && csDTO.OslcLinks.Length > 0);
        }

        /// <summary>
        /// Folder overlays mark only adds and deletes, chosen by direction; any other change, or a
        /// null node or DTO, leaves Overlay1 as it was.
        /// </summary>
        private static void SetFolderGlph(ChangesetTreeItem folder, bool isIncoming, ChangeSyncDTO cfsDTO)
        {
            if (folder == null || cfsDTO == null)
                return;

            if (isIncoming)
            {
                if (cfsDTO.AddType)
                    folder.Overlay1 = "..\\images\\inadd_ovr.gif"; //$NON-NLS-1$
                else if (cfsDTO.DeleteType)
                    folder.Overlay1 = "..\\images\\indel_ovr.gif"; //$NON-NLS-1$
            }
            else
            {
                if (cfsDTO.AddType)
                    folder.Overlay1 = "..\\images\\outadd_ovr.gif"; //$NON-NLS-1$
                else if (cfsDTO.DeleteType)
                    folder.Overlay1 = "..\\images\\outdel_ovr.gif"; //$NON-NLS-1$
            }
        }

        /// <summary>
        /// Same overlay choice as SetFolderGlph, applied to symbolic link nodes.
        /// </summary>
        private static void SetSymLinkGlph(ChangesetTreeItem symLink, bool isIncoming, ChangeSyncDTO cfsDTO)
        {
            if (symLink == null || cfsDTO == null)
                return;

            if (isIncoming)
            {
                if (cfsDTO.AddType)
                    symLink.Overlay1 = "..\\images\\inadd_ovr.gif"; //$NON-NLS-1$
                else if (cfsDTO.DeleteType)
                    symLink.Overlay1 = "..\\images\\indel_ovr.gif"; //$NON-NLS-1$
            }
            else
            {
                if (cfsDTO.AddType)
                    symLink.Overlay1 = "..\\images\\outadd_ovr.gif"; //$NON-NLS-1$
                else if (cfsDTO.DeleteType)
                    symLink.Overlay1 = "..\\images\\outdel_ovr.gif"; //$NON-NLS-1$
            }
        }

        /// <summary>
        /// Adds and deletes get the same overlays as folders, and any other file change gets the
        /// plain incoming or outgoing overlay, so a file node with a DTO is never left without one.
        /// </summary>
        private static void SetFileGlph(ChangesetTreeItem file, bool isIncoming, ChangeSyncDTO cfsDTO)
        {
            if (file == null || cfsDTO == null)
                return;

            if (isIncoming)
            {
                if (cfsDTO.AddType)
                    file.Overlay1 = "..\\images\\inadd_ovr.gif"; //$NON-NLS-1$
                else if (cfsDTO.DeleteType)
                    file.Overlay1 = "..\\images\\indel_ovr.gif"; //$NON-NLS-1$
                else
                    file.Overlay1 = "..\\images\\in_ovr.gif"; //$NON-NLS-1$
            }
            else
            {
                if (cfsDTO.AddType)
                    file.Overlay1 = "..\\images\\outadd_ovr.gif"; //$NON-NLS-1$
                else if (cfsDTO.DeleteType)
                    file.Overlay1 = "..\\images\\outdel_ovr.gif"; //$NON-NLS-1$
                else
                    file.Overlay1 = "..\\images\\out_ovr.gif"; //$NON-NLS-1$
            }
        }

        /// <summary>
        /// Gives the first work item's Label when any exist; otherwise the first OSLC link's
        /// resolved description, or its local one when that is null; otherwise null. Only the first
        /// entry is used even when several are linked.
        /// </summary>
        internal static String GetWorkItemString(ChangeSetSyncDTO dto) {
	        if (HasWorkItems(dto)) {
		        return dto.WorkItems[0].Label;
	        } else if (HasOSLCLinks(dto)) {
	            return dto.OslcLinks[0].ResolvedDescription ?? dto.OslcLinks[0].LocalDescription;
	        }
	        return null;
        }

        /// <summary>
        /// Joins author, work item text and comment with " - ", skipping empty parts; the
        /// no-comment text is appended only when both work item and comment are empty. For example
        /// A, W, C gives "A - W - C"; A, W and an empty comment give "A - W"; A with two nulls
        /// gives "A - " plus the no-comment text. A null author formats as an empty string, and
        /// control characters are stripped from the result.
        /// </summary>
        internal static String GetChangeSetDisplayString(string author, string workItem, string changeset) {
	        bool noComment = true;
	        string changesetID = string.Format(CultureInfo.CurrentCulture, "{0}", author); //$NON-NLS-1$
	        if (!string.IsNullOrEmpty(workItem))
	        {
		        changesetID = changesetID + string.Format(CultureInfo.CurrentCulture, " - {0}", workItem); //$NON-NLS-1$
		        noComment = false;
	        }
	        if (!string.IsNullOrEmpty(changeset)) {
		        changesetID = changesetID + string.Format(CultureInfo.CurrentCulture, " - {0}", changeset); //$NON-NLS-1$
		        noComment = false;
	        }
	        if (noComment)
	        {
		        changesetID = changesetID + string.Format(CultureInfo.CurrentCulture, " - {0}", ChangeSetExplorerResources.NoComment);  //$NON-NLS-1$
	        }
	        return LabelUtil.RemoveControlCharacters(changesetID);
	    }

        /// <summary>
        /// Decides whether a change set was ported from another one. If so, it queues the source
        /// ids in changeIdsToFetchDetails without duplicates and returns a PortDetails holding
        /// them. A null DTO, a null Source, or a source id equal to the change set's own id give
        /// false with portDetails null.
        /// </summary>
        private static bool HasPortInfo(ChangeSetSyncDTO changeSetDto, List<string> changeIdsToFetchDetails, out PortDetails portDetails)
        {
            portDetails = null;
            if (changeSetDto == null || changeSetDto.Source == null)
                return false;
            string sourceId = null;
            string originalSourceId = null;

            ChangeSetSourceDTO source = changeSetDto.Source;
            sourceId = source.SourceId;
            // A change set that names itself as its source is treated as having no port info.
            if (sourceId.Equals(changeSetDto.ChangeSetItemId))
                return false;
            if (!changeIdsToFetchDetails.Contains(sourceId)) 
                changeIdsToFetchDetails.Add(sourceId);

            // The original source id is queued only when it is non-null and differs from the
            // source id, but PortDetails receives it either way, and CreateNodesForPortSources
            // skips it when its detail has the same id as the source.
            var originalSource = changeSetDto.OriginalSource;
            originalSourceId = originalSource.SourceId;
            if (originalSourceId != null && !originalSourceId.Equals(sourceId))
            {
                if (!changeIdsToFetchDetails.Contains(originalSourceId)) 
                    changeIdsToFetchDetails.Add(originalSourceId);
            }
            portDetails = new PortDetails(sourceId, originalSourceId, changeSetDto.LinkedToChangeSetInOtherDirection);
            return true;
        }

        /// <summary>
        /// Builds a CHANGESET node labelled like the populate methods, including the singular or
        /// plural inaccessible-change suffix, but does not attach it to parent; the caller adds it.
        /// </summary>
        private static ChangesetTreeItem CreateChangeSetTreeItem(ChangeSetSyncDTO dto, ChangesetTreeItem parent)
        {
            string displayname = GetChangeSetDisplayString(dto.AuthorContributorName, GetWorkItemString(dto), dto.ChangeSetComment);
            if (dto.InaccessibleChanges > 0)
            {
                displayname = dto.InaccessibleChanges == 1
                    ? string.Format(ChangeSetExplorerResources.ChangeSetDisplayNameWithInAccesibleChange, displayname)
                    : string.Format(ChangeSetExplorerResources.ChangeSetDisplayNameWithInAccesibleChanges, displayname, dto.InaccessibleChanges);
            }
            ChangesetTreeItem result = new ChangesetTreeItem(displayname, parent, ChangesetTreeItemType.CHANGESET, dto, dto.ChangeSetItemId, dto.ComponentItemId);
            return result;
        }

        /// <summary>
        /// Indexes the fetched details by change set id, keeping the first DTO for a repeated id,
        /// then gives each node with port info the details for its source and original source ids.
        /// An id with no fetched detail leaves its field unchanged, and nothing happens when either
        /// list is null or empty.
        /// </summary>
        private static void UpdatePortDetailInChangeSetTreeItem(List<ChangesetTreeItem> treeItems, ChangeSetSyncDTO[] portDetails)
        {
            if (treeItems != null && treeItems.Count > 0 && portDetails != null && portDetails.Length > 0)
            {
                Dictionary<string, ChangeSetSyncDTO> dtoDictionary = new Dictionary<string, ChangeSetSyncDTO>(portDetails.Length);
                foreach (ChangeSetSyncDTO dto in portDetails)
                {
                    if (!dtoDictionary.ContainsKey(dto.ChangeSetItemId))
                        dtoDictionary.Add(dto.ChangeSetItemId, dto);
                }

                foreach (ChangesetTreeItem treeitem in treeItems)
                {
                    if (treeitem.HasPortInfo)
                    {
                        if (dtoDictionary.ContainsKey(treeitem.PortInfo.PortSourceId))
                        {
                            treeitem.PortInfo.PortSourceChangeDetail = dtoDictionary[treeitem.PortInfo.PortSourceId];
                        }

                        var originalPortSourceId = treeitem.PortInfo.OriginalPortSourceId;
                        if (originalPortSourceId != null)
                        {
                            if (dtoDictionary.ContainsKey(originalPortSourceId))
                            {
                                treeitem.PortInfo.OriginalPortSourceChangeDetail = dtoDictionary[treeitem.PortInfo.OriginalPortSourceId];
                            }
                        }
                    }
                }
            }
        }
    }
}
