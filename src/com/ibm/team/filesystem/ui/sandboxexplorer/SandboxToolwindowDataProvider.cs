using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui;
using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    ///     Data Provider for the top level folders in a sandbox.
    ///     All the files and folders of depth 1 are referred to as top level folders.
    /// </summary>
    internal class SandboxToolwindowDataProvider
    {
        //Used to store the top level folders which will be shown in the Tree View
        TreeItems items;
        //Used to store the description of the share
        string sandbox;
        /// <summary>     
        /// Returns the Top Level Folders.
        /// </summary>     
        /// <returns></returns>     
        public TreeItems GetItems()
        {
            return items;
        }

        /// <summary>
        ///     Constructor for the initializing a Sandbox.
        /// </summary>
        public SandboxToolwindowDataProvider()
        {
            items = new TreeItems();
            // The freshly built list is cleared anyway, so the provider always begins with no top
            // level items until a sandbox is explored.
            items.Clear();

            //Adding listeners
            SandboxCommonEventsMediator.DefaultInstance.RemoveCurrentSandbox +=
                new EventHandler<EventArgs>(OnCurrentSandboxRemoved);

            // Every handler below is wired to a process-wide mediator or cache singleton and is
            // never unsubscribed here, so the mediators keep this provider alive for as long as
            // they live.
            SandboxExplorerEventMediator.DefaultInstance.ExploreSandbox +=
                new EventHandler<SandboxOperationWithProgressEventArgs>(SandboxExplored);

            SandboxExplorerEventMediator.DefaultInstance.ExpandAllNodes +=
                new EventHandler<com.ibm.team.filesystem.common.events.SandboxEventArgs>(TopLevelNodesExpanded);

            SandboxExplorerEventMediator.DefaultInstance.RefreshFolders +=
                new EventHandler<RefreshFolderEventArgs>(OnFoldersRefreshed);

            // Node expansion is routed to the TreeItem overload of PopulateInBackground, which
            // lists the children of the expanded node's directory.
            SandboxExplorerEventMediator.DefaultInstance.SandboxExplorerNodeExpanded +=
                new PendingChildrenComputer.GetChildrenInBackground(PopulateInBackground);

            SandboxExplorerEventMediator.DefaultInstance.CollapseAllNodes += CollapseAllNodes;

            SandboxInformatonCache.DefaultInstance.SandboxCacheUpdated +=
                new EventHandler<SandboxCacheEventArgs>(SandboxCacheUpdated);
            ScmEventMediator.DefaultInstance.FoldersDisconnected +=
                new EventHandler<ShareDisconnectFolderEventArgs>(FoldersDisconnected);
            ScmEventMediator.DefaultInstance.FoldersShared +=
                new EventHandler<ShareDisconnectFolderEventArgs>(FoldersShared);
            FilesystemEventMediator.DefaultInstance.LoadedUnloadedElements +=
                new EventHandler<com.ibm.team.filesystem.common.events.SandboxEventArgs>(ElementsLoadedUnloaded);
        }

        /// <summary>
        /// If a components were loaded or unloaded, refresh the nodes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ElementsLoadedUnloaded(object sender, com.ibm.team.filesystem.common.events.SandboxEventArgs e)
        {
            // Load and unload events carry no paths, so every top level node is refreshed and has
            // its sync info forced.
            RefreshTopLevelNodes();
        }

        /// <summary>
        /// Refresh the top level nodes
        /// </summary>
        public void RefreshTopLevelNodes()
        {
            // Only SandboxTreeItem entries are refreshed; the pending placeholder and any other
            // item type are skipped.
            foreach (TreeItem item in items)
            {
                SandboxTreeItem sandboxItem = item as SandboxTreeItem;
                if (!(sandboxItem == null))
                {
                    RefreshNode(sandboxItem.FullName);
                    // Sync info is forced after the children are rebuilt, so new children get
                    // glyphs and every descendant is updated whatever the cache says changed.
                    UpdateSyncInfo(sandboxItem, true);
                }
            }
        }

        /// <summary>
        ///     Event handler which will remove all the folders as soon as a sandbox has been removed from the system.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnCurrentSandboxRemoved(object sender, EventArgs e)
        {
            // Only the tree items are dropped; the Sandbox path stays set until another sandbox is
            // explored.
            ClearSandboxNodes();
        }

        /// <summary>
        /// Remove all the top level items.
        /// </summary>
        public void ClearSandboxNodes()
        {
            items.Clear();
        }

        /// <summary>
        /// A path is refreshed only when the tree holds a node with exactly that path; an unknown
        /// path or one outside the sandbox is ignored.
        /// </summary>
        void OnFoldersRefreshed(object sender, RefreshFolderEventArgs e)
        {
            if (e.refreshedFolders.Count > 0)
            {
                foreach (String s in e.refreshedFolders)
                {
                    SandboxTreeItem item = FindSandboxItem(s);
                    // FindSandboxItem already returns null unless the whole path resolves, so the
                    // equality check is a second guard that the node found is the requested one.
                    if (item != null && ResilientPath.Equals(item.FullName, s))
                    {
                        RefreshNode(item.FullName);
                        UpdateSyncInfo(item, true);
                    }
                }
            }
        }

        private void FoldersDisconnected(object sender, ShareDisconnectFolderEventArgs e)
        {
            RefreshFoldersAffectedByShareOrDisconnect(e.affectedFolders);
        }

        private void FoldersShared(object sender, ShareDisconnectFolderEventArgs e)
        {
            RefreshFoldersAffectedByShareOrDisconnect(e.affectedFolders);
        }

        /// <summary>
        /// Only top level nodes are compared, so a shared or disconnected folder deeper in the tree
        /// does not refresh its own node here.
        /// </summary>
        private void RefreshFoldersAffectedByShareOrDisconnect(List<string> affectedFolders)
        {
            // An empty list does nothing; a null list throws, because Count is read first.
            if (affectedFolders.Count != 0)
            {
                foreach (string s in affectedFolders)
                {
                    foreach (TreeItem item in items)
                    {
                        if (item is SandboxTreeItem)
                        {
                            SandboxTreeItem sti = item as SandboxTreeItem;
                            if (ResilientPath.Equals(sti.FullName, s))
                            {
                                RefreshNode(sti.FullName);
                                UpdateSyncInfo(sti, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Event Handler for when the top level nodes are expanded.
        ///     Synchronizes all top level nodes via this event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TopLevelNodesExpanded(object sender, com.ibm.team.filesystem.common.events.SandboxEventArgs e)
        {
            if (sender is TreeView)
            {
                TreeView tree = sender as TreeView;
                foreach (TreeItem item in items)
                {
                    // Containers exist only for items the TreeView has already generated, so an
                    // item without one is skipped rather than expanded.
                    TreeViewItem tvItem = tree.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (tvItem != null)
                    {
                        tvItem.IsExpanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors TopLevelNodesExpanded: only top level containers that already exist are
        /// collapsed, and deeper nodes keep their state.
        /// </summary>
        private void CollapseAllNodes(object sender, EventArgs e)
        {
            if (sender is TreeView)
            {
                TreeView tree = sender as TreeView;
                foreach (TreeItem item in items)
                {
                    TreeViewItem tvItem = tree.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (tvItem != null)
                    {
                        tvItem.IsExpanded = false;
                    }
                }
            }
        }

        /// <summary>
        ///     Event Handler to explore a Sandbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SandboxExplored(object sender, SandboxOperationWithProgressEventArgs e)
        {
            //turn the input param into a class wide field so the PopulateTopLevelFolders method can operate asynchronously/move to a different thread            
            Sandbox = e.sandbox.DisplayName;                        
            //Assumption Explored Sandbox is a CustomTreeView.
            CustomTreeView tree = sender as CustomTreeView;
            // The sender is cast with as, so a sender that is not a CustomTreeView passes null;
            // PopulateTopLevelFolders does not read the tree.
            PopulateTopLevelFolders(tree, e.monitor);
        }

        /// <summary>
        /// Progress is split 10 for the placeholder, 80 for the directory scan and 10 at the end,
        /// 100 in all.
        /// </summary>
        void PopulateTopLevelFolders(TreeView tree, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.EXPLORING_SANDBOX, Sandbox), 100);
            try
            {
                // The old nodes are dropped before scanning, so while the scan runs the tree shows
                // only the pending placeholder.
                items.RemoveAllItems();
                items.Clear();
                
                items.Add(new UnresolvedChildrenPlaceholderItem(null, SandboxExplorerResources.PENDING_FOLDERS));
                monitor.Worked(10);

                // The Sandbox path is also the directory scanned, so top level items are the
                // direct children of the sandbox root.
                List<TreeItem> newItems = PopulateInBackground(sandbox, new SubProgressMonitor(monitor, 80));

                // This removes the placeholder before the real items are added; if the scan
                // throws, the placeholder stays and the finally block still completes the
                // progress.
                items.Clear();
                foreach (TreeItem item in newItems)
                {                    
                    items.Add(item);
                }
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns a copy so the path searches can walk it without holding the live collection; the
        /// copy includes the placeholder item.
        /// </summary>
        private List<TreeItem> GetTopLevelFolders()
        {
            List<TreeItem> newItems = new List<TreeItem>();
            foreach (TreeItem item in items)
            {
                newItems.Add(item);
            }
            return newItems;
        }

        /// <summary>
        ///     Property to get and set the Sandbox.
        /// </summary>
        public String Sandbox
        {
            get { return sandbox; }
            set { sandbox = value; }
        }

        /// <summary>
        /// Used only for the sandbox root: there is no parent node and no symlink ancestor, so
        /// every child path is looked up as is.
        /// </summary>
        List<TreeItem> PopulateInBackground(string directoryName, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.FETCHING_SANDBOX_DETAILS, 100);

                DirectoryInfo dInfo = new DirectoryInfo(directoryName);
                monitor.Worked(5);
                // Progress is split 5, 90 and 5, 100 in all; the finally block reports the last 5
                // even when the scan throws.
                return PopulateInBackground(null, dInfo, false, new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        ///     Populates the Sandbox in the background.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.FETCHING_SANDBOX_DETAILS, 100);

                // A parent without a SandboxItemWrapper handle, such as null or a placeholder,
                // leaves the directory null and yields an empty list.
                Object handle = parent != null ? parent.Handle : null;
                Object info = null;
                Boolean symlinkParent = false;

                if (handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                    info = wrapper.Handle;
                    // Symlink state passes down, so once an ancestor is a symlink every descendant
                    // is looked up by canonical path.
                    symlinkParent = wrapper.IsSymLink || wrapper.HasSymlinkParent;
                }

                // A wrapper whose handle is a file gives a null directory, so expanding it returns
                // no children.
                DirectoryInfo dInfo = info != null ? info as DirectoryInfo : null;
                monitor.Worked(5);
                return PopulateInBackground(parent, dInfo, symlinkParent, new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }        

        /// <summary>
        ///     Populates the Tree in the background
        /// </summary>
        /// <param name="parent">FileSystem parent</param>
        /// <param name="parentDirectory">Directory whose sub items need to be retrieved</param>
        /// <returns></returns>
        List<TreeItem> PopulateInBackground(TreeItem parent, DirectoryInfo parentDirectory, Boolean isSymLinkParent, IProgressMonitor monitor)
        {
            List<TreeItem> subItems = new List<TreeItem>();
            try
            {

                if (parentDirectory != null)
                {
                    // Refresh discards the cached state of the DirectoryInfo, so Exists and the
                    // listings below reflect the disk now rather than when the node was built.
                    parentDirectory.Refresh();
                }

                if (parentDirectory != null && parentDirectory.Exists)
                {
                    try
                    {
                        DirectoryInfo[] subDirectories = parentDirectory.GetDirectories();
                        FileInfo[] files = parentDirectory.GetFiles();                    

                        // The work total is 10 plus one unit per entry: 2+3+3+2 fixed ticks, and
                        // each GetResourceProperties call takes one unit. Three folders and four
                        // files give a total of 17.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.FETCHING_SANDBOX_DETAILS, 10 + subDirectories.Length + files.Length);
                        monitor.Worked(2);

                        if (subDirectories.Length != 0)
                        {
                            foreach (DirectoryInfo child in subDirectories)
                            {
                                //Need to ignore the top level .jazz dirs and the .metadata dir in the Sandbox
                                if ((child.Name.StartsWith(".jazz") &&
                                     SandboxUtil.IsTopLevelFolder(child))
                                    || child.Name.Equals(".metadata"))
                                    continue;
                                
                                // Folders and files have their own loops, so all folders come
                                // before all files within one parent.
                                SandboxItemWrapper wrapper = new SandboxItemWrapper(child);
                                wrapper.HasSymlinkParent = isSymLinkParent;

                                // Under a symlink the physical path differs from the path the
                                // repository knows, so the canonical path is used for the lookup.
                                String reposPath = isSymLinkParent ?
                                        SandboxItemUtil.GetCanonicalPath(wrapper, sandbox) : child.FullName;
                                // A failed lookup returns null; the item is still shown, just
                                // without share glyphs.
                                ResourcePropertiesDTO props = GetResourceProperties(sandbox, reposPath, monitor);

                                

                                SandboxTreeItem item = new SandboxTreeItem(child.Name, SandboxTreeItemType.Folder, parent, wrapper);
                        
                                if (props != null)
                                {
                                    //fill in share details
                                    SandboxUtil.FillInShareDetails(wrapper, props);
                                } 

                                if (props != null)
                                {
                                    if (props.Ignored)
                                    {
                                        // Ignored takes precedence over shared, so an ignored item
                                        // never shows the version controlled overlay here.
                                        item.Overlay1 = SCMImageCollection.GetImageUri("ignored_ovr.gif");
                                    }
                                    else if (props.Shared)
                                    {
                                        item.Overlay1 = SCMImageCollection.GetImageUri("version_controlled.gif");
                                        if (props.Dirty)
                                        {
                                            item.Underlay = SCMImageCollection.GetImageUri("pending_under.gif");
                                        }
                                    }
                                }
                                // UpdateGlyphs then recomputes Overlay1 from the wrapper and the
                                // sync cache, so the overlays set just above can be replaced.
                                UpdateGlyphs(item);
                                // Each folder gets a placeholder child so it shows as expandable;
                                // its real children are listed only when it is expanded.
                                item.Add(new UnresolvedChildrenPlaceholderItem(item));
                                subItems.Add(item);
                            }
                        }
                        monitor.Worked(3);

                        //file processing
                        if (files != null && files.Length != 0)
                        {
                            foreach (FileInfo file in files)
                            {
                                //Need to ignore the clientdb.xml file in the Sandbox
                                //only when at the top level (other component nodes may have same name)
                                if (file.Attributes == FileAttributes.System ||
                                    (file.Name.Equals("clientdb.xml") && SandboxUtil.IsTopLevelFile(file.FullName)))
                                    continue;
                                
                                SandboxItemWrapper wrapper = new SandboxItemWrapper(file);
                                wrapper.HasSymlinkParent = isSymLinkParent;
                                
                                String reposPath = isSymLinkParent ?
                                        SandboxItemUtil.GetCanonicalPath(wrapper, sandbox) : file.FullName;
                                ResourcePropertiesDTO props = GetResourceProperties(sandbox, reposPath, monitor);
                                
                                if (props != null)
                                {
                                    //fill in share details
                                    SandboxUtil.FillInShareDetails(wrapper, props);
                                }

                                // Files get no placeholder child because they are never expanded.
                                SandboxTreeItem item = new SandboxTreeItem(file.Name, SandboxTreeItemType.File, parent, wrapper);
                                if (props != null)
                                {
                                    if (props.Ignored)
                                    {
                                        item.Overlay1 = SCMImageCollection.GetImageUri("ignored_ovr.gif");
                                    }
                                    else if (props.Shared)
                                    {
                                        item.Overlay1 = SCMImageCollection.GetImageUri("version_controlled.gif");
                                        if (props.Dirty)
                                        {
                                            item.Underlay = SCMImageCollection.GetImageUri("pending_under.gif");
                                        }
                                    }
                                }
                                UpdateGlyphs(item);
                                subItems.Add(item);
                            }
                        }
                        monitor.Worked(3);
                    }
                    catch (IOException)
                    {
                        return subItems;
                    }
                }
            }
            finally
            {
                monitor.Worked(2);
                monitor.Done();
            }

            return subItems;
        }     

        void SandboxCacheUpdated(object sender, SandboxCacheEventArgs e)
        {
            // CacheUpdates is read from the cache singleton, not from the event args, so it holds
            // whatever the cache holds when the handler runs.
            List<string> paths = SandboxInformatonCache.DefaultInstance.CacheUpdates;            
            //if this was not a proactive event and the sandbox cache has updates, then
            //we must see which folders' parents must be refreshed.
            if (!e.statusOnly)
            {                                
                List<string> parentsToBeUpdated = new List<String>();
                List<string> childrenWhoseParentsNeedUpdate = new List<String>();
                //find the set of folders whose parents needs refreshing (this is a small subset, most of which we will not need to refresh)
                foreach (String fullPath in paths)
                {
                    SandboxItemSyncInfo info = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(fullPath);
                    if (info != null)
                    {
                        if (info.Added || info.Deleted || info.Moved)
                        {
                            // Only additions, deletions and moves change which children a folder
                            // holds; other changes are handled by the sync info pass below.
                            AddParentsThatNeedRefresh(fullPath, parentsToBeUpdated, childrenWhoseParentsNeedUpdate);
                        }
                    }
                    else
                    {   //if the sync info was null, just refresh the parent and hope we solve the problem
                        RTCTrace.Msg(TraceLevel.Verbose, "Null info in sandbox information cache for " + fullPath);
                        AddParentsThatNeedRefresh(fullPath, parentsToBeUpdated, childrenWhoseParentsNeedUpdate);
                    }
                }
                //move victims are affected and whose parents may need refreshing
                foreach (string p in SandboxInformatonCache.DefaultInstance.MoveVictims)
                {
                    // Move victims need their parents refreshed too, even when the victim itself
                    // is not in CacheUpdates.
                    AddParentsThatNeedRefresh(p, parentsToBeUpdated, childrenWhoseParentsNeedUpdate);
                }
                //accepted folders are not part of transient cache, they need to be managed separately
                foreach (string accepted in SandboxInformatonCache.DefaultInstance.AcceptedFoldersCache)
                {
                    AddParentsThatNeedRefresh(accepted, parentsToBeUpdated, childrenWhoseParentsNeedUpdate);
                }
                //actually go ahead and refresh the parents that need updates
                foreach (string fullPath in childrenWhoseParentsNeedUpdate)
                {
                    // The child path is stored, not the parent, because RefreshParent works out
                    // the parent again from the child's path.
                    RefreshParent(fullPath);
                }
            }
            //now update the sync info of the nodes (folder, files, and all their children recursively)
            //that need their slids to be (re)fetched
            foreach (TreeItem item in items)
            {
                if (item is SandboxTreeItem)
                {
                    SandboxTreeItem sandboxItem = item as SandboxTreeItem;
                    // forceUpdate is false, so only nodes that lie on the path of an updated entry
                    // are refreshed.
                    UpdateSyncInfoForItem(sandboxItem, false);                    
                }
            }
        }

        /// <summary>
        /// Of several children under one ancestor, only the first is kept; a later child is dropped
        /// when its parent lies strictly inside a parent already listed.
        /// </summary>
        private void AddParentsThatNeedRefresh(string child, List<string> parentsToBeUpdated, List<string> childrenWhoseParentsNeedUpdate)
        {
            SandboxTreeItem parentItem = FindParentItem(child);
            if (parentItem == null)
            {
                // When the direct parent node is missing, for example because several new levels
                // were created at once, the deepest existing ancestor is refreshed instead.
                parentItem = FindLastValidParentInPath(child);
            }
                
            if (parentItem != null)
            {
                string parentFullPath = parentItem.FullName;
                bool parentIsAChildOfAnotherParent = false;
                //this check is to optimize the case when we have to 
                //refresh the parent of a deep folder where we have already 
                //refreshed one of its ancestors   
                foreach (string p in parentsToBeUpdated)
                {
                    //if a child's parent is same as another child's grandparent (or higher) item
                    //we need to refresh only the higher level item. Ignore the lower level item.
                    //as refreshing the higher level item will create a new tree item for the lower level item.
                    //this also resolves any potential race conditions on quick events.
                    if ((!ResilientPath.Equals(parentFullPath, p)) && ResilientPath.IsChildOf(parentFullPath, p))
                    {
                        parentIsAChildOfAnotherParent = true;
                        break;
                    }                   
                }
                if (!parentIsAChildOfAnotherParent)
                {
                    parentsToBeUpdated.Add(parentFullPath);
                    childrenWhoseParentsNeedUpdate.Add(child);
                }
            }            
        }

        private void UpdateSyncInfoForItem(SandboxTreeItem sandboxItem, bool forceUpdate)
        {
            string itemFullPath = sandboxItem.FullName;
            bool needsSyncInfoUpdate = false;
            if (!forceUpdate)
            {
                //see which folders intersect with any folder where status information was changed, and update their nodes                          
                foreach (string p in SandboxInformatonCache.DefaultInstance.CacheUpdates)
                {
                    // A node qualifies when an updated path is the node itself or lies below it,
                    // so an update deep in the tree marks every ancestor on the way down.
                    if (ResilientPath.IsChildOf(p, itemFullPath) || ResilientPath.Equals(p, itemFullPath))
                    {
                        needsSyncInfoUpdate = true;
                        break;
                    }
                }
            }
            else
            {
                needsSyncInfoUpdate = true; //user has explicitly asked for an update
            }

            if (needsSyncInfoUpdate)
            {
                // The recursion goes on only through nodes that qualify, so unaffected subtrees
                // are not walked.
                UpdateSyncInfo(sandboxItem, forceUpdate);
            }
        }

        private ResourcePropertiesDTO GetResourceProperties(string copyfilearea, string resourcePath, IProgressMonitor monitor)
        {
            try
            {
                // The false argument and the single unit of progress are passed as they stand; any
                // exception is turned into a null result.
                return FilesystemClient.DefaultInstance.GetResourceProperties(copyfilearea, resourcePath, false, new SubProgressMonitor(monitor, 1));
            }
            catch (Exception ex)
            {                
                // Every failure is traced and swallowed, so callers must treat null as no
                // properties.
                RTCTrace.Msg(TraceLevel.Info, "Failed to get resource properties for resource " + resourcePath + ": " + ex);                
                return null;
            }
        }

        private void UpdateSyncInfo(SandboxTreeItem item, bool forceUpdate)
        {
            Object handleObject = item.Handle;

            //update the share details
            UpdateProperties(item);

            //update the underlay/overlay images
            UpdateGlyphs(item);
            
            if ((handleObject is SandboxItemWrapper) &&
                ((handleObject as SandboxItemWrapper).Handle is DirectoryInfo))
            {
                // Only folders recurse; the children are the nodes already in the tree, so an
                // unexpanded folder reaches only its placeholder, which is skipped.
                IList<TreeItem> children = item.SubItems;
                foreach (TreeItem child in children)
                {
                    if (child is SandboxTreeItem)
                    {
                        //update the slids of this child tree item
                        UpdateSyncInfoForItem(child as SandboxTreeItem, forceUpdate);
                    }
                }
            }            
        }

        private void UpdateProperties(SandboxTreeItem item)
        {
            SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;
            if (wrapper != null)
            {
                // Always uses the physical FullName, unlike the scan, which uses the canonical
                // path under a symlink.
                ResourcePropertiesDTO props = GetResourceProperties(sandbox, wrapper.Handle.FullName, new NullProgressMonitor());
                if (props != null)
                {
                    //fill in share details
                    SandboxUtil.FillInShareDetails(wrapper, props);
                }
            }
        }

        private void UpdateGlyphs(SandboxTreeItem item)
        {
            Object handleObject = item.Handle;

            SandboxItemSyncInfo info = null;            
            FileSystemInfo fsInfo = null;
            if (handleObject is SandboxItemWrapper)
            {
                fsInfo = (handleObject as SandboxItemWrapper).Handle;
                if (fsInfo is FileInfo)
                {
                    FileInfo fileInfo = fsInfo as FileInfo;
                    info = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(fileInfo.FullName);
                }
                else if (fsInfo is DirectoryInfo)
                {
                    DirectoryInfo directoryInfo = fsInfo as DirectoryInfo;
                    // Folders use a separate folder lookup, which may give a different answer than
                    // the per file lookup.
                    info = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfoForFolder(directoryInfo.FullName);
                }
                UpdateGlyphsForFileOrFolder(item, info);                
            }            
        }

        private void UpdateGlyphsForFileOrFolder(SandboxTreeItem item, SandboxItemSyncInfo info)
        {
            // Every glyph except Overlay1 is cleared first, so an indicator stays only if the
            // checks below set it again; Overlay1 is replaced in the wrapper branch.
            item.Underlay = null;
            item.Overlay2 = null;
            item.Overlay3 = null;
            item.Overlay4 = null;

            bool shared = false;
            Object handleObject = item.Handle;
            FileSystemInfo info2 = null;
            if (handleObject is SandboxItemWrapper)
            {
                SandboxItemWrapper wrapper = handleObject as SandboxItemWrapper;
                info2 = wrapper.Handle;
                if (info2 is FileInfo)
                {
                    // The lock state is checked only for files, and the process-wide locked set is
                    // kept in step with it.
                    wrapper.IsLocked = SandboxUtil.IsLocked(info2.FullName);
                    if (wrapper.IsLocked)
                    {
                        item.Overlay4 = SCMImageCollection.GetImageUri("lock_blue_ovr.gif");
                        if (!SandboxInformatonCache.DefaultInstance.LockedItemsCache.Contains(info2.FullName))
                        {
                            SandboxInformatonCache.DefaultInstance.LockedItemsCache.Add(info2.FullName);
                        }
                    }
                    else
                    {
                        SandboxInformatonCache.DefaultInstance.LockedItemsCache.Remove(info2.FullName);
                    }
                }
                // The ignored set is updated for files and folders alike, using info2, the
                // wrapper's FileSystemInfo.
                if (wrapper.IsIgnored)
                {
                    item.Overlay1 = SCMImageCollection.GetImageUri("ignored_ovr.gif");
                    if (!SandboxInformatonCache.DefaultInstance.IgnoredItemsCache.Contains(info2.FullName))
                    {
                        SandboxInformatonCache.DefaultInstance.IgnoredItemsCache.Add(info2.FullName);
                    }
                }
                else
                {
                    SandboxInformatonCache.DefaultInstance.IgnoredItemsCache.Remove(info2.FullName);

                    if (wrapper.IsShared)
                    {
                        item.Overlay1 = SCMImageCollection.GetImageUri("version_controlled.gif");
                        shared = true;
                    }
                    else
                    {
                        item.Overlay1 = null;
                    }
                }                
            }
            // Without sync info, only the ignored, shared and lock state from the wrapper is
            // shown.
            if (info == null)
            {
                return;
            }

            // Cache info overrides the wrapper's Overlay1 when ignored or shared, but neither flag
            // leaves the wrapper's choice in place.
            if (info.Ignored)
            {
                item.Overlay1 = SCMImageCollection.GetImageUri("ignored_ovr.gif");
            }
            else if (info.Shared)
            {
                item.Overlay1 = SCMImageCollection.GetImageUri("version_controlled.gif");
                shared = true;
            }            

            //local pending changes are not being shown in this release.
            //so we get an underlay only if there is an unresolved change in a file/folder
            if (info.Unresolved)
            {
                item.Underlay = SCMImageCollection.GetImageUri("pending_under.gif");
            }

            // Incoming, outgoing and conflict overlays appear only on shared items; this is the
            // only use of the shared flag.
            if (info.Incoming && info.Outgoing && shared)
            {
                item.Overlay2 = SCMImageCollection.GetImageUri("inout_ovr.gif");
            }
            else if (info.Incoming && shared)
            {
                item.Overlay2 = SCMImageCollection.GetImageUri("in_ovr.gif");
            }
            else if (info.Outgoing)
            {
                if (shared)
                {
                    item.Overlay2 = SCMImageCollection.GetImageUri("out_ovr.gif");
                }
            }
            if ((info.Conflict || info.LocalConflict) && shared)
            {
                item.Overlay3 = SCMImageCollection.GetImageUri("merconflic_ovr.gif");
            }
        }

        private void RefreshParent(String fullPath)
        {
            // The parent is worked out from the path text, not from the tree, so it needs the path
            // to contain the sandbox path.
            String parentFullPath = GetParentPath(fullPath);
            RefreshNode(parentFullPath);                        
        }

        private void RefreshNode(String fullPath)
        {
            SandboxTreeItem item = FindSandboxItem(fullPath);
            // A folder that still has its placeholder has never been expanded, so it is not listed
            // now; it is listed when first opened.
            if (item != null && !PendingChildrenComputer.HasUnresolvedChildren(item))
            {
                    // The folder is listed again from disk; the existing child nodes are then
                    // compared with this list so expanded subtrees can be kept.
                    List<TreeItem> subItems = PopulateInBackground(item, new NullProgressMonitor());
                    IEnumerator enumerator = item.GetEnumerator();
                    enumerator.Reset();

                    //refresh all folders in the existing item so folders deeper in the path are also refreshed
                    while (enumerator.MoveNext())
                    {
                        // Children are refreshed depth-first before the compare, so deeper
                        // expanded folders are current as well.
                        SandboxTreeItem subItem = enumerator.Current as SandboxTreeItem;
                        String itemFullPath = subItem.FullName;
                        RefreshNode(itemFullPath);
                    }
                    //now proceed to transfer as many existing nodes into new subItems as possible
                    List<TreeItem> staleItems = new List<TreeItem>();
                    List<TreeItem> newItems = new List<TreeItem>();                    
                    enumerator.Reset();
                    while (enumerator.MoveNext())
                    {
                        SandboxTreeItem subItem = enumerator.Current as SandboxTreeItem;
                        String itemFullPath = subItem.FullName;
                        bool existed = false;
                        foreach (TreeItem newItem in subItems)
                        {
                            SandboxTreeItem sandboxItem = newItem as SandboxTreeItem;
                            if (sandboxItem != null)
                            {
                                String newItemFullPath = sandboxItem.FullName;
                                if (ResilientPath.Equals(itemFullPath, newItemFullPath))
                                {
                                    existed = true;
                                    break;
                                }
                            }
                        }
                        if (!existed)
                        {
                            // Stale children are gathered first and removed after the loop, since
                            // removing while the enumerator walks the item would break it.
                            staleItems.Add(subItem);
                        }
                    }                  

                    //add in items that were not part of old tree but appeared in the new items                    
                    foreach (TreeItem newItem in subItems)
                    {
                        SandboxTreeItem sandboxItem = newItem as SandboxTreeItem;
                        bool isNewItem = true;
                        if (sandboxItem != null)
                        {                            
                            string newItemFullPath = sandboxItem.FullName;                            
                            enumerator.Reset();
                            while (enumerator.MoveNext())
                            {
                                SandboxTreeItem subItem = enumerator.Current as SandboxTreeItem;
                                String itemFullPath = subItem.FullName;                                                      
                                if (ResilientPath.Equals(itemFullPath, newItemFullPath))
                                {
                                    isNewItem = false;
                                }
                            }
                        }
                        if (isNewItem)
                        {
                            // Matching is by path only, so an existing node keeps its old glyphs
                            // and subtree; only new paths get the freshly built node.
                            newItems.Add(newItem);
                        }
                    }

                    //now bring the changes over from new items, this results in correct indices
                    //for arbitarily deleted/added items as opposed to dropping the old items and 
                    //adding all the new items back                    
                    foreach (TreeItem staleItem in staleItems)
                    {
                        // Removing stale items and appending new ones keeps the other children in
                        // place, so their expansion state is kept.
                        item.Remove(staleItem);
                    }
                    foreach (TreeItem newItem in newItems)
                    {
                        item.Add(newItem);
                    }                    
            }
        }        

        String GetParentPath(String fullPath)
        {
            // The search ignores case but takes the first match. A path that does not contain the
            // sandbox gives -1, and the substring then starts near the beginning of the path.
            int index = fullPath.IndexOf(sandbox, StringComparison.OrdinalIgnoreCase) ;
            string partialPath = fullPath.Substring(index + sandbox.Length);
            string[] parentChain = partialPath.Split(new string[] { @"\" }, StringSplitOptions.RemoveEmptyEntries);
            string parentFullPath = sandbox;
            // The last segment is dropped. For the sandbox C:\ws and C:\ws\a\b\f.txt, the chain is
            // a, b, f.txt and the parent is C:\ws\a\b.
            for (int i=0;i<parentChain.Length-1;i++)
            {
                parentFullPath = string.Join(@"\", new string[] { parentFullPath, parentChain[i] });
            }
            return parentFullPath;
        }

        SandboxTreeItem FindParentItem(String fullPath)
        {
            String parentFullPath = GetParentPath(fullPath);
            SandboxTreeItem item = FindSandboxItem(parentFullPath);
            return item;
        }

        /// <summary>
        /// In the case when we receive a create/rename event on a deep folder,
        /// it is possible that there are multiple levels of parents beneath the 
        /// immediate parent that are also newly created.
        /// In such cases, FindParentItem returns null, hence incomplete or deleted
        /// changes are not reflected in the tree.
        /// 
        /// We may encounter this on ClearCase snapshot views that are slow to respond etc. 
        /// This method finds the last valid parent (when such a parent becomes available)
        /// along the root -> parent chain so creation/renames etc. can be correctly reflected.
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        SandboxTreeItem FindLastValidParentInPath(String fullPath)
        {
            //since we search only the top level tree items, we
            //cannot search this tree for paths that are not in this tree
            if (!fullPath.ToLower().Contains(sandbox.ToLower()))
            {
                return null;
            }
            int index = fullPath.IndexOf(sandbox, StringComparison.OrdinalIgnoreCase) ;
            string partialPath = fullPath.Substring(index + sandbox.Length);
            string[] parentChain = partialPath.Split(new string[] { @"\" }, StringSplitOptions.RemoveEmptyEntries);
            string tempFullPath = sandbox;
            SandboxTreeItem sti = null;
            SandboxTreeItem lastNonNullParent = null;
            IList<TreeItem> topLevelFolders = this.GetTopLevelFolders();
            // Walks the path one segment at a time through the tree; the first missing segment
            // returns the deepest node found, or null if no segment matched.
            for (int i = 0; i < parentChain.Length; i++)
            {
                bool foundNext = false;
                tempFullPath = string.Join(@"\", new string[] { tempFullPath, parentChain[i] });

                // current top level folders may end up being empty during rapid refreshes from slow servers
                // this protects us from that by finding the last valid parent
                foreach (TreeItem item in topLevelFolders)
                {
                    if (item is SandboxTreeItem)
                    {
                        Object handle = item.Handle;
                        FileSystemInfo info2 = null;
                        if (handle is SandboxItemWrapper)
                        {
                            info2 = (handle as SandboxItemWrapper).Handle;
                        }
                        // An item whose handle is not a SandboxItemWrapper leaves info2 null, and
                        // reading FullName then throws.
                        String childFullPath = (info2 as FileSystemInfo).FullName;
                        if (ResilientPath.Equals(childFullPath, tempFullPath))
                        {
                            sti = item as SandboxTreeItem;
                            topLevelFolders = sti.SubItems;
                            lastNonNullParent = sti;
                            foundNext = true;
                            break;
                        }
                    }
                }
                if (!foundNext)
                {
                    return lastNonNullParent;
                }
            }
            return sti;
        }

        /// <summary>
        /// Resolves a path by matching each segment from the root downward; the tree is not
        /// searched when a level has no match.
        /// </summary>
        SandboxTreeItem FindSandboxItem(String fullPath)
        {
            //since we search only the top level tree items, we
            //cannot search this tree for paths that are not in this tree
            if (!fullPath.ToLower().Contains(sandbox.ToLower()))
            {
                return null;
            }
            int index = fullPath.IndexOf(sandbox, StringComparison.OrdinalIgnoreCase) ;
            string partialPath = fullPath.Substring(index + sandbox.Length);
            string[] parentChain = partialPath.Split(new string[] { @"\" }, StringSplitOptions.RemoveEmptyEntries);
            string tempFullPath = sandbox;
            IList<TreeItem> topLevelFolders = this.GetTopLevelFolders();
            SandboxTreeItem sti = null;
            // A path equal to the sandbox root has no segments, so null is returned rather than a
            // node.
            for(int i=0;i<parentChain.Length;i++)
            {
                bool foundNext = false;
                tempFullPath = string.Join(@"\", new string[] {tempFullPath, parentChain[i]});

                foreach (TreeItem item in topLevelFolders)
                {
                    if (item is SandboxTreeItem)
                    {
                        Object handle = item.Handle;
                        FileSystemInfo info2 = null;
                        if (handle is SandboxItemWrapper)
                        {
                            info2 = (handle as SandboxItemWrapper).Handle;
                        }
                        String childFullPath = (info2 as FileSystemInfo).FullName;
                        if (ResilientPath.Equals(childFullPath, tempFullPath))
                        {
                            sti = item as SandboxTreeItem;                        
                            topLevelFolders = item.SubItems;
                            foundNext = true;
                            break;
                        }
                    }                
                }
                //bail out as soon as we fail to find the child
                if (!foundNext)
                {
                    return null;
                }
            }
            return sti;
        }
    }
}
