/*
 * Maps item type ids to IFavoriteObjectResolver implementations and sends each favorites operation
 * to the resolver registered for a WrapperData's TypeId. Icons, wrapper objects, drag objects,
 * double-click opening and tree refresh all go through that lookup. A type with no resolver gets
 * null or no action. In those routed calls an exception is caught and logged through RTCTrace
 * instead of reaching the caller. The tree-walking methods gather handle items from the favorites
 * root, descending into folders, into a map from type id to tree items, and UpdateTreeItems then
 * hands each list to its resolver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using System.Windows;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.process.ui.favorites.persistence;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.process.ui.favorites
{
    /// <summary>
    /// Singleton class used to maintain all resolvers for favorite items
    /// used to open favorite items double click from tree action.
    /// </summary>
    public class FavoritesObjectResolverRegistry
    {
        /// <summary>
        /// static singleton instance of the class
        /// </summary>
        private static FavoritesObjectResolverRegistry instance;
       
        /// <summary>
        /// hashmap maintaining the item type id and the relevant listener object
        /// </summary>
        private IDictionary<string, IFavoriteObjectResolver> resolvers;

        /// <summary>
        /// Instance of the resolver registry to ensure singleton pattern
        /// </summary>
        public static FavoritesObjectResolverRegistry DefaultInstance
        {
            // The instance is created the first time it is asked for, and the same one is returned
            // afterwards.
            get
            {
                if (instance == null)
                {
                    instance = new FavoritesObjectResolverRegistry();
                }
                return instance;
            }
        }

        /// <summary>
        /// Private constructor to ensure non-isntantiation of class
        /// </summary>
        private FavoritesObjectResolverRegistry()
        {
            resolvers = new Dictionary<string, IFavoriteObjectResolver>();
        }

        /// <summary>
        /// Registers object and type id with the registry
        /// </summary>
        /// <param name="key">type id for item which will open using this resolver</param>
        /// <param name="listener">IFavoriteObjectResolver implementor object to open favorite item</param>
        public void Register(string key, IFavoriteObjectResolver listener)
        {
            // An empty key or a null listener is ignored. Registering an existing key replaces the
            // earlier resolver, so each type id has at most one.
            if (!String.IsNullOrEmpty(key) && listener != null)
            {
                resolvers[key] = listener;
            }
        }

        /// <summary>
        /// Unregisters object and type id from registry
        /// </summary>
        /// <param name="key">type id for item which will open using this resolver</param>
        public void Unregister(string key)
        {
            // Removing a key that was never registered does nothing.
            if (resolvers.ContainsKey(key))
            {
                resolvers.Remove(key);
            }
        }

        /// <summary>
        /// Returns the icon URI for the provided wrapper object
        /// </summary>
        internal Uri GetIconUri(WrapperData wrapperData)
        {
            try
            {
                // The resolver is asked only while IconUri is still null. The result is stored on
                // wrapperData, so later calls return it without asking again.
                if (wrapperData.IconUri == null && !String.IsNullOrEmpty(wrapperData.TypeId) && resolvers.ContainsKey(wrapperData.TypeId))
                {
                    wrapperData.IconUri = resolvers[wrapperData.TypeId].GetIconUri(wrapperData);
                }
            }
            catch (Exception ex)
            {
                // On failure the method still returns the current IconUri, which may be null.
                RTCTrace.Exception(ex);
            }
            return wrapperData.IconUri;
        }

        /// <summary>
        /// Returns the wrapper object for the provided wrapper data
        /// </summary>
        internal Wrapper GetWrapperObject(WrapperData wrapperData)
        {
            Wrapper wrapperObject = null;
            try
            {
                // Needs a repository known to the client for RepoURL and a registered resolver;
                // otherwise the result is null.
                if (wrapperData != null && !String.IsNullOrEmpty(wrapperData.TypeId) &&
                TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapperData.RepoURL) != null &&
                resolvers.ContainsKey(wrapperData.TypeId))
                {
                    wrapperObject = resolvers[wrapperData.TypeId].GetWrapperObject(wrapperData);
                    if (wrapperObject != null)
                    {
                        // Marks the wrapper as opened from the favorites view before it is
                        // returned.
                        wrapperObject.ViewHint = WrapperViewContext.FAVORITES;
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }

            return wrapperObject;
        }

        /// <summary>
        /// Returns the drag object for the provided wrapper object
        /// </summary>
        internal RTCDragObject GetDragObject(WrapperData wrapperData)
        {
            RTCDragObject dragObject = null;
            try
            {
                // Uses the same conditions as GetWrapperObject: a known repository for RepoURL and
                // a registered resolver, else null.
                if (wrapperData != null && !String.IsNullOrEmpty(wrapperData.TypeId) &&
                TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapperData.RepoURL) != null &&
                resolvers.ContainsKey(wrapperData.TypeId))
                {
                    dragObject = resolvers[wrapperData.TypeId].GetDragObject(wrapperData);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }

            return dragObject;
        }

        /// <summary>
        /// Double click action to open the provided Wrapper object
        /// </summary>
        public void ExecuteDblClickAcction(WrapperData wrapperData, DependencyObject source)
        {
            try
            {
                if (wrapperData != null && !String.IsNullOrEmpty(wrapperData.TypeId) && resolvers.ContainsKey(wrapperData.TypeId))
                {
                    // The connection is validated against the given source element before anything
                    // is opened.
                    ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(
                                                                    source, wrapperData.RepoURL);

                    // The item opens only when the connected repository reports the RepoId saved
                    // with the favorite. Otherwise a warning is traced and nothing opens.
                    if (repo != null && repo.RepositoryId != null && repo.RepositoryId.Equals(wrapperData.RepoId))
                    {
                        // RepoURL on the passed WrapperData is overwritten in place with the
                        // repository's current connection URI before the resolver runs.
                        wrapperData.RepoURL = repo.ConnectionInfo.RepositoryURI;
                        resolvers[wrapperData.TypeId].ExecuteDblClickAction(wrapperData);
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("Error opening Favorite Item {0}", wrapperData.Name));
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// resolves the provided collection of items per type id
        /// </summary>
        public void UpdateTreeItems(IDictionary<string, List<TreeItem>> typeTreeMap)
        {
            try
            {
                if (typeTreeMap != null)
                {

                    // Type ids without a resolver are skipped, and each remaining list is handed
                    // over through the single-type overload.
                    foreach (string typeId in typeTreeMap.Keys)
                    {
                        if (resolvers.ContainsKey(typeId))
                        {
                            List<TreeItem> items = typeTreeMap[typeId];
                            UpdateTreeItems(typeId, items);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// updates the provided tree items of the provided type 
        /// </summary>
        public void UpdateTreeItems(string typeId, List<TreeItem> treeList)
        {
            try
            {
                if (treeList != null && !string.IsNullOrEmpty(typeId) && resolvers.ContainsKey(typeId))
                {
                    // The whole list goes to the resolver in one call.
                    resolvers[typeId].UpdateTreeItems(treeList);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// called when a workspace is renamed, persists favorites data
        /// </summary>
        public void WorkspaceRenamed()
        {
            // Writes the full favorites tree from the current root back through
            // PersistenceManager.
            PersistenceManager.Instance.PersistFavoriteData(FavoritesDataManager.Instance.GetRootTreeItem());
        }

        public void UpdateTreeItemsForRepository(ITeamRepository repository)
        {
            if (repository != null)
            {
                // Example: a root with folder F holding item A of type T1 for repository R and
                // item B of type T2 for repository S. For R the map becomes {T1: [A]}, and only
                // T1's resolver is called.
                IDictionary<string, List<TreeItem>> typeTreeMap = new Dictionary<string, List<TreeItem>>();
                GetTreeItemsMapForRepositpry(repository.RepositoryId, FavoritesDataManager.Instance.GetRootTreeItem(),
                                                                typeTreeMap);
                UpdateTreeItems(typeTreeMap);
            }
        }

        private void GetTreeItemsMapForRepositpry(string repositoryId, TreeItem root,
                                              IDictionary<string, List<TreeItem>> typeTreeMap)
        {
            if (root != null)
            {
                // Only FavoritesTreeViewItem children are visited. Handle items are kept when
                // their RepoId equals repositoryId exactly, and folders are searched recursively
                // into the same map.
                foreach (TreeItem treeItem in root)
                {
                    if (treeItem is FavoritesTreeViewItem)
                    {
                        FavoritesTreeViewItem item = treeItem as FavoritesTreeViewItem;
                        if (item.Type == TATreeItemType.HANDLE)
                        {
                            WrapperData data = item.Handle as WrapperData;
                            if (data != null && repositoryId.Equals(data.RepoId))
                            {
                                AddToMap(treeItem, data, typeTreeMap);
                            }
                        }
                        else if (item.Type == TATreeItemType.FOLDER)
                        {
                            GetTreeItemsMapForRepositpry(repositoryId, treeItem, typeTreeMap);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects handle items under root, including those in nested folders, into typeTreeMap.
        /// With checkRepository true, an item is kept only when the repository looked up by its
        /// RepoId is logged in; with false, every handle item with WrapperData is kept.
        /// </summary>
        public void GetChildItems(TreeItem root, IDictionary<string, List<TreeItem>> typeTreeMap, bool checkRepository)
        {
            if (root != null)
            {
                foreach (TreeItem treeItem in root)
                {
                    if (treeItem is FavoritesTreeViewItem)
                    {
                        FavoritesTreeViewItem item = treeItem as FavoritesTreeViewItem;
                        if (item.Type == TATreeItemType.HANDLE)
                        {
                            WrapperData data = item.Handle as WrapperData;
                            if (data != null)
                            {
                                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(
                                                                                             data.RepoId);
                                if (checkRepository)
                                {
                                    if (RepositoryConnectionUtils.IsRepoLoggedIn(repo))
                                    {
                                        AddToMap(treeItem, data, typeTreeMap);
                                    }
                                }
                                else
                                {
                                    AddToMap(treeItem, data, typeTreeMap);
                                }
                            }
                        }
                        else if (item.Type == TATreeItemType.FOLDER)
                        {
                            GetChildItems(treeItem, typeTreeMap, checkRepository);
                        }
                    }
                }
            }
        }

        private void AddToMap(TreeItem treeItem, WrapperData data, IDictionary<string, List<TreeItem>> typeTreeMap)
        {
            if (treeItem != null && data != null && typeTreeMap != null)
            {
                List<TreeItem> items = null;
                // The list for a type id is created on first use. Contains keeps an item from
                // being listed twice, for example when the same map is filled by more than one
                // walk.
                if (!typeTreeMap.ContainsKey(data.TypeId))
                {
                    typeTreeMap[data.TypeId] = new List<TreeItem>();
                }
                typeTreeMap.TryGetValue(data.TypeId, out items);
                if (items != null && !items.Contains(treeItem))
                {
                    items.Add(treeItem);
                }
            }
        }
    }
}
