/*
 * Keeps the single favorites root node of the task activity navigator and applies every change
 * made to it. UpdateFavoritesNodeInTAN creates that root, attaches it to the navigator items and
 * fills it from PersistenceManager. The add methods and ReloadFavoritesTree all work on that root,
 * so it must be called with true first. New items are checked for duplicates among their parent's
 * direct children and then added while holding a lock on the root. Added handle items are written
 * back through PersistenceManager and, when their repository is connected, refreshed through
 * FavoritesObjectResolverRegistry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.favorites.resources;
using com.ibm.team.process.ui.favorites.persistence;
using com.ibm.team.foundation.core.wrappers;
using System.Windows.Threading;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.process.ui.authentication;

namespace com.ibm.team.process.ui.favorites
{
    /// <summary>
    /// Singleton class used to handle update and load of favorites view data
    /// </summary>
    public class FavoritesDataManager
    {
        /// <summary>
        /// Data Lock object
        /// </summary>
        private static object dataLock = new object();

        /// <summary>
        /// Root TreeItem for adding favorite items
        /// </summary>
        private TATreeItem favoritesRoot;

        /// <summary>
        /// static singleton instance of the class
        /// </summary>
        private static FavoritesDataManager instance;

        /// <summary>
        /// private constructor to prevent instantiation of class
        /// </summary>
        private FavoritesDataManager()
        {
            favoritesRoot = null;
        }
        /// <summary>
        /// Instance of this singleton class
        /// </summary>
        internal static FavoritesDataManager Instance
        {
            get
            {
                // The static lock makes the null check and the creation one step, so concurrent
                // first calls still yield a single instance.
                lock (dataLock)
                {
                    if (instance == null)
                    {
                        instance = new FavoritesDataManager();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Method update changes or create the favorites'node in the task activity navigator
        /// </summary>
        /// <param name="isActive">Flag to check if favorites node should be created or removed</param>
        /// <param name="items">task activity nodes'tree items</param>
        internal void UpdateFavoritesNodeInTAN(bool isActive, TreeItems items)
        {
            // Locking the navigator's item collection keeps other code that locks it from seeing
            // the list between the remove and the add below.
            lock (items)
            {
                if (isActive)
                {
                    // An existing root is removed before a new one is added, so repeated
                    // activation never leaves two favorites nodes. For example, two calls with
                    // true end with one new root, loaded fresh from file.
                    if (favoritesRoot != null &&
                        items.Contains(favoritesRoot))
                    {
                        items.Remove(favoritesRoot);
                        favoritesRoot = null;
                    }
                    favoritesRoot = new TATreeItem(FavoritesResources.FavoritesRoot,
                                                            TATreeItemType.CATEGORY, null);
                    items.Add(favoritesRoot);
                    // The root is added to the navigator before it is filled, so the loaded
                    // favorites appear under a node that is already shown.
                    PersistenceManager.Instance.LoadFromFile(favoritesRoot);
                }
                else
                {
                    // Deactivating when no root exists does nothing; after deactivation the add
                    // methods do nothing until the node is created again.
                    if (favoritesRoot != null)
                    {
                        items.Remove(favoritesRoot);
                        favoritesRoot = null;
                    }
                }
            }
        }

        internal void ReloadFavoritesTree()
        {

            // Needs the root from UpdateFavoritesNodeInTAN(true), since favoritesRoot is locked
            // and cleared directly; all children are dropped and rebuilt from the persisted file.
            lock (favoritesRoot)
            {
                favoritesRoot.Clear();
                PersistenceManager.Instance.LoadFromFile(favoritesRoot);
            }
        }

        /// <summary>
        /// Function to return the root TreeItem of the favorites
        /// </summary>
        internal TATreeItem GetRootTreeItem()
        {
            return favoritesRoot;
        }

        /// <summary>
        /// Function to add wrapper data to the favorites tree
        /// </summary>
        /// <param name="data">wrapper data for favorite item</param>
        internal void AddToFavoriteTree(WrapperData data, TreeItem parent)
        {
            // A missing root, parent or data makes the call do nothing, with no message shown.
            if (favoritesRoot != null && parent != null && data != null)
            {
                // The duplicate check runs before the lock, and a duplicate ends the call after
                // the info dialog.
                if (CheckAndWarnForDuplicate(parent, data))
                {
                    return;
                }

                lock (favoritesRoot)
                {
                    // The registry may fill data.IconUri from the resolver for data.TypeId; when
                    // it stays null, the constructor without an icon is used.
                    data.IconUri = FavoritesObjectResolverRegistry.DefaultInstance.GetIconUri(data);
                    FavoritesTreeViewItem treeItem;
                    if (data.IconUri != null)
                    {
                        treeItem = new FavoritesTreeViewItem(data.Name,
                                                            TATreeItemType.HANDLE, data.IconUri, parent, data);
                    }
                    else
                    {
                        treeItem = new FavoritesTreeViewItem(data.Name,
                                                            TATreeItemType.HANDLE, parent, data);
                    }
                    // Handle items are placed by the parent's sort attribute rather than appended.
                    parent.InsertBySortAttribute(treeItem);
                    // The whole tree from the root is persisted, not just the new item.
                    PersistenceManager.Instance.PersistFavoriteData(favoritesRoot);

                    // The resolver update needs both a repository id and a URL. The repository
                    // found at the URL must report the same id, so an item saved from another
                    // server under the same URL is not resolved.
                    if (!String.IsNullOrEmpty(data.RepoId) &&  !String.IsNullOrEmpty(data.RepoURL))
                    {
                        ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher,
                                                                                data.RepoURL);
                        if (repo != null && repo.RepositoryId != null && repo.RepositoryId.Equals(data.RepoId))
                        {
                            FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItems(
                                                            data.TypeId, 
                                                            new List<TreeItem>{treeItem});
                        }
                    }
                }
            }
        }

        private bool CheckAndWarnForDuplicate(TreeItem parent, WrapperData data)
        {
            // Only direct children of parent are compared; an equal item inside a sub-folder is
            // not found.
            foreach (TreeItem item in parent)
            {
                WrapperData itemData = item.Handle as WrapperData;
                // Two entries count as the same when both RepoURL, compared with String.Equals so
                // that two nulls match, and ItemId are equal; children without WrapperData are
                // ignored.
                if (itemData != null && String.Equals(data.RepoURL, itemData.RepoURL) && data.ItemId.Equals(itemData.ItemId))
                {
                    // The dialog has no owner window; true tells the caller to skip the add.
                    MessageDialog.Info(null, FavoritesResources.PreventingDuplicates ,FavoritesResources.PreventingDuplicatesMsg);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the new folder item, or null when the root or parent is missing or a folder of
        /// that name already exists under parent.
        /// </summary>
        internal FavoritesTreeViewItem AddFolderToFavoriteTree(string folderName, TreeItem parent)
        {
            FavoritesTreeViewItem treeItem = null;
            if (favoritesRoot != null && parent != null)
            {
                if (CheckAndWarnForDuplicateFolder(parent, folderName))
                {
                    return null;
                }

                lock (favoritesRoot)
                {
                    treeItem = new FavoritesTreeViewItem(folderName,
                                                         TATreeItemType.FOLDER,
                                                         TATreeItemUtil.GetIconUri(TATreeItemType.FOLDER, null),
                                                         parent,
                                                         null);
                    // Folders are appended with Add, unlike handle items, which are inserted by
                    // sort attribute.
                    parent.Add(treeItem);
                }
            }
            return treeItem;
        }

        private bool CheckAndWarnForDuplicateFolder(TreeItem parent, string folderName)
        {
            // The foreach casts every child of parent to FavoritesTreeViewItem.
            foreach (FavoritesTreeViewItem item in parent)
            {
                // Only folders are compared, by exact case-sensitive name, so a handle item with
                // the same name does not block a new folder.
                if( item.Type == TATreeItemType.FOLDER && folderName.Equals(item.Name))
                {
                    MessageDialog.Info(null, FavoritesResources.PreventingDuplicates, FavoritesResources.DuplicateFolderMsg);
                    return true;
                }
            }
            return false;
        }
    }
}
