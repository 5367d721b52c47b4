/*
 * Lets the user pick a favorites folder as a destination and create new folders inside it. The
 * constructor builds a display tree that mirrors only the folder nodes of the favorites data under
 * one root item, and each display node keeps the favorites node it mirrors as its Handle.
 * Selecting a node records that handle and enables both buttons. A new folder is added to the
 * favorites data first, then to the display tree, and is focused once its container exists.
 */
using com.ibm.team.process.ui.favorites.resources;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.process.ui.favorites.ui
{
    public partial class AddToFavoritesDialog : RTCDialog
    {
        /// <summary>
        /// Favorites node behind the selected display item; null until the user selects one, or
        /// when the selected item's handle is not a TreeItem.
        /// </summary>
        public TreeItem DestinationFolder { get; set; }

        private TreeItem favoritesRoot;
        /// <summary>
        /// Bound as DataContext, so the tree view shows the single root item held here.
        /// </summary>
        private readonly WorkerThreadObservableCollection<TreeItem> rootItems;

        public AddToFavoritesDialog() : base()
        {
            InitializeComponent();

            DestinationFolder = null;

            this.rootItems = new WorkerThreadObservableCollection<TreeItem>();

            this.DataContext = rootItems;

            favoritesRoot = new TreeItem(FavoritesResources.FavoritesRoot, TATreeItemUtil.GetIconUri(TATreeItemType.FAVORITES_ROOT, null), null, FavoritesDataManager.Instance.GetRootTreeItem());
            rootItems.Add(favoritesRoot);

            CreateFolderTree(favoritesRoot);

            ButtonPanel.SetActionHandler(this);
            // Both buttons stay disabled until OnItemSelected sees a selection.
            ButtonPanel.EnableActionButton = false;
            ButtonPanel.EnableCancelButton = true;

            newFolderBtn.IsEnabled = false;
        }

        private void CreateFolderTree(TreeItem treeItem)
        {
            TATreeItem rootNode = FavoritesDataManager.Instance.GetRootTreeItem();
            if (rootNode != null)
            {
                foreach (TreeItem item in rootNode)
                {
                    AddFolder(treeItem, item as FavoritesTreeViewItem);
                }
            }
        }

        private void AddFolder(TreeItem treeItem, FavoritesTreeViewItem folderNode)
        {
            // Only folder nodes are copied, recursing into their children; objects, and anything
            // that is not a FavoritesTreeViewItem (the cast gives null), are skipped along with
            // their subtrees.
            if (treeItem != null && folderNode != null && folderNode.Type == TATreeItemType.FOLDER)
            {
                TreeItem newNode = new TreeItem(folderNode.Name, TATreeItemUtil.GetIconUri(TATreeItemType.FOLDER, null), treeItem, folderNode);
                treeItem.Add(newNode);

                foreach (TreeItem item in folderNode)
                {
                    AddFolder(newNode, item as FavoritesTreeViewItem);
                }
            }
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            TreeView_DestinationsFolders.Tag = e.OriginalSource;
            TreeItem item = (TreeItem)TreeView_DestinationsFolders.SelectedItem;
            if (item != null)
            {
                this.DestinationFolder = item.Handle as TreeItem;
                ButtonPanel.EnableActionButton = true;
                newFolderBtn.IsEnabled = true;
            }
        }

        private void NewFolderBtn_OnClick(object sender, RoutedEventArgs e)
        {
            TreeItem item = (TreeItem)TreeView_DestinationsFolders.SelectedItem;
            if (item != null && (item.Handle is TreeItem))
            {
                string folderName = FavoritesUtil.GetNewFolderName(this);
                // A null or empty name from the prompt means nothing is created.
                if (!string.IsNullOrEmpty(folderName))
                {
                    FavoritesTreeViewItem newFolderNode = FavoritesDataManager.Instance.AddFolderToFavoriteTree(folderName, item.Handle as TreeItem);
                    // The display node is added only after the favorites data accepted the folder,
                    // so both trees stay in step.
                    if (newFolderNode != null)
                    {
                        TreeItem newNode = new TreeItem(folderName, TATreeItemUtil.GetIconUri(TATreeItemType.FOLDER, null), item, newFolderNode);
                        item.Add(newNode);
                        TreeViewItem container = CustomTreeView.ContainerFromItem(TreeView_DestinationsFolders, item);
                        if (container != null)
                        {
                            // The new node's container does not exist until the expanded parent
                            // generates its children, so focusing waits for the generator's status
                            // to change.
                            container.ItemContainerGenerator.StatusChanged += (object sender1, EventArgs e1) => { ItemContainerGeneratorStatusChanged(newNode); };
                            container.IsExpanded = true;
                        }
                    }
                }
            }
        }

        private void ItemContainerGeneratorStatusChanged(TreeItem newNode)
        {
            if (newNode != null)
            {
                TreeViewItem container = CustomTreeView.ContainerFromItem(TreeView_DestinationsFolders, newNode);
                // StatusChanged can fire before the new container is generated, so a null
                // container is ignored.
                if (container != null)
                {
                    container.BringIntoView();
                    container.Focus();
                }
            }
        }
    }
}
