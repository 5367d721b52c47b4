/*
 * Shows a folder tree rooted at a sandbox path so the user can choose a destination folder.
 * Children load lazily: each folder node starts with an UnresolvedChildrenPlaceholderItem, and
 * expanding a node hands it to PendingChildrenComputer, which calls PopulateInBackground to list
 * its subfolders as new nodes with placeholders of their own. When a source parent folder is
 * given, ExpandNextItem walks from the root toward it one level per load, then selects and focuses
 * it. Selecting any node stores its full path in DestinationFolder and enables the action button.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.dialogs
{
    /// <summary>
    /// Interaction logic for MoveInSandboxDialog.xaml
    /// </summary>
    public partial class MoveInSandboxDialog : RTCDialog
    {
        private readonly string sandbox;
        /// <summary>
        /// Holds only root; it is the tree's DataContext.
        /// </summary>
        private readonly WorkerThreadObservableCollection<SandboxTreeItem> rootItems;
        private readonly SandboxTreeItem root;
        private PendingChildrenComputer pendingChildrenComputer;
        /// <summary>
        /// Folder the tree walks down to on open; null or empty turns the walk off.
        /// </summary>
        private string parentOfSourceArtifacts;

        public string DestinationFolder { get; set; }

        public MoveInSandboxDialog()
        {
            
            InitializeComponent();
            rootItems = new WorkerThreadObservableCollection<SandboxTreeItem>();
            this.DataContext = rootItems;
            pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
            // hook up callback from PendingChildrenComputer
            pendingChildrenComputer.ChildrenProviders += PopulateInBackground;
            // TreeViewItem.Expanded bubbles, so expansions of nodes at every depth reach this
            // single handler on the dialog.
            this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

            this.ButtonPanel.SetActionHandler(this);
            // Nothing is chosen yet, so the action stays off until OnItemSelected runs.
            this.ButtonPanel.EnableActionButton = false;
            this.ButtonPanel.EnableCancelButton = true;
        }

        public MoveInSandboxDialog(DependencyObject parent, string sandboxPath)
            : this()
        {
            WPFUtil.ParentToWin32Window(parent, this);
            sandbox = sandboxPath;
            SandboxItemWrapper wrapper = new SandboxItemWrapper(new DirectoryInfo(sandbox));
            root = new SandboxTreeItem(sandbox, SandboxTreeItemType.FOLDER, null, wrapper);
            // The placeholder makes the root expandable before its real children are known.
            root.Add(new UnresolvedChildrenPlaceholderItem(root));
            rootItems.Add(root);
        }

        public MoveInSandboxDialog(DependencyObject parent, string sandboxPath, string parentOfSourceArtifacts)
            : this(parent, sandboxPath)
        {
            this.parentOfSourceArtifacts = parentOfSourceArtifacts;

            // The walk starts only after the chained constructors have built root and hooked up
            // the computer.
            if (!string.IsNullOrEmpty(parentOfSourceArtifacts))
                ExpandNextItem(root);
        }


            /// <summary>
            /// Moves one folder closer to parentOfSourceArtifacts. It passes itself as the callback
            /// to StartPendingChildrenComputation and marks the node expanded, so the next call
            /// takes the expanded branch, steps into the matching child and repeats. The first
            /// segment of the relative path between the target and the current folder names that
            /// child. The walk stops once the current folder equals the target, which is then
            /// selected.
            /// </summary>
            private void ExpandNextItem(TreeItem parent)
            {
                SandboxTreeItem sParent = parent as SandboxTreeItem;
                // A null node, or one without a full path, ends the walk silently.
                if (sParent == null || string.IsNullOrEmpty( sParent.FullName))
                    return;
                string currentFolder = sParent.FullName;
                string relativePath = ResilientPath.GetRelativePath(this.parentOfSourceArtifacts, currentFolder);
                String[] remainingFolders = relativePath.Split(new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries); ;
                // An empty relative path leaves nothing to descend into, so the walk stops without
                // selecting anything.
                if (remainingFolders == null || remainingFolders.Length == 0)
                    return;
                string nextFolderName = remainingFolders[0];
                // if expanded pick the matching item
                if (sParent.Expanded && sParent.SubItems != null)
                {
                    currentFolder = ResilientPath.Combine(currentFolder, nextFolderName);
                    // First throws InvalidOperationException if no child has exactly this name;
                    // the match is case-sensitive.
                    sParent = (SandboxTreeItem)sParent.SubItems.First(item => (item.Name.Equals(nextFolderName)));

                    // The child's existing items are replaced by a single placeholder, so its
                    // children are loaded fresh for the next step.
                    sParent.Clear();
                    sParent.Add(new UnresolvedChildrenPlaceholderItem(sParent));
                }

                // string.Equals is ordinal here, so the target is recognised only if Combine
                // yields exactly the same text as parentOfSourceArtifacts.
                if (!currentFolder.Equals(this.parentOfSourceArtifacts))
                {
                    this.pendingChildrenComputer.StartPendingChildrenComputation(sParent, ExpandNextItem);
                    sParent.Expanded = true;
                    return;
                }

                sParent.Selected = true;
                    // Focus goes to the first selected TreeViewItem, if one is found.
                    List<TreeViewItem> items = TreeView_DestinationsFolders.GetSelectedTreeViewItems();
                if (items !=null && items.Count>0)
                    items.First().Focus();
                
            }

        /// <summary>
        /// Returns one folder node per subdirectory of the parent, never files, skipping names that
        /// start with ".jazz" and the ".metadata" folder. If the handle is not a folder wrapping a
        /// DirectoryInfo, the list comes back empty.
        /// </summary>
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {

            //setup
            List<TreeItem> items = new List<TreeItem>();
            try
            {
                // Progress totals 10 units: 2 at start, 6 after listing, and 2 in cleanup.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.Pending, 10);
                monitor.Worked(2);

                //do work
                SandboxItemWrapper handle = parent.Handle as SandboxItemWrapper;
                if (handle != null && handle.IsFolder)
                {
                    DirectoryInfo info = handle.Handle as DirectoryInfo;
                    if (info != null)
                    {
                        // If GetDirectories throws (for example, a missing folder or denied
                        // access), the exception leaves the method after the finally block closes
                        // the monitor.
                        DirectoryInfo[] folders = info.GetDirectories();
                        foreach (DirectoryInfo folder in folders)
                        {
                            if (folder.Name.StartsWith(".jazz") || folder.Name.Equals(".metadata"))
                                continue;
                            SandboxItemWrapper itemWrapper = new SandboxItemWrapper(folder);
                            SandboxTreeItem item = new SandboxTreeItem(folder.Name, SandboxTreeItemType.FOLDER, parent, itemWrapper);
                            item.Add(new UnresolvedChildrenPlaceholderItem(item));
                            items.Add(item);

                        }
                        monitor.Worked(6);
                    }
                }
            }
            finally
            {
                // cleanup
                monitor.Worked(2);
                // Runs even when listing throws, so the monitor is closed on every path.
                monitor.Done();
            }
            return items;

        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PendingChildrenComputer.OnMouseDoubleClick(sender, e);
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            TreeView_DestinationsFolders.Tag = e.OriginalSource;
            // The cast assumes a TreeItem. A node whose handle is not a SandboxItemWrapper leaves
            // DestinationFolder unchanged but still enables the action.
            TreeItem selectedItem = (TreeItem)TreeView_DestinationsFolders.SelectedItem;
            if (selectedItem.Handle is SandboxItemWrapper)
            {
                this.DestinationFolder = (selectedItem.Handle as SandboxItemWrapper).Handle.FullName;
            }

            ButtonPanel.EnableActionButton = true;
        }
    }
}
