/*
 * Saves the favorites tree to an XML file in the user's application-data folder and loads it back.
 * PersistFavoriteData walks the live tree with CreateInfoTree and CreateInfoNode to build a
 * FavNodeInfo tree, then serializes it. LoadFromFile deserializes that tree and rebuilds
 * FavoritesTreeViewItem nodes under the given root with CreateTaTree and CreateTreeNode. Siblings
 * are sorted by FavNodeComparator. Object nodes from logged-in repositories are grouped by type id
 * and passed to FavoritesObjectResolverRegistry.UpdateTreeItems. One shared instance is created
 * lazily under a lock. Read and write failures are traced and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.favorites.persistence
{
    /// <summary>
    /// Class <c>PersistenceManager</c>.
    /// <remarks>This class performs Persistence operation for Favorites.</remarks>
    /// </summary>  
    class PersistenceManager
    {
        /// <summary>
        /// Private so that Instance is the only way to obtain an object.
        /// </summary>
        private PersistenceManager() { }

        /// <summary>
        ///  Preference File Path      
        /// </summary>
        private static string GetPrefFilePath()
        {
            // The resulting path is ApplicationData, then the app preferences directory, then the
            // favorites file name.
            string pathFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string applicationDataPath = Path.Combine(pathFolder, PreferencesPersistenceManager.GetAppPreferencesDir());

            // Creating the folder here means both reading and writing get a path inside a folder
            // that exists.
            if (!Directory.Exists(applicationDataPath))
            {
                Directory.CreateDirectory(applicationDataPath);
            }
            return Path.Combine(applicationDataPath, prefFileName);
        }

        #region instance
        static private object dataLock = new object();
        private static PersistenceManager instance;
        private static String prefFileName = "favorites_pref_list.xml";

        /// <summary>
        ///  Instance of PersistenceManager
        /// </summary>
        internal static PersistenceManager Instance
        {
            get
            {
                // The lock makes concurrent first calls share one instance rather than each
                // creating its own.
                lock (dataLock)
                {
                    if (instance == null)
                    {
                        instance = new PersistenceManager();
                    }
                }
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Persists Favorite Data
        /// </summary>
        internal void PersistFavoriteData(TATreeItem root)
        {
            // The saved root is named after the tree root and typed FOLDER; its other fields keep
            // the empty strings set by FavNodeInfo's constructor.
            FavNodeInfo rootFavNode = new FavNodeInfo();
            rootFavNode.Name = root.Name;
            rootFavNode.NodeType = FavNodeType.FOLDER;

            // The whole info tree is built before writing. WriteToFile opens with FileMode.Create,
            // so each save replaces the entire file.
            this.CreateInfoTree(root, rootFavNode);
            this.WriteToFile(rootFavNode);
        }

        /// <summary>
        /// Load all Favorites Data from Persistence File.
        /// </summary>
        internal void LoadFromFile(TATreeItem root)
        {
            // Null when the file is missing and migration fails, or when reading or parsing fails.
            FavNodeInfo rootFavNode = this.ReadFromFile();
            // Maps each type id to the rebuilt tree items of that type; it is filled while the
            // tree is built.
            IDictionary<string, List<TreeItem>> typeTreeMap = new Dictionary<string, List<TreeItem>>();

            // If either is null, the tree is left untouched and the registry is not updated.
            if ((rootFavNode != null) && (root != null))
            {
                this.CreateTaTree(root, rootFavNode, typeTreeMap);
                // update typeTreeMap
                FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItems(typeTreeMap);
            }
        }

        private void CreateTaTree(TreeItem root, FavNodeInfo favNode, IDictionary<string, List<TreeItem>> typeTreeMap)
        {
            if (root != null && favNode != null && favNode.Children != null)
            {
                List<FavoritesTreeViewItem> children = new List<FavoritesTreeViewItem>();
                FavoritesTreeViewItem newItem;
                foreach (FavNodeInfo nodeInfo in favNode.Children)
                {
                    // A node type other than OBJECT or FOLDER yields null, and that node is
                    // skipped together with its whole subtree.
                    newItem = this.CreateTreeNode(nodeInfo, typeTreeMap);
                    if (newItem != null)
                    {
                        children.Add(newItem);
                        // Parent is set here because CreateTreeNode constructs every node with a
                        // null parent.
                        newItem.Parent = root;
                        if (nodeInfo.NodeType == FavNodeType.FOLDER)
                        {
                            // A folder's subtree is complete before the folder itself is added to
                            // root.
                            this.CreateTaTree(newItem, nodeInfo, typeTreeMap);
                        }
                    }
                }
                // Sorting is done per sibling level. List.Sort is not stable, so items with equal
                // SortAttribute may not keep their file order.
                children.Sort(new FavNodeComparator());
                foreach (FavoritesTreeViewItem item in children)
                {
                    root.Add(item);
                }
            }
        }

        private FavoritesTreeViewItem CreateTreeNode(FavNodeInfo item, IDictionary<string, List<TreeItem>> typeTreeMap)
        {
            if (item.NodeType == FavNodeType.OBJECT)
            {
                // This looks up the repository by the id saved with the node.
                ITeamRepository teamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(item.RepositoryId);
                WrapperData data = new WrapperData();
                data.ItemId = item.ItemID;
                data.Name = item.Name;
                data.TypeId = item.DataType;
                data.OwiningPA = item.OwningPA;
                data.RepoId = item.RepositoryId;
                // Example: if the repository with the saved id is known, its current URI is used;
                // if not, the URL saved in the file is used.
                data.RepoURL = (teamRepo != null) ? teamRepo.ConnectionInfo.RepositoryURI : item.RepoURL;
                data.IconUri = FavoritesObjectResolverRegistry.DefaultInstance.GetIconUri(data);
                
                // Every object node gets type WORK_ITEM, whatever its DataType; the real type
                // stays in data.TypeId. A null icon selects the constructor without an icon.
                FavoritesTreeViewItem treeItem =
                 (data.IconUri == null) ? new FavoritesTreeViewItem(data.Name, TATreeItemType.WORK_ITEM, (TreeItem)null, data) :
                 new FavoritesTreeViewItem(data.Name, TATreeItemType.WORK_ITEM, data.IconUri, (TreeItem)null, data);

                this.AddToTypeMap(treeItem, data, typeTreeMap);

                return treeItem;
            }
            else if (item.NodeType == FavNodeType.FOLDER)
            {
                // Folders carry no handle, and CreateInfoNode reads no WrapperData for them when
                // saving.
                return new FavoritesTreeViewItem(item.Name, TATreeItemType.FOLDER, TATreeItemUtil.GetIconUri(TATreeItemType.FOLDER, null), (TreeItem)null, null);
            }
            return null;
        }

        /// <summary>
        /// Adds Favorite tree object in the TreeMap.
        /// </summary>
        private void AddToTypeMap(FavoritesTreeViewItem treeItem, WrapperData data, IDictionary<string, List<TreeItem>> typeTreeMap)
        {
            // Example: two saved items of the same TypeId from one logged-in repository end up in
            // one list under that key; items from a repository that is unknown or not logged in
            // are not added.
            List<TreeItem> items = null;
            if ((typeTreeMap != null) && (data != null) && (treeItem != null))
            {
                //Add to TypeTreeMap to update it later
                ITeamRepository teamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(data.RepoId);
                if ((teamRepo != null) && (teamRepo.State == TeamRepositoryState.LOGGED_IN))
                {
                    if (!typeTreeMap.ContainsKey(data.TypeId))
                    {
                        typeTreeMap[data.TypeId] = new List<TreeItem>();
                    }
                    typeTreeMap.TryGetValue(data.TypeId, out items);
                    // The Contains check keeps the same tree item from being listed twice.
                    if (items != null && !items.Contains(treeItem))
                    {
                        items.Add(treeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Called to build the FavNode(data to be persisted) tree from the TreeViewItem
        /// </summary>
        private void CreateInfoTree(TreeItem root, FavNodeInfo favNode)
        {
            // Recursively copies every FavoritesTreeViewItem under root into favNode, descending
            // only into folders.
            if (root != null && favNode != null)
            {
                FavoritesTreeViewItem node;
                FavNodeInfo nodeInfo2;
                foreach (TreeItem item in root)
                {
                    // Children of any other TreeItem type are not saved.
                    if (item is FavoritesTreeViewItem)
                    {
                        node = item as FavoritesTreeViewItem;
                        nodeInfo2 = CreateInfoNode(node);
                        if (nodeInfo2 != null)
                        {
                            favNode.AddChild(nodeInfo2);
                            if (node.Type == TATreeItemType.FOLDER)
                            {
                                this.CreateInfoTree(node, nodeInfo2);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Reads Favorite xml file.
        /// </summary>
        private FavNodeInfo ReadFromFile()
        {
            string prefSaveFilePath = GetPrefFilePath();
            if (String.IsNullOrEmpty(prefSaveFilePath))
            {
                return null;
            }
            if (!File.Exists(prefSaveFilePath))
            {
                // With no file yet, preference migration is tried on this path, and the file is
                // read only if migration reports success.
                if (!PreferencesPersistenceManager.MigratePreferences(prefSaveFilePath))
                {
                    return null;
                }
            }            
            try
            {                 
                System.Xml.Serialization.XmlSerializer nodeSerializer = new XmlSerializer(typeof(FavNodeInfo));
                Stream filestream = new FileStream(prefSaveFilePath, FileMode.Open, FileAccess.Read);
                // The root element must be the favnode element declared on FavNodeInfo.
                FavNodeInfo favNode = (FavNodeInfo)nodeSerializer.Deserialize(filestream);
                filestream.Close();

                return favNode;
            }
            catch (Exception ex)
            {
                // Any failure, such as malformed XML or an IO error, is traced, and null makes
                // LoadFromFile leave the tree unchanged.
                RTCTrace.Msg(TraceLevel.Error, "Error reading Favorite data");
                RTCTrace.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// Called to write the FavNode(data to be persisted) on file
        /// </summary>
        private void WriteToFile(FavNodeInfo favNodeRoot)
        {
            if (null == favNodeRoot)
            {
                return;
            }
            try
            {                               
                System.Xml.Serialization.XmlSerializer nodeSerializer = new XmlSerializer(typeof(FavNodeInfo));
                // FileMode.Create truncates an existing file or creates a new one.
                Stream filestream = new FileStream(GetPrefFilePath(), FileMode.Create);
                nodeSerializer.Serialize(filestream, favNodeRoot);
                filestream.Close();
            }
            catch (Exception ex)
            {
                // The error is only traced, so the caller gets no sign that the save failed.
                RTCTrace.Msg(TraceLevel.Error, "Error Saving Favorite data");
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Create an FavNodeInfo from TreeViewItem
        /// </summary> 
        /// <param name="treeNode">Tree node TreeViewItem</param>
        /// <returns>FavNodeInfo object</returns>
        private FavNodeInfo CreateInfoNode(FavoritesTreeViewItem treeNode)
        {
            FavNodeInfo nodeInfo = new FavNodeInfo();
            nodeInfo.Name = treeNode.Name;
            // Anything that is not a folder is saved as OBJECT.
            nodeInfo.NodeType = (treeNode.Type == TATreeItemType.FOLDER) ? FavNodeType.FOLDER : FavNodeType.OBJECT;
            WrapperData data = treeNode.Handle as WrapperData;

            // Folders save only Name and NodeType.
            if ((nodeInfo.NodeType == FavNodeType.OBJECT) && (data != null))
            {
                // Empty values are skipped, so those fields keep the empty-string defaults.
                if (!string.IsNullOrEmpty(data.TypeId))
                {
                    nodeInfo.DataType = data.TypeId;
                }
                if (!string.IsNullOrEmpty(data.ItemId))
                {
                    nodeInfo.ItemID = data.ItemId;
                }
                if (!string.IsNullOrEmpty(data.ItemId))
                {
                    nodeInfo.ItemID = data.ItemId;
                }
                //create repository url
                nodeInfo.RepoURL = data.RepoURL;
                // If no repository matches the URL, RepositoryId stays empty; on load, that id
                // lookup fails and the saved RepoURL is used instead.
                ITeamRepository teamRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(data.RepoURL);
                if (teamRepo != null)
                {
                    nodeInfo.RepositoryId = teamRepo.RepositoryId;
                }
                nodeInfo.OwningPA = data.OwiningPA;                
            }
            return nodeInfo;
        }
    }

    #region Comparator Class

    /// <summary>
    /// <c>FavNodeComparator</c> Class to compare 2 FavoritesTreeViewItem
    /// Items are compared by it's SortAttribute attribute.
    /// </summary>
    class FavNodeComparator : IComparer<FavoritesTreeViewItem>
    {
        /// <summary>
        /// Compare interface method
        /// </summary>
        /// <param name="x">FavoritesTreeViewItem instance</param>
        /// <param name="y">FavoritesTreeViewItem instance</param>
        /// <returns>value as per each item diference</returns>
        public int Compare(FavoritesTreeViewItem x, FavoritesTreeViewItem y)
        {
            try
            {
                // If either item is null, the pair compares as equal.
                if ((x != null) && (y != null))
                {
                    // string.Compare is culture-sensitive and places a null SortAttribute before
                    // any non-null one.
                    return string.Compare(x.SortAttribute, y.SortAttribute);
                }
            }
            catch (Exception ex)
            {
                // An exception is logged as a warning and the pair is treated as equal.
                RTCTrace.Msg(TraceLevel.Warning, ex);
                return 0;
            }
            return 0;
        }
    }
    #endregion
}
