/*
 * Builds a lazily loaded tree of build items for a project area. Root folders get a placeholder
 * child whose provider delegate later fetches definitions, folders or engines through BuildClient,
 * keeps those from the project area's repository that pass the process-area filter, sorts them and
 * returns them as children. After definition items are returned, a non-blocking runner fetches
 * their status records in batches of 30 and updates each definition's icon. Once a contribution
 * root is set, move events relocate definition nodes inside the loaded definitions subtree.
 * FindNode locates folders by ItemId through BuildTreeItemComparer, and BuildTreeViewItem
 * recomputes its sort attribute whenever its name changes.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.menucontributions;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.build.events;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.data
{
    public class BuildTreeViewDataProvider
    {
        /// <summary>
        /// Fallback project area, used whenever a parent item does not resolve to one through
        /// BuildUtil.GetProjectArea.
        /// </summary>
        private readonly ProjectAreaWorkingCopy _projectArea;
        /// <summary>
        /// Options read when items are built: Filter hides a folder when it returns true, and
        /// FetchBuildDefinitions decides whether definition items are produced at all.
        /// </summary>
        private readonly BuildTreeViewDataProviderParms _parms;
        /// <summary>
        /// Root whose direct sub items are searched for the definitions root folder when a move
        /// event arrives; it is written under lock(this) in the Set and Remove methods.
        /// </summary>
        private TreeItem _buildContributions;

        public TreeItem BuildContributions
        {
            get { return _buildContributions; }
            private set { _buildContributions = value; }
        }

        /// <summary>
        /// Chains to the full constructor with a parameter object built from true and null.
        /// </summary>
        public BuildTreeViewDataProvider(ProjectAreaWorkingCopy projectArea) :
             this(projectArea, new BuildTreeViewDataProviderParms(true, null))
        { }

        public BuildTreeViewDataProvider(ProjectAreaWorkingCopy projectArea, BuildTreeViewDataProviderParms parms)
        {
            _projectArea = projectArea;
            // Stays null until SetBuildContribution is called, and no move events are subscribed
            // to before then.
            BuildContributions = null;
            _parms = parms;
        }

        public string ProjectAreaUuid
        {
            // Null when the provider was built without a project area.
            get { return _projectArea == null ? null : _projectArea.DTO.ItemId; }
        }

        /// <summary>
        /// Creates an item with no parent and gives the folder kinds their children at once: the
        /// builds folder gets two real subfolders, while the definitions root, engines root and
        /// build folder each get a placeholder. Queue, engine and definition items are leaves, and
        /// a type not listed here returns null.
        /// </summary>
        public BuildTreeViewItem GetRootItem(string name, BuildTreeItemType type)
        {
            BuildTreeViewItem retval = null;
            switch (type)
            {
                case BuildTreeItemType.BUILDS_FOLDER:
                    {
                        retval = new BuildTreeViewItem(name, type, null);
                        AddBuildsFolderItemChildren(retval);
                        break;
                    }
                case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                    {
                        retval = new BuildTreeViewItem(name, type, null);
                        AddBuildEngineFolderItemChildren(retval);
                        break;
                    }
                case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                    {
                        retval = new BuildTreeViewItem(name, type, null);
                        AddBuildDefinitionFolderItemChildren(retval);
                        break;
                    }
                // These kinds have no children, so no placeholder is added.
                case BuildTreeItemType.BUILD_QUEUE:
                case BuildTreeItemType.BUILD_ENGINE:
                case BuildTreeItemType.BUILD_DEFINITION:
                    {
                        retval = new BuildTreeViewItem(name, type, null);
                        break;
                    }
                case BuildTreeItemType.BUILD_FOLDER:
                    {
                        retval = new BuildTreeViewItem(name, type, null);
                        AddChildBuildFolderItemChildren(retval);
                        break;
                    }
            }
            return retval;
        }

        /// <summary>
        /// Each subfolder comes from GetRootItem and so already carries its own placeholder. Parent
        /// has to be set here because GetRootItem always passes a null parent.
        /// </summary>
        public void AddBuildsFolderItemChildren(TreeItem rootItem)
        {
            //Subfolders
            TreeItem engines = GetRootItem(BuildUIResources.BuildEngines, BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER);
            engines.Parent = rootItem;
            rootItem.Add(engines);
            TreeItem definitions = GetRootItem(BuildUIResources.BuildDefinitions, BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER);
            definitions.Parent = rootItem;
            rootItem.Add(definitions);
        }

        public void AddBuildDefinitionFolderItemChildren(TreeItem rootItem)
        {
            // The placeholder stands in for the children until the registered delegate computes
            // the real list.
            UnresolvedChildrenPlaceholderItem placeHolder = new UnresolvedChildrenPlaceholderItem(rootItem);
            placeHolder.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(TopLevelBuildDefiniton_ChildrenProviders);
            rootItem.Add(placeHolder);
        }

        public void AddBuildEngineFolderItemChildren(TreeItem rootItem)
        {
            UnresolvedChildrenPlaceholderItem placeHolder = new UnresolvedChildrenPlaceholderItem(rootItem);
            placeHolder.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(BuildEngine_ChildrenProviders);
            rootItem.Add(placeHolder);
        }

        public void AddChildBuildFolderItemChildren(TreeItem rootItem)
        {
            UnresolvedChildrenPlaceholderItem placeHolder = new UnresolvedChildrenPlaceholderItem(rootItem);
            placeHolder.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(ChildBuildFolder_ChildrenProviders);
            rootItem.Add(placeHolder);
        }

        public List<TreeItem> TopLevelBuildDefiniton_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                // Resolves the project area from the parent or falls back to _projectArea, fetches
                // the top-level definitions and folders, turns them into sorted tree items, then
                // starts the status update without waiting for it.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
                monitor.Worked(25);

                // find project area for this item
                ProjectAreaWorkingCopy paCopy = BuildUtil.GetProjectArea(parent) ?? _projectArea;

                IEnumerable<BuildDefinitionWrapper> definitionWrappers;
                IEnumerable<BuildFolderWrapper> folderWrappers;
                BuildClient.DefaultInstance.GetTopLevelDefinitions(paCopy.Parent, paCopy.DTO.ItemId, out definitionWrappers, out folderWrappers, new SubProgressMonitor(monitor, 70));

                Dictionary<string, BuildTreeViewItem> buildUuidsToTreeItemMap;
                List<TreeItem> treeItems = GetBuildTreeViewItems(parent, paCopy, definitionWrappers, folderWrappers, out buildUuidsToTreeItemMap, new SubProgressMonitor(monitor, 50));
                monitor.Worked(5);
                // The status records are fetched asynchronously, so the items are returned with
                // type-based icons that change later.
                UpdateBuildDefinitionStatusInBackground(paCopy, buildUuidsToTreeItemMap);
                return treeItems;
            }
            finally
            {
                // Done runs in finally, so the monitor is closed even when a fetch throws; the
                // exception still reaches the caller.
                monitor.Done();
            }
        }

        //populates children of BuildFolder TreeItem
        //@param parent TreeItem of type BuildFolderTreeItem
        public List<TreeItem> ChildBuildFolder_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
                monitor.Worked(25);

                // find project area for this item
                ProjectAreaWorkingCopy paCopy = BuildUtil.GetProjectArea(parent) ?? _projectArea;

                // Handle holds the folder wrapper set by GetBuildTreeViewItems. Without it the
                // folder is given an empty child list and the error is only traced.
                BuildFolderWrapper folderWrapper = parent.Handle as BuildFolderWrapper;
                if (folderWrapper == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "BuildFolder did not have an itemId");
                    return new List<TreeItem>();
                }
                string folderItemId = folderWrapper.ItemId;

                IEnumerable<BuildDefinitionWrapper> definitionWrappers;
                IEnumerable<BuildFolderWrapper> folderWrappers;
                // Asks for the direct children of this folder only, selected by the folder's
                // ItemId.
                BuildClient.DefaultInstance.GetChildrenOfBuildFolder(paCopy.Parent, paCopy.DTO.ItemId, folderItemId, out definitionWrappers, out folderWrappers, new SubProgressMonitor(monitor, 70));
                Dictionary<string, BuildTreeViewItem> buildUuidsToTreeItemMap;
                List<TreeItem> treeItems = GetBuildTreeViewItems(parent, paCopy, definitionWrappers, folderWrappers, out buildUuidsToTreeItemMap, new SubProgressMonitor(monitor, 50));
                monitor.Worked(5);
                UpdateBuildDefinitionStatusInBackground(paCopy, buildUuidsToTreeItemMap);
                return treeItems;

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs on a hidden, non-cancellable, non-blocking runner, so the caller returns before any
        /// status arrives. Only items whose Handle is a BuildDefinitionWrapper are updated.
        /// </summary>
        private void UpdateBuildDefinitionStatusInBackground(ProjectAreaWorkingCopy paCopy, Dictionary<string, BuildTreeViewItem> buildUuidsToTreeItemMap)
        {
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer())
            {
                CanCancel = false,
                IsBlocking = false
            };
            runner.Run(
                    delegate (object obj, IProgressMonitor monitor)
                    {
                        try
                        {
                            List<string> equalInitialLengthUuidList = new List<string>();
                            // The keys are copied into a list so they can be taken by index in
                            // fixed-size slices.
                            equalInitialLengthUuidList.AddRange(buildUuidsToTreeItemMap.Keys);

                            int subSetStartIndex = 0;
                            int remainingItems = equalInitialLengthUuidList.Count;

                            //status records are requested in batches of 30
                            while (subSetStartIndex < equalInitialLengthUuidList.Count)
                            {
                                // With 65 ids: start 0 with 65 remaining gives end 29; start 30
                                // with 35 remaining gives end 59; start 60 with 5 remaining gives
                                // end 5+60-1=64. An empty map never enters the loop and sends no
                                // request.
                                int subSetEndIndex = (remainingItems < 30 ? remainingItems + subSetStartIndex - 1 : subSetStartIndex + 30 - 1);
                                List<string> subSetBuildUuids = new List<string>();
                                for (int i = subSetStartIndex; i <= subSetEndIndex; i++)
                                {
                                    subSetBuildUuids.Add(equalInitialLengthUuidList[i]);
                                }

                                // Each batch is charged 10 units of the runner's monitor.
                                IList<BuildDefinitionStatusWrapper> results = BuildClient.DefaultInstance.GetBuildDefinitionStatusRecordsInReducedProfile(paCopy.Parent,
                                                                                                                    subSetBuildUuids,
                                                                                                                    new SubProgressMonitor(monitor, 10));

                                foreach (BuildDefinitionStatusWrapper result in results)
                                {
                                    BuildTreeViewItem treeItem;
                                    // Results whose uuid is not in the map are skipped. The last
                                    // status is stored on the wrapper and the icon is recomputed
                                    // from it.
                                    if (buildUuidsToTreeItemMap.TryGetValue(result.BuildDefinitionUuid, out treeItem))
                                    {
                                        BuildDefinitionWrapper buildDefinitionWrapper = treeItem.Handle as BuildDefinitionWrapper;
                                        if (buildDefinitionWrapper != null)
                                        {
                                            buildDefinitionWrapper.LastStatus = result.LastStatus;
                                            treeItem.Icon = BuildUtil.GetDefinitionIcon(buildDefinitionWrapper.LastStatus);
                                        }
                                    }
                                }

                                // Moves the slice past the ids just sent; remainingItems drops by
                                // the batch size, so the final batch is shorter.
                                subSetStartIndex = subSetEndIndex + 1;
                                remainingItems -= subSetBuildUuids.Count;
                            }
                            return null;
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    },
                    new object(),
                    delegate (object inparms, object outparms, Boolean isCancelled, Exception exp)
                    {
                        // A failure is only traced, and items not yet updated keep the icons they
                        // had.
                        if (exp != null)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "Error fetching build definition status records");
                            RTCTrace.Exception(exp);
                        }
                    }
                );
        }

        /// <summary>
        /// Turns wrappers into tree items, keeping only those whose RepositoryURL equals the
        /// project area's repository URI and whose owning process area passes the TAN filter.
        /// Folders must also pass _parms.Filter, and definitions are added only when
        /// FetchBuildDefinitions is set. The out map links definition ItemId to item for the status
        /// update and is always created, even when both inputs are null.
        /// </summary>
        public List<TreeItem> GetBuildTreeViewItems(TreeItem parent, ProjectAreaWorkingCopy paCopy,
                    IEnumerable<BuildDefinitionWrapper> definitionWrappers, IEnumerable<BuildFolderWrapper> folderWrappers, out Dictionary<string, BuildTreeViewItem> buildDefUuidToTreeItems, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
            monitor.Worked(20);
            try
            {
                List<BuildTreeViewItem> treeItems = new List<BuildTreeViewItem>();
                buildDefUuidToTreeItems = new Dictionary<string, BuildTreeViewItem>();
                // When both inputs are null, the result is an empty list and an empty map.
                if (definitionWrappers != null || folderWrappers != null)
                {
                    ITeamRepository repo = paCopy.Parent;
                    TANFilterManager filter = TANFilterManager.GetInstance();

                    if (folderWrappers != null)
                    {
                        IList<string> acceptList;
                        IList<string> rejectList;
                        // The folder and definition branches each fetch the accept and reject
                        // lists, each call charged 15 units.
                        filter.GetFilteredProcessAreas(repo, out acceptList, out rejectList, new SubProgressMonitor(monitor, 15));

                        foreach (BuildFolderWrapper wrapper in folderWrappers)
                        {
                            // A null Filter keeps every folder; a Filter returning true hides that
                            // folder.
                            if (_parms.Filter == null || !_parms.Filter(wrapper))
                            {
                                if (wrapper.RepositoryURL.Equals(paCopy.Parent.ConnectionInfo.RepositoryURI)
                                    && filter.ShouldNotFilter(wrapper.OwningProcessArea, acceptList, rejectList))
                                {
                                    // The folder item gets a placeholder from GetRootItem, and its
                                    // Handle is what ChildBuildFolder_ChildrenProviders reads when
                                    // it is expanded.
                                    BuildTreeViewItem treeItem = GetRootItem(wrapper.Id, BuildTreeItemType.BUILD_FOLDER);
                                    treeItem.Parent = parent;
                                    treeItem.Handle = wrapper;
                                    treeItems.Add(treeItem);
                                }
                            }
                        }
                    }

                    if (definitionWrappers != null && _parms.FetchBuildDefinitions)
                    {
                        IList<string> acceptList;
                        IList<string> rejectList;
                        filter.GetFilteredProcessAreas(repo, out acceptList, out rejectList, new SubProgressMonitor(monitor, 15));

                        foreach (BuildDefinitionWrapper wrapper in definitionWrappers)
                        {
                            if (wrapper.RepositoryURL.Equals(repo.ConnectionInfo.RepositoryURI) &&
                                filter.ShouldNotFilter(wrapper.OwningProcessArea, acceptList, rejectList))
                            {
                                BuildTreeViewItem treeItem = GetRootItem(wrapper.Id, BuildTreeItemType.BUILD_DEFINITION);
                                treeItem.Parent = parent;
                                treeItem.Handle = wrapper;
                                treeItems.Add(treeItem);
                                // Dictionary.Add throws ArgumentException if two definitions carry
                                // the same ItemId.
                                buildDefUuidToTreeItems.Add(wrapper.ItemId, treeItem);
                            }
                        }
                    }
                    monitor.Worked(30);
                }

                // sort these build items in alphabetical order
                // first level folders come first followed by build definitions
                BuildTreeItemsComparator itemSorter = new BuildTreeItemsComparator();
                // The comparator places folders before definitions, each group in alphabetical
                // order.
                treeItems.Sort(itemSorter);
                // The items are copied because a List<BuildTreeViewItem> cannot be returned as a
                // List<TreeItem>.
                List<TreeItem> retval = new List<TreeItem>(treeItems.Count);
                retval.AddRange(treeItems);
                monitor.Worked(20);
                return retval;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Like the definition providers, this falls back to _projectArea when the parent does not
        /// resolve to a project area.
        /// </summary>
        private List<TreeItem> BuildEngine_ChildrenProviders(TreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
                monitor.Worked(25);

                // find project area for this item
                ProjectAreaWorkingCopy paCopy = BuildUtil.GetProjectArea(parent) ?? _projectArea;
                // The repository is both the source of the filter lists and the URI that each
                // engine's RepositoryURL must match.
                ITeamRepository repo = paCopy.Parent;

                // Engines are fetched with no progress monitor, so the fetch itself is not
                // reflected in progress.
                List<BuildEngineWrapper> wrappers = BuildClient.DefaultInstance.GetEngines(paCopy.Parent, paCopy.DTO.ItemId);
                List<BuildTreeViewItem> treeItems = new List<BuildTreeViewItem>(1);

                if (wrappers != null && wrappers.Count > 0)
                {
                    // The sub monitor's 50 units are split into one unit per engine.
                    IProgressMonitor submonitor = new SubProgressMonitor(monitor, 50);
                    try
                    {
                        TANFilterManager filter = TANFilterManager.GetInstance();
                        IList<string> acceptList;
                        IList<string> rejectList;
                        filter.GetFilteredProcessAreas(repo, out acceptList, out rejectList, new SubProgressMonitor(monitor, 5));

                        submonitor = ProgressMonitorUtil.BeginWork(submonitor, BuildUIResources.FetchingBuildData, wrappers.Count);
                        foreach (BuildEngineWrapper wrapper in wrappers)
                        {
                            if (wrapper.RepositoryURL.Equals(repo.ConnectionInfo.RepositoryURI)
                                    && filter.ShouldNotFilter(wrapper.OwningProcessArea, acceptList, rejectList))
                            {
                                // The label combines the engine id with its status, and a WARNING
                                // status selects the warning icon.
                                BuildTreeViewItem treeItem = GetRootItem(BuildUtil.GetEngineDisplayString(wrapper.Id, wrapper.EngineStatus), BuildTreeItemType.BUILD_ENGINE);
                                treeItem.Parent = parent;
                                treeItem.Handle = wrapper;
                                treeItem.Icon = (wrapper.EngineStatus == BuildEngineStatusType.WARNING) ? BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_WARN_ICON) : BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_ICON);
                                treeItems.Add(treeItem);
                            }
                            // Worked is called for filtered-out engines too, so the per-engine
                            // units always add up to wrappers.Count.
                            submonitor.Worked(1);
                        }
                    }
                    finally
                    {
                        submonitor.Done();
                    }
                }

                //sort the engines alphabetically
                treeItems.Sort(new BuildTreeItemsComparator());

                //the BuildQueue is always the first child of the Engines folder - insert it at position 0
                BuildTreeViewItem buildQueue = GetRootItem(BuildUIResources.BuildQueue, BuildTreeItemType.BUILD_QUEUE);
                // The queue item is inserted after sorting, so it stays first even when there are
                // no engines; it has a parent but no Handle.
                buildQueue.Parent = parent;
                treeItems.Insert(0, buildQueue);

                List<TreeItem> retval = new List<TreeItem>(treeItems.Count);
                // Copies into the base item type expected by the placeholder delegate.
                retval.AddRange(treeItems.ToArray());
                monitor.Worked(25);
                return retval;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Clears the root and unsubscribes under the same lock as SetBuildContribution, so the two
        /// calls cannot interleave.
        /// </summary>
        public void RemoveBuildContribution()
        {
            lock (this)
            {
                BuildContributions = null;
                // remove event listeners
                RemoveSubscriptions();
            }
        }

        public void SetBuildContribution(TreeItem buildContribution)
        {
            lock (this)
            {
                // Unsubscribing before subscribing means repeated calls leave a single handler
                // instead of piling them up.
                _buildContributions = buildContribution;
                RemoveSubscriptions();
                AddSubscriptions();
            }
        }

        private void AddSubscriptions()
        {
            // Delegates built from the same method and target compare equal, so the matching -= in
            // RemoveSubscriptions detaches this handler.
            BuildsEventMediator.DefaultInstance.MoveBuildDefinitionEvent += new EventHandler<BuildArtifactTreeItemMoveArgs>(OnMoveBuildDefinitionEvent);

        }

        private void RemoveSubscriptions()
        {
            BuildsEventMediator.DefaultInstance.MoveBuildDefinitionEvent -= new EventHandler<BuildArtifactTreeItemMoveArgs>(OnMoveBuildDefinitionEvent);

        }

        /// <summary>
        /// Moves a definition node within the loaded tree. Nodes from another project area are
        /// ignored. The node is always detached from its old parent, but it is reattached only when
        /// the target folder is found and its children are already loaded.
        /// </summary>
        private void OnMoveBuildDefinitionEvent(object sender, BuildArtifactTreeItemMoveArgs buildArtifactTreeItemMoveArgs)
        {

            BuildTreeViewItem node = buildArtifactTreeItemMoveArgs.BuildArtifactTreeViewItem;
            BuildFolderPathWrapper toFolder = buildArtifactTreeItemMoveArgs.Target;
            BuildTreeItemType type = buildArtifactTreeItemMoveArgs.TargetItemType;

            if (BuildUtil.GetProjectArea(node) != BuildUtil.GetProjectArea(BuildContributions))
                return;

            BuildTreeViewItem buildDefinitionsRootFolder = null;
            // Only direct sub items are scanned; if several match, the last one wins.
            foreach (TreeItem item in BuildContributions.SubItems)
            {
                BuildTreeViewItem button = item as BuildTreeViewItem;
                if (button != null && button.Type == BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER)
                    buildDefinitionsRootFolder = button;
            }
            if (buildDefinitionsRootFolder == null)
                return;

            // The old parent is captured before the node is detached.
            TreeItem sourceNode = buildArtifactTreeItemMoveArgs.BuildArtifactTreeViewItem.Parent;
            
            BuildTreeViewItem toNode = FindNode(buildDefinitionsRootFolder, type, toFolder);
            if (sourceNode != null)
            {
                sourceNode.Remove(node);
                node.Parent = null;
            }
            // When the target is missing or still holds pending or unresolved children, the node
            // is only removed and not inserted anywhere.
            if (toNode != null &&
                   !PendingChildrenComputer.HasPendingChildren(toNode) &&
                   !PendingChildrenComputer.HasUnresolvedChildren(toNode))
            {
                node.Parent = toNode;
                // Insertion uses the sort attribute that BuildTreeViewItem keeps in step with its
                // name.
                toNode.InsertBySortAttribute(node);
            }
        }

        /// <summary>
        /// Walks down from the definitions root through Ancestors from last to first, so the last
        /// entry is matched under the root. With Ancestors [B, A] and folder C, it finds A under
        /// the root, B under A, then C under B. It returns null unless every ancestor is found.
        /// </summary>
        private BuildTreeViewItem FindNode(BuildTreeViewItem buildDefinitionsRootFolder, BuildTreeItemType type, BuildFolderPathWrapper buildFolderPathWrapper)
        {
            // A move to the definitions root needs no path, so the root is returned even when the
            // wrapper is null.
            if (type == BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER)
                return buildDefinitionsRootFolder;

            if (buildFolderPathWrapper == null || type != BuildTreeItemType.BUILD_FOLDER)
                return null;

            BuildTreeViewItem item = buildDefinitionsRootFolder;
            List<BuildTreeViewItem> pathFound = new List<BuildTreeViewItem>();
            BuildTreeViewItem foundItem = null;
            BuildTreeItemComparer buildTreeItemComparer = new BuildTreeItemComparer();
            for (int i = buildFolderPathWrapper.Ancestors.Count - 1; i >= 0; --i)
            {
                BuildTreeViewItem child = item.FindSubItem(buildTreeItemComparer, buildFolderPathWrapper.Ancestors[i]) as BuildTreeViewItem;
                if (child == null)
                    break;                    
                else
                {
                    item = child;
                    pathFound.Add(child);
                }
            }
            // A broken path leaves pathFound short, and null is returned.
            if (pathFound.Count == buildFolderPathWrapper.Ancestors.Count)
            {
                foundItem = item.FindSubItem(buildTreeItemComparer, buildFolderPathWrapper.BuildFolder) as BuildTreeViewItem;                
            }
            return foundItem;

        }



    }

    /// <summary>
    /// Orders folder wrappers by ItemId with invariant-culture comparison, treating null as smaller
    /// than any wrapper and two nulls as equal. FindNode uses it to match sub items against
    /// ancestor and target folder wrappers.
    /// </summary>
    class BuildTreeItemComparer : IComparer<BuildFolderWrapper>
    {
        public int Compare(BuildFolderWrapper x, BuildFolderWrapper y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (y == null)
                return 1;
            if (x == null)
                return -1;
            return System.Globalization.CultureInfo.InvariantCulture.CompareInfo.Compare(x.ItemId, y.ItemId);

        }

    }

    /// <summary>
    /// Tree item that records its build item type, takes its icon from that type, and sets its sort
    /// attribute when it is created.
    /// </summary>
    public class BuildTreeViewItem : TreeItem
    {
        public BuildTreeItemType Type { get; private set; }
        public BuildTreeViewItem(string name, BuildTreeItemType type, TreeItem parent) : base(name, BuildUtil.GetIconUri(type), parent, null)
        {
            Type = type;
            BuildUtil.SetSortAttribute(this);
        }

        /// <summary>
        /// Recomputes the sort attribute after a rename, so insertion by sort attribute reflects
        /// the new name.
        /// </summary>
        protected override void NameChanged()
        {
            BuildUtil.SetSortAttribute(this);
        }
    }


}
