/*
 * Shows the sandbox directory on disk as a lazily filled checkbox tree so the user can pick what
 * to refresh. The root node starts with a placeholder child. Expanding any node makes
 * PendingChildrenComputer call PopulateInBackground, which lists that folder's subfolders and
 * files as new nodes. The checkbox handlers push a tick down to the loaded descendants and
 * recompute each ancestor's three-state value. GetSelectedPathList then reads the tree: it returns
 * null when the root is ticked, and otherwise the full paths of the topmost ticked nodes.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.uiutil
{
    /**
     * Interaction logic for RefreshSandboxDialog.xaml
     */
    public partial class RefreshSandboxDialog : RTCDialog
    {
        private readonly String sandbox;
        /// <summary>
        /// Holds only the root node and serves as the tree's DataContext.
        /// </summary>
        private readonly List<TreeItem> rootItems;

        /// <summary>
        /// The same root node, kept for direct reads of its tick state.
        /// </summary>
        private readonly TreeItem root;

        /// <summary>
        /// Resolved once before the tree is built and shared by every folder or file node.
        /// </summary>
        private Uri folderIcon;
        private Uri fileIcon;

        public RefreshSandboxDialog(DependencyObject parent, String sandboxPath)
        {
            folderIcon = FilesystemImageCollection.GetImageUri("images\\folder_obj.gif");
            fileIcon = FilesystemImageCollection.GetImageUri("images\\file_obj.gif");

            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            this.sandbox = sandboxPath;
            this.RTCDialog_RefreshSandbox.Title = string.Format(FilesystemUILibraryResources.RefreshSandbox_Title, sandboxPath); ;
            this.rootItems = new List<TreeItem>();
            DataContext = rootItems;

            DirectoryInfo sandboxDirectory = new DirectoryInfo(this.sandbox);
            // The root is passed true where PopulateInBackground passes parent.IsTicked to
            // children, and that value is what newly loaded children inherit.
            TreeItem rootItem = new TreeItem(this.sandbox, folderIcon, null, true, sandboxDirectory);
            // The placeholder child makes the root expandable before its real children are known.
            rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
            rootItems.Add(rootItem);

            PendingChildrenComputer pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(this.PopulateInBackground);
            this.root = rootItem;
            // Registered on the dialog so Expanded events bubbling up from any TreeViewItem reach
            // the computer.
            this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
            this.ButtonPanel.SetActionHandler(this);
        }

        /// <summary>
        /// Reports 10 units of progress as 2 + 3 + 3 + 2. The finally block finishes the monitor
        /// even when listing throws, and the exception still propagates. A node whose handle is not
        /// a DirectoryInfo gets an empty list. Each child starts with its parent's tick state.
        /// </summary>
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> childrenList = new List<TreeItem>();
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.Pending, 10);
                monitor.Worked(2);

                DirectoryInfo parentDir = parent.Handle != null ? parent.Handle as DirectoryInfo : null;
                if (parentDir != null)
                {
                    foreach (DirectoryInfo di in parentDir.GetDirectories())
                    {
                        // Skips folders whose names start with ".jazz" and folders named exactly
                        // ".metadata".
                        if (!di.Name.StartsWith(".jazz") && !di.Name.Equals(".metadata"))
                        {
                            TreeItem childNode;
                            // Items the sync cache reports as ignored get the ignored decorator,
                            // but they stay selectable.
                            if (SyncCache.Instance.GetSyncStatus(di.FullName).Ignored)
                            {
                                childNode = new TreeItem(di.Name, folderIcon, parent, parent.IsTicked, FilesystemUILibraryResources.IgnoredDecorator, di);
                            }
                            else
                            {
                                childNode = new TreeItem(di.Name, folderIcon, parent, parent.IsTicked, di);
                            }
                            // Only folders get a placeholder, so files are never expandable.
                            childNode.Add(new UnresolvedChildrenPlaceholderItem(childNode));
                            childrenList.Add(childNode);
                        }
                    }
                    monitor.Worked(3);

                    foreach (FileInfo fi in parentDir.GetFiles())
                    {
                        // Compares the whole attribute set with System, so only a file whose
                        // attributes are exactly System is skipped; a file that is both System and
                        // Hidden is still listed.
                        if (fi.Attributes != FileAttributes.System)
                        {
                            TreeItem childNode;
                            if (SyncCache.Instance.GetSyncStatus(fi.FullName).Ignored)
                            {
                                childNode = new TreeItem(fi.Name, fileIcon, parent, parent.IsTicked, FilesystemUILibraryResources.IgnoredDecorator, fi);
                            }
                            else
                            {
                                childNode = new TreeItem(fi.Name, fileIcon, parent, parent.IsTicked, fi);
                            }
                            childrenList.Add(childNode);
                        }
                    }
                    monitor.Worked(3);
                }
            }
            finally
            {
                monitor.Worked(2);
                monitor.Done();
            }

            return childrenList;
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PendingChildrenComputer.OnMouseDoubleClick(sender, e);
        }

        /// <summary>
        /// Space toggles the focused node; a mixed (null) state becomes unticked, as in
        /// ThreeStateCheckBox.
        /// </summary>
        private void ResourceTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                TreeViewItem treeViewItem = e.OriginalSource as TreeViewItem;
                if (treeViewItem != null)
                {
                    TreeItem node = treeViewItem.Header as TreeItem;
                    if (node != null)
                    {
                        if (node.IsTicked == null)
                        {
                            node.IsTicked = false;
                        }
                        else
                        {
                            node.IsTicked = !node.IsTicked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the tick down first, then recomputes the ancestors from the updated children,
        /// then refreshes the action button.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            if (check != null)
            {
                TreeItem node = check.DataContext as TreeItem;
                if (node != null)
                {
                    UpdateChildren(node, true);
                    UpdateParent(node);
                }
            }
            EvaluateDialogState();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            if (check != null)
            {
                TreeItem node = check.DataContext as TreeItem;
                if (node != null)
                {
                    UpdateChildren(node, false);
                    UpdateParent(node);
                }
            }
            EvaluateDialogState();
        }

        /// <summary>
        /// A mixed state comes from the children, so only the ancestors are recomputed and the
        /// button state is left as it is.
        /// </summary>
        private void CheckBox_Indeterminate(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            if (check != null)
            {
                TreeItem node = check.DataContext as TreeItem;
                if (node != null)
                {
                    UpdateParent(node);
                }
            }
        }

        /// <summary>
        /// Recursion stops at any child already in the requested state, and that child's subtree is
        /// not visited either.
        /// </summary>
        private void UpdateChildren(TreeItem node, bool isChecked)
        {
            foreach (TreeItem child in node)
            {
                if (child.IsTicked != isChecked)
                {
                    child.IsTicked = isChecked;
                    UpdateChildren(child, isChecked);
                }
            }
        }

        /// <summary>
        /// Walks up to the root, recomputing each ancestor from its direct children.
        /// </summary>
        private void UpdateParent(TreeItem node)
        {
            if (node.Parent != null)
            {
                TreeItem parent = node.Parent;
                parent.IsTicked = GetThreeState(parent);

                // recursive call to grandparent
                UpdateParent(parent);
            }
        }

        /// <summary>
        /// Examples: children true, true gives true; true, false gives null; any null child gives
        /// null.
        /// </summary>
        private bool? GetThreeState(TreeItem parent)
        {
            bool allChecked = true;
            bool allUnchecked = true;

            foreach (TreeItem child in parent)
            {
                if (child.IsTicked == true)
                {
                    if (allUnchecked)
                    {
                        allUnchecked = false;
                    }
                }
                else if (child.IsTicked == false)
                {
                    if (allChecked)
                    {
                        allChecked = false;
                    }
                }
                else
                {
                    if (allUnchecked)
                    {
                        allUnchecked = false;
                    }
                    if (allChecked)
                    {
                        allChecked = false;
                    }
                }
            }
            // Both flags survive only when there are no children, and that case yields null.
            if (allChecked && allUnchecked)
            {
                return null;
            }
            else if (allChecked)
            {
                return true;
            }
            else if (allUnchecked)
            {
                return false;
            }
            else
            {
                return null;
            }
        }

        private void EvaluateDialogState()
        {
            // Enabled when the root is ticked or mixed; disabled only when nothing is ticked.
            this.ButtonPanel.EnableActionButton = !(root.IsTicked == false);
        }

        /// <summary>
        /// Example: root mixed, folder A ticked, folder B mixed with only file b1 ticked gives [A's
        /// full path, b1's full path]. The array is sized to the node count, so a node whose handle
        /// is neither a DirectoryInfo nor a FileInfo leaves a null slot.
        /// </summary>
        public String[] GetSelectedPathList()
        {
            if (root.IsTicked == true)
            {
                return null;
            }
            else
            {
                List<TreeItem> selectedResources = GetTopCheckedChildren(root);
                String[] selectedPaths = new String[selectedResources.Count];
                int index = 0;
                foreach (TreeItem selectedResource in selectedResources)
                {
                    if (selectedResource.Handle != null)
                    {
                        if (selectedResource.Handle is DirectoryInfo)
                        {
                            DirectoryInfo di = selectedResource.Handle as DirectoryInfo;
                            if (di != null)
                            {
                                String path = di.FullName;
                                selectedPaths[index++] = path;
                            }
                        }
                        else if (selectedResource.Handle is FileInfo)
                        {
                            FileInfo fi = selectedResource.Handle as FileInfo;
                            if (fi != null)
                            {
                                String path = fi.FullName;
                                selectedPaths[index++] = path;
                            }
                        }
                    }
                }
                return selectedPaths;
            }
        }

        /// <summary>
        /// A ticked child is returned without descending into it, a mixed child is searched
        /// recursively, and an unticked child is skipped.
        /// </summary>
        private List<TreeItem> GetTopCheckedChildren(TreeItem node)
        {
            List<TreeItem> checkedChildren = new List<TreeItem>();
            foreach (TreeItem child in node)
            {
                if (child.IsTicked == true)
                {
                    checkedChildren.Add(child);
                }
                else if (child.IsTicked == null)
                {
                    checkedChildren.AddRange(GetTopCheckedChildren(child));
                }
            }

            return checkedChildren;
        }
    }
}
