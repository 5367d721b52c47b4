/*
 * Wires the favorites tree's refresh, new-folder, delete and rename commands into WPF command
 * bindings. Each can-execute handler reads the type of the TreeView's selected item to enable or
 * disable its command, and the execute handler then acts on that same selected item. Commands that
 * change the tree edit the in-memory model through the TreeItem or FavoritesDataManager and then
 * persist the whole tree, starting from the root, through PersistenceManager. Refresh either
 * reloads the entire tree or asks FavoritesObjectResolverRegistry to update the selected items.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

using System.Windows;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.ui.favorites.commands;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common;
using System.Collections.Generic;
using com.ibm.team.repository.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.favorites.persistence;

namespace com.ibm.team.process.ui.favorites.handler
{
    /// <summary>
    /// Command bindings for the favorites tree; every command expects the TreeView as its command
    /// parameter.
    /// </summary>
    class FavoritesMenuItemHandlers
    {
        /// <summary>
        /// Pairs the refresh command with its execute and can-execute handlers; the other three
        /// factories below follow the same pattern.
        /// </summary>
        public static CommandBinding CreateRefreshCommandBinding()
        {
            return new CommandBinding(FavoritesCommands.RefreshFavoritesCommand, CmdExecutedRefresh, CmdCanExecuteRefresh);
        }

        // can execute only if the selected item is the favorites root, a favorite item or a folder
        private static void CmdCanExecuteRefresh(object sender, CanExecuteRoutedEventArgs e)
        {
            TATreeItemType? type = GetSelectedItemType(e.Parameter as TreeView);
            // Any other type leaves refresh disabled, as does a null type when no TreeView is
            // passed or the selection is not a recognised item.
            e.CanExecute = (type != null && (type == TATreeItemType.FAV_ROOT || type == TATreeItemType.FAV_WI || type == TATreeItemType.FAV_FOLDER));
        }

        // executed only if can execute was performed and succeeded
        private static void CmdExecutedRefresh(object sender, ExecutedRoutedEventArgs e)

        {
            TATreeItemType? type = GetSelectedItemType(e.Parameter as TreeView);

            // The root reloads the whole tree from FavoritesDataManager, while a favorite or a
            // folder only updates existing items.
            if (type == TATreeItemType.FAV_ROOT)
            {
                FavoritesDataManager.Instance.ReloadFavoritesTree();

            }
            else if (type == TATreeItemType.FAV_WI)
            {
                FavoritesTreeViewItem item = (e.Parameter as TreeView).SelectedItem as FavoritesTreeViewItem;
                // The Handle check guards the cast below, which supplies the repository URL, the
                // repository id and the type id.
                if (item != null && item.Handle is WrapperData)
                {
                    WrapperData wc = item.Handle as WrapperData;

                    // Validates a connection to the repository at the favorite's stored URL,
                    // passing the TreeView as the parent element.
                    ITeamRepository  repository = com.ibm.team.process.ui.authentication.RepositoryConnectionUtils.ValidateRepositoryConnection((e.Parameter as TreeView), wc.RepoURL);
                    // The update runs only when the connected repository's id matches the id saved
                    // with the favorite. A null connection, or a repository at that URL with a
                    // different id, leaves the item unchanged.
                    if (repository != null && repository.RepositoryId != null && repository.RepositoryId.Equals(wc.RepoId))
                    {
                        // Wraps the single item in a one-element list so the batch update call can
                        // handle it, keyed by the handle's type id.
                        FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItems(((WrapperData)item.Handle).TypeId, new List<TreeItem>() { item });
                    }

                }
            }
            else if (type == TATreeItemType.FAV_FOLDER)
            {
                // A folder refresh collects its descendants grouped by type id so each type is
                // updated in one batch.
                FavoritesTreeViewItem parent = (e.Parameter as TreeView).SelectedItem as FavoritesTreeViewItem;
 
                if(parent != null)
                { 
                    IDictionary<String, List<TreeItem>> typeIdsToTreeItemsMap = new Dictionary<String, List<TreeItem>>();
                    // The map starts empty, so only descendants of the selected folder are
                    // collected and then updated.
                    FavoritesObjectResolverRegistry.DefaultInstance.GetChildItems(parent, typeIdsToTreeItemsMap, true);
                    FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItems(typeIdsToTreeItemsMap);
                }
            }
            // Marks the routed event handled even when no branch matched, which stops it from
            // routing further.
            e.Handled = true;
        }


        public static CommandBinding CreateNewFolderCommandBinding()
        {
            return new CommandBinding(FavoritesCommands.NewFavoritesFolderCommand, CmdExecutedNewFolder, CmdCanExecuteNewFolder);
        }

        private static void CmdCanExecuteNewFolder(object sender, CanExecuteRoutedEventArgs e)
        {
            TATreeItemType? type = GetSelectedItemType(e.Parameter as TreeView);
            // New folders can be created only under the root or under an existing folder.
            e.CanExecute = (type != null && (type == TATreeItemType.FAV_ROOT || type == TATreeItemType.FAV_FOLDER));
        }

        // executed only if can execute was performed and succeeded
        private static void CmdExecutedNewFolder(object sender, ExecutedRoutedEventArgs e)
        {

            TreeItem item = GetSelectedItem(e.Parameter as TreeView);
            if (item != null)
            {
                string newFolderName = FavoritesUtil.GetNewFolderName(e.Parameter as TreeView);
                // Nothing is added or persisted when the prompt returns null or empty.
                if (!String.IsNullOrEmpty(newFolderName))
                {
                    // The folder is added before persisting, so the root read by the persist call
                    // already contains it.
                    FavoritesDataManager.Instance.AddFolderToFavoriteTree(newFolderName, item);
                    PersistenceManager.Instance.PersistFavoriteData(FavoritesDataManager.Instance.GetRootTreeItem());
                }
            }
        }
        public static CommandBinding CreateDeleteItemCommandBinding()
        {
            return new CommandBinding(FavoritesCommands.RemoveFavoritesItemCommand, CmdExecutedDeleteItem, CmdCanExecuteDeleteItem);
        }

        private static void CmdCanExecuteDeleteItem(object sender, CanExecuteRoutedEventArgs e)
        {
            // The root is never deletable; only favorites and folders pass.
            TATreeItemType? type = GetSelectedItemType(e.Parameter as TreeView);
            // Without parentheses this reads as (type != null && FAV_WI) || FAV_FOLDER; both still
            // require a non-null type.
            e.CanExecute = (type != null && type == TATreeItemType.FAV_WI || type == TATreeItemType.FAV_FOLDER);
        }

        // executed only if can execute was performed and succeeded
        private static void CmdExecutedDeleteItem(object sender, ExecutedRoutedEventArgs e)
        {
            // remove from Favorites Tree
            TreeItem item = GetSelectedItem(e.Parameter as TreeView);
            if (item != null)
            {
                TreeItem parent = item.Parent;
                // An item without a parent, such as the root, is skipped silently and nothing is
                // persisted.
                if (parent != null)
                {
                    parent.Remove(item);
                    // Clearing Parent after Remove detaches the item on both sides before the tree
                    // is saved without it.
                    item.Parent = null;
                    // persist the model
                    PersistenceManager.Instance.PersistFavoriteData(FavoritesDataManager.Instance.GetRootTreeItem());
                }
            }

        }

        public static CommandBinding CreateRenameFolderCommandBinding()
        {
            return new CommandBinding(FavoritesCommands.RenameFavoritesFolderCommand, CmdExecutedRenameFolder, CmdCanExecuteRenameFolder);
        }

        private static void CmdCanExecuteRenameFolder(object sender, CanExecuteRoutedEventArgs e)
        {
            TATreeItemType? type = GetSelectedItemType(e.Parameter as TreeView);
            // Only folders can be renamed; favorites and the root cannot.
            e.CanExecute = (type != null && type == TATreeItemType.FAV_FOLDER);
        }

        // executed only if can execute was performed and succeeded
        private static void CmdExecutedRenameFolder(object sender, ExecutedRoutedEventArgs e)
        {

            TreeItem item = GetSelectedItem(e.Parameter as TreeView);
            if (item != null)
            {
                string newName = FavoritesUtil.GetFolderNameForRename(e.Parameter as TreeView);
                if (!String.IsNullOrEmpty(newName))
                {
                    // The new name is set on the model and then saved by persisting the whole tree
                    // from its root.
                    item.Name = newName;
                    PersistenceManager.Instance.PersistFavoriteData(FavoritesDataManager.Instance.GetRootTreeItem());
                }
            }
        }

        /// <summary>
        /// Returns null when nothing is selected or the selection is neither a team artifact nor a
        /// favorites item.
        /// </summary>
        private static TATreeItemType? GetSelectedItemType(TreeView item)
        {
            // A null TreeView, for example when the command parameter is not a TreeView, falls
            // through to null.
            if (item != null)
            {
                // if this is a team artifact
                var tti = item.SelectedItem as TreeItem;
                // return the type
                if (tti is TATreeItem)
                {
                    // Team artifact items are tested before favorites items, and each one reports
                    // its own Type.
                    return ((TATreeItem)tti).Type;
                }
                // if this is a favorites item
                else
                    if (tti is FavoritesTreeViewItem)

                {
                    return ((FavoritesTreeViewItem)tti).Type;
                }
            }

            return null;
        }

        private static TreeItem GetSelectedItem(TreeView item)
        {
            if (item != null)
            {
                // Returns null when the selection is not a TreeItem.
                return (item.SelectedItem as TreeItem);
            }
            return null;
        }
    }
}
