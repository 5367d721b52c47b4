/*
 * Builds and opens the right-click menu for the three kinds of node in the favorites tree: the
 * root, a folder and a single favorite. Each method fills a list of ContributedMenuItem objects.
 * Each item gets a command, its own CommandBinding from FavoritesMenuItemHandlers, and the
 * TreeView as CommandParameter. The list goes to ContextMenuHelper together with a Selection built
 * from the view and a wrapper, and that call fills a new ContextMenu. The menu is then attached to
 * the TreeViewItem held in the view's Tag, opened from code, and the event is marked handled. The
 * nested DummyFavoritesWrapper is used as the selected element whenever no real wrapper is
 * available.
 */
using System.Collections.Generic;
using com.ibm.team.process.ui.favorites.commands;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.favorites.handler;
using com.ibm.team.process.ui.favorites.resources;

namespace com.ibm.team.process.ui.favorites.menucontributions
{
    /// <summary>
    /// Provides menu items and their handlers for the Favorites explorer tree.
    /// </summary>
    class FavoritesMenuContributions
    {
        /// <summary>
        /// Creates the root node menu items for favorites and attaches a context menu to the root node.
        /// </summary>
        /// <param name="contextMenuEventArgs">The ContextMenuEventArgs in the context of which these items
        /// will be created.</param>
        /// <param name="selectedTreeView">The selected tree view.</param>
        public static void AddFavoritesRootMenuItems(ContextMenuEventArgs contextMenuEventArgs, TreeView selectedTreeView)
        {
            // A new ContextMenu is built on every call and replaces the node's previous menu, so
            // items from an earlier right-click are not carried over.
            ContextMenu contextMenu = new ContextMenu();

            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();

            ContributedMenuItem newFolderMenu = new ContributedMenuItem();
            newFolderMenu.Command = FavoritesCommands.NewFavoritesFolderCommand;
            // The parameter is the whole TreeView rather than the clicked node; every item in this
            // class passes the same view to its handler.
            newFolderMenu.CommandParameter = selectedTreeView;
            newFolderMenu.Header = FavoritesResources.NewFolderMenu;
            newFolderMenu.MenuGroup = MenuGroup.NEW;
            // The binding is attached to the menu item itself, so the command is handled by the
            // binding carried on this item.
            newFolderMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateNewFolderCommandBinding());
            menuItems.Add(newFolderMenu);

            ContributedMenuItem refreshMenu = new ContributedMenuItem();
            refreshMenu.Command = FavoritesCommands.RefreshFavoritesCommand;
            refreshMenu.CommandParameter = selectedTreeView;
            refreshMenu.Header = FavoritesResources.RefreshMenu;
            refreshMenu.MenuGroup = MenuGroup.IMPORT_EXPORT;
            // Refresh and Remove share the IMPORT_EXPORT group and differ by Relevance 1 and 2;
            // AddToFavoritesContextMenu uses 3 in the same group.
            refreshMenu.Relevance = 1;
            refreshMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateRefreshCommandBinding());
            refreshMenu.Icon = FavoritesImageUtil.GetImage("refresh_co.gif");
            menuItems.Add(refreshMenu);
            

            // The dummy wrapper has SupportsFavorites false, and
            // AddToFavoritesContextMenu.CreateMenuItem returns null for such a wrapper, so that
            // class adds no 'Add to Favorites' item here.
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, new DummyFavoritesWrapper()), menuItems.ToArray(), contextMenu);

            //attach context menu
            TreeViewItem root = (TreeViewItem)selectedTreeView.Tag;
            // Precondition: Tag must hold a TreeViewItem. Any other non-null object makes the cast
            // throw InvalidCastException, and null makes this assignment throw
            // NullReferenceException.
            root.ContextMenu = contextMenu;
            // The menu is attached while the event is being handled, so it is opened from code
            // here.
            root.ContextMenu.IsOpen = true;
            root.ContextMenu.IsEnabled = true;
            // Marking the routed event handled stops handlers further along the route from
            // processing this right-click.
            contextMenuEventArgs.Handled = true;

        }

        /// <summary>
        /// Creates the favorites folder menu items and attaches a context menu to the selected TreeViewItem.
        /// </summary>
        /// <param name="contextMenuEventArgs">The ContextMenuEventArgs in the context of which these items
        /// will be created.</param>
        /// <param name="selectedTreeView">The selected tree view.</param>
        public static void AddFavoritesFolderMenuItems(ContextMenuEventArgs contextMenuEventArgs, TreeView selectedTreeView)
        {
            // Same flow as the root menu, with Rename and Remove added to New Folder and Refresh.
            ContextMenu contextMenu = new ContextMenu();
            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();

            ContributedMenuItem newFolderMenu = new ContributedMenuItem();
            newFolderMenu.Command = FavoritesCommands.NewFavoritesFolderCommand;
            newFolderMenu.CommandParameter = selectedTreeView;
            newFolderMenu.Header = FavoritesResources.NewFolderMenu;
            newFolderMenu.MenuGroup = MenuGroup.NEW;
            newFolderMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateNewFolderCommandBinding());
            menuItems.Add(newFolderMenu);

            ContributedMenuItem renameFolderMenu = new ContributedMenuItem();
            renameFolderMenu.Command = FavoritesCommands.RenameFavoritesFolderCommand;
            renameFolderMenu.CommandParameter = selectedTreeView;
            renameFolderMenu.Header = FavoritesResources.RenameMenu;
            renameFolderMenu.MenuGroup = MenuGroup.EDIT;
            renameFolderMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateRenameFolderCommandBinding());
            menuItems.Add(renameFolderMenu);

            ContributedMenuItem removeFolderMenu = new ContributedMenuItem();
            // Folders and single favorites are both removed through RemoveFavoritesItemCommand and
            // the delete-item binding.
            removeFolderMenu.Command = FavoritesCommands.RemoveFavoritesItemCommand;
            removeFolderMenu.CommandParameter = selectedTreeView;
            removeFolderMenu.Header = FavoritesResources.RemoveFromFavoritesMenu;
            removeFolderMenu.MenuGroup = MenuGroup.IMPORT_EXPORT;
            removeFolderMenu.Relevance = 2;
            removeFolderMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateDeleteItemCommandBinding());
            removeFolderMenu.Icon = FavoritesImageUtil.GetImage("delete_edit.gif");
            menuItems.Add(removeFolderMenu);

            ContributedMenuItem refreshMenu = new ContributedMenuItem();
            refreshMenu.Command = FavoritesCommands.RefreshFavoritesCommand;
            refreshMenu.CommandParameter = selectedTreeView;
            refreshMenu.Header = FavoritesResources.RefreshMenu;
            refreshMenu.MenuGroup = MenuGroup.IMPORT_EXPORT;
            refreshMenu.Relevance = 1;
            refreshMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateRefreshCommandBinding());
            refreshMenu.Icon = FavoritesImageUtil.GetImage("refresh_co.gif");
            menuItems.Add(refreshMenu);

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, new DummyFavoritesWrapper()), menuItems.ToArray(), contextMenu);

            //attach context menu
            TreeViewItem folder = (TreeViewItem)selectedTreeView.Tag;
            folder.ContextMenu = contextMenu;
            folder.ContextMenu.IsOpen = true;
            folder.ContextMenu.IsEnabled = true;
            contextMenuEventArgs.Handled = true;
        }

        /// <summary>
        /// Creates the favorites item menu items and attaches a context menu to the selected TreeViewItem.
        /// </summary>
        /// <param name="contextMenuEventArgs">The ContextMenuEventArgs in the context of which these items
        /// will be created.</param>
        /// <param name="selectedTreeView">The selected tree view.</param>
        public static void AddFavoritesItemMenuItems(ContextMenuEventArgs contextMenuEventArgs, TreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();
            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();

            ContributedMenuItem removeFolderMenu = new ContributedMenuItem();
            removeFolderMenu.Command = FavoritesCommands.RemoveFavoritesItemCommand;
            removeFolderMenu.CommandParameter = selectedTreeView;
            removeFolderMenu.Header = FavoritesResources.RemoveFromFavoritesMenu;
            removeFolderMenu.MenuGroup = MenuGroup.IMPORT_EXPORT;
            removeFolderMenu.Relevance = 2;
            removeFolderMenu.CommandBindings.Add(FavoritesMenuItemHandlers.CreateDeleteItemCommandBinding());
            removeFolderMenu.Icon = FavoritesImageUtil.GetImage("delete_edit.gif");
            menuItems.Add(removeFolderMenu);

            // Only a FavoritesTreeViewItem whose Handle is WrapperData gets past the next test.
            FavoritesTreeViewItem treeitemSelected = selectedTreeView.SelectedItem as FavoritesTreeViewItem;
            // When this test fails, ContributeItemsToContextMenu is not called, so the attached
            // menu is the new, empty ContextMenu.
            if (treeitemSelected != null && (treeitemSelected.Handle is com.ibm.team.foundation.core.wrappers.WrapperData))
            {
                // The registry turns the stored WrapperData back into a Wrapper. Passing that
                // wrapper lets contributions such as AddToFavoritesContextMenu read its real
                // SupportsFavorites flag.
                com.ibm.team.foundation.core.wrappers.Wrapper wrapper =
                    FavoritesObjectResolverRegistry.DefaultInstance.GetWrapperObject(
                        treeitemSelected.Handle as com.ibm.team.foundation.core.wrappers.WrapperData);
                if (wrapper != null)
                {
                    ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, wrapper), menuItems.ToArray(), contextMenu);
                }
                else
                {
                    // If the wrapper cannot be resolved, contribution still runs, using a wrapper
                    // whose SupportsFavorites is false.
                    ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, new DummyFavoritesWrapper()), menuItems.ToArray(), contextMenu);
                }
            }
            

            //attach context menu
            TreeViewItem folder = (TreeViewItem)selectedTreeView.Tag;
            folder.ContextMenu = contextMenu;
            folder.ContextMenu.IsOpen = true;
            folder.ContextMenu.IsEnabled = true;
            contextMenuEventArgs.Handled = true;
        }

        /// <summary>
        /// Dummy wrapper class for filtering purpose.
        /// </summary>
        internal class DummyFavoritesWrapper : com.ibm.team.foundation.core.wrappers.Wrapper
        {
            /// <summary>
            /// Repository URL
            /// </summary>
            /// <value>Repository URL</value>
            public override string RepositoryURL
            {
                get
                {
                    // Every instance returns the same constant.
                    return "dummy";
                }
            }

            public DummyFavoritesWrapper()
            {
                // Every instance reports false, which AddToFavoritesContextMenu checks before it
                // offers its item.
                this.SupportsFavorites = false;
            }
        }
    }
}
