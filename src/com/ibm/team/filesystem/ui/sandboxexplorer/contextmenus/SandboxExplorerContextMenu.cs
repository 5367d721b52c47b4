using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.contextmenus
{
    /// <summary>
    /// Menu contribution for sandbox files and folders; it has no fields, so each decision is
    /// recomputed from the current selection every time a menu is built.
    /// </summary>
    public class SandboxExplorerContextMenu: MenuContribution
    {
        /// <summary>
        /// Handles a context-menu request on the sandbox tree: collects the wrapper behind each
        /// selected row, wraps them in a Selection and lets the registered contributions fill a
        /// fresh ContextMenu.
        /// </summary>
        internal static void ExportSandboxExplorerContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // GetSelectedItems returns every selected row, so a multi-selection reaches the
            // contributions as a whole.
            List<Object> selectedObjects = selectedTreeView.GetSelectedItems();

            List<SandboxItemWrapper> wrappers = new List<SandboxItemWrapper>(selectedObjects.Count);

            // Rows that are not TreeItems, or whose Handle is not a SandboxItemWrapper, are
            // dropped, so the Selection can hold fewer elements than the tree has selected; for
            // example three selected rows where one has another kind of handle give a Selection of
            // two.
            foreach (Object selectedObject in selectedObjects)
            {
                if (selectedObject is TreeItem)
                {
                    TreeItem item = (TreeItem)selectedObject;
                    SandboxItemWrapper wrapper = item.Handle as SandboxItemWrapper;
                    if (wrapper != null)
                    {
                        wrappers.Add(wrapper);
                    }
                }
            }

            // The tree view becomes the Selection's parent view, which is what lets
            // CreateMenuItems recognise a sandbox tree and get the CustomTreeView back.
            Selection curSelection = Selection.Create(selectedTreeView, wrappers);

            // A new ContextMenu is made for every request, so entries contributed for an earlier
            // click are not carried into this one.
            ContextMenu menu = new ContextMenu();
            
            menu.IsOpen = true;

            menu.IsEnabled = true;

            ContextMenuHelper.ContributeItemsToContextMenu(curSelection, menu);

            // Marking the routed event handled ends its routing, so other handlers do not also act
            // on this right-click.
            e.Handled = true;
        }

        /// <summary>
        /// Called by the contribution machinery; it contributes only when the selection came from a
        /// CustomTreeView and every element is a SandboxItemWrapper, and otherwise leaves result
        /// untouched.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if(selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(SandboxItemWrapper)))
            {
                // The tree view is passed on because the predicates and every command binding work
                // from the tree's current selection.
                CreateSandboxContextMenu(selection.ParentView as CustomTreeView, selection.SelectedElements as SandboxItemWrapper[], result);
            }
        }

        /// <summary>
        /// Chooses the entries by testing the whole selection against the predicates below; each
        /// test must hold for every selected item. Every predicate treats an empty list as true, so
        /// an empty selection passes all group tests and only the single-selection block is
        /// skipped.
        /// </summary>
        private static void CreateSandboxContextMenu(CustomTreeView selectedTreeView, ICollection<SandboxItemWrapper> wrappers,
                                                    ICollection<ContributedMenuItem> result)
        {
            // Read once and handed to every predicate, so all decisions in this call see the same
            // list.
            List<Object> selectedItems = selectedTreeView.GetSelectedItems();

            // Refresh only needs that no item has a symlink parent resolving outside the current
            // sandbox.
            if (NoneHaveSymlinkParent(selectedItems))
            {
                ContributedMenuItem item = CreateRefreshFileOrFolderMenuItem(selectedTreeView);
                result.Add(item);
            }

            // No item may be the current sandbox itself, so the sandbox root never gets Delete,
            // Add to Ignore, Move or Remove from Ignore from this block.
            if (SandboxNotIncluded(selectedItems) && NoneHaveSymlinkParent(selectedItems))
            {
                ContributedMenuItem item = CreateDeleteFromSandboxMenuItem(selectedTreeView);
                result.Add(item);

                // Add to Ignore and Move need every item shared, not ignored and below a top-level
                // folder; a selection mixing ignored and unignored items gets neither these nor
                // Remove from Ignore.
                if (AllResourcesUnIgnored(selectedItems) && AllAreShared(selectedItems) && NoneAreTopLevelFolders(selectedItems))
                {
                    ContributedMenuItem addToIgnoreMenuItem = CreateAddToIgnoreMenuItem(selectedTreeView);
                    result.Add(addToIgnoreMenuItem);

                    ContributedMenuItem moveFileOrFolderMenuItem = CreateMoveInSandboxMenuItem(selectedTreeView);
                    result.Add(moveFileOrFolderMenuItem);
                }
                // Remove from Ignore does not depend on the share test, so ignored items get it
                // whether or not they are shared.
                if(AllResourcesIgnored(selectedItems))
                {
                    ContributedMenuItem removeFromIgnoreMenuItem = CreateRemoveFromIgnoreMenuItem(selectedTreeView);
                    result.Add(removeFromIgnoreMenuItem);
                }
            }

            // Lock and Unlock are always added as a pair and only for files; one folder in the
            // selection removes both.
            if (AllAreFiles(selectedItems) && AllAreShared(selectedItems) && NoneHaveSymlinkParent(selectedItems))
            {
                ContributedMenuItem lockMenuItem = CreateLockMenuItem(selectedTreeView);
                result.Add(lockMenuItem);

                ContributedMenuItem unlockMenuItem = CreateUnlockMenuItem(selectedTreeView);
                result.Add(unlockMenuItem);

                // The share-root test runs first so the per-item property query in AllAreDirty is
                // only made when all files belong to one share; && stops at the first false.
                if (AllHaveSameShareRoot(selectedItems) && AllAreDirty(selectedItems))
                {
                    ContributedMenuItem checkInMenuItem = CreateCheckInMenuItem(selectedTreeView);
                    result.Add(checkInMenuItem);
                    ContributedMenuItem undoMenuItem = CreateUndoMenuItem(selectedTreeView);
                    result.Add(undoMenuItem);
                }
            }

            // Deliver depends on cached sync info; a file with no entry in SandboxInformatonCache
            // makes AllHaveOutgoing false and the entry simply does not appear.
            if (AllAreFiles(selectedItems) && AllAreShared(selectedItems) && NoneHaveSymlinkParent(selectedItems) && AllHaveOutgoing(selectedItems))
            {
                ContributedMenuItem deliverMenuItem = CreateDeliverMenuItem(selectedTreeView);
                result.Add(deliverMenuItem);
            }

            // && evaluates left to right, so the cache lookups in AllHaveIncoming only happen
            // after the share, symlink, sandbox-root and file tests have all passed.
            if (AllAreShared(selectedItems) && NoneHaveSymlinkParent(selectedItems) && SandboxNotIncluded(selectedItems) && AllAreFiles(selectedItems) && AllHaveIncoming(selectedItems))
            {
                ContributedMenuItem acceptMenuItem = CreateAcceptMenuItem(selectedTreeView);
                result.Add(acceptMenuItem);
            }

            // Top-level folders get either Share or Disconnect: all unshared gives Share with
            // ShareTypes.CREATE_A_STREAM, all shared gives Disconnect, and a mix gives neither.
            // Because AllAreShared rejects ignored items, a shared but ignored top-level folder
            // also keeps Disconnect away.
            if (AllAreTopLevelFolders(selectedItems))
            {
                if (AllAreUnshared(selectedItems))
                {
                    ContributedMenuItem item = CreateShareMenuItem(selectedTreeView, ShareTypes.CREATE_A_STREAM);
                    result.Add(item);
                }
                else if (AllAreShared(selectedItems))
                {
                    ContributedMenuItem item = CreateDisconnectMenuItem(selectedTreeView);
                    result.Add(item);
                    // Computed for the whole selection; it only sets IsEnabled, so Delete from
                    // Repository is still shown, just disabled, when a repository is missing,
                    // inactive or in error.
                    bool allowRepoOperations = AllowRepositoryOperations(selectedItems);
                    // Any folder for which IsTopLevelFolder reports loadedAs hides Delete from
                    // Repository for the whole selection.
                    if (AllAreTopLevelFoldersAndNotLoadedAs(selectedItems))
                    {
                        item = CreateDeleteFromRepositoryMenuItem(selectedTreeView, allowRepoOperations);
                        result.Add(item);
                    }
                }
            }

            // Share Files needs unshared files that all sit in one directory; files directly at a
            // filesystem root fail AllAreSiblings and get no Share Files entry.
            if (AllAreFiles(selectedItems) && AllAreSiblings(selectedItems) && AllAreUnshared(selectedItems))
             {
                 ContributedMenuItem item = CreateShareMenuItem(selectedTreeView, ShareTypes.Files);
                 result.Add(item);
             }

            // Single selections only
            if (selectedItems.Count == 1)
            {
                // Use Jazz Properties
                TreeItem treeItem = (TreeItem)selectedTreeView.SelectedItem;
                // SelectedItem is hard-cast to TreeItem, so a single selection is expected to be a
                // TreeItem; only a SandboxItemWrapper handle gets the entries below.
                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    // Properties is offered for anything except the current sandbox root, provided
                    // any symlink parent resolves inside the sandbox.
                    if (!SandboxUtil.IsCurrentSandbox(wrapper))
                    {
                        if(!wrapper.HasSymlinkParent || CanWorkInspiteOfSymlinkParent(wrapper))
                        {
                            ContributedMenuItem item = CreateJazzPropertiesMenuItem(selectedTreeView);
                            result.Add(item);
                        }
                    }

                    // The existence checks only warn: the dialog appears while the menu is being
                    // built and the remaining entries are still added for the missing file or
                    // folder.
                    FileSystemInfo fsInfo = wrapper.Handle;
                    if (fsInfo is DirectoryInfo && !Directory.Exists(fsInfo.FullName))
                    {
                        MessageDialog.Warn(selectedTreeView, SandboxExplorerResources.FOLDER_DOES_NOT_EXIST_TITLE,
                                           SandboxExplorerResources.FOLDER_DOES_NOT_EXIST_WARNING);
                    }
                    else if (fsInfo is FileInfo && !File.Exists(fsInfo.FullName))
                    {
                        MessageDialog.Warn(selectedTreeView, SandboxExplorerResources.FILE_DOES_NOT_EXIST_TITLE,
                                           SandboxExplorerResources.FILE_DOES_NOT_EXIST_WARNING);
                    }

                    // Added for every directory, including the sandbox root and a folder just
                    // reported as missing.
                    if (fsInfo is DirectoryInfo)
                    {
                        ContributedMenuItem item = CreateOpenInWindowsExplorerMenuItem(selectedTreeView);
                        result.Add(item);
                    }

                    // Repository entries need a shared item other than the sandbox root; here
                    // IsCurrentSandbox is called with the path, where the earlier check passed the
                    // wrapper.
                    if (!SandboxUtil.IsCurrentSandbox(fsInfo.FullName) && wrapper.IsShared)
                    {
                        if (!wrapper.HasSymlinkParent || CanWorkInspiteOfSymlinkParent(wrapper))
                        {
                            ITeamRepository repo = wrapper.Repository;

                            // The repository counts as usable only when it exists, is Active and
                            // reports no error, the single-item form of AllowRepositoryOperations;
                            // it controls IsEnabled only, not whether Move and Rename appear.
                            bool repoIsActive = false;

                            if (repo != null && repo.State == TeamRepositoryState.Active && repo.ErrorState == TeamRepositoryErrorState.None)
                            {
                                repoIsActive = true;
                            }

                            bool loadedAs;
                            bool isTopLevel = SandboxUtil.IsTopLevelFolder(fsInfo, out loadedAs);

                            // Move and Rename are hidden only for a top-level folder with loadedAs
                            // set; for example isTopLevel true with loadedAs false shows them, and
                            // any nested item shows them too.
                            if (!isTopLevel || !loadedAs)
                            {
                                ContributedMenuItem moveInRepositoryMenuItem = CreateMoveInRepositoryMenuItem(selectedTreeView, repoIsActive);
                                result.Add(moveInRepositoryMenuItem);

                                ContributedMenuItem renameInRepositoryMenuItem = CreateRenameInRepositoryMenuItem(selectedTreeView, repoIsActive);
                                result.Add(renameInRepositoryMenuItem);
                            }

                            // Compare With and the three related-artifact entries are for files
                            // only; folders get none of these four.
                            if (fsInfo is FileInfo)
                            {
                                ContributedMenuItem item = CreateCompareWithMenuItem(selectedTreeView);
                                result.Add(item);

                                ContributedMenuItem openRelatedArtifactsLinkedToFileMenuItem = CreateOpenRelatedArtifactsLinkedToFileMenuItem(selectedTreeView);
                                result.Add(openRelatedArtifactsLinkedToFileMenuItem);

                                ContributedMenuItem addRelatedArtifactsToFileMenuItem = CreateAddRelatedArtifactsToFileMenuItem(selectedTreeView);
                                result.Add(addRelatedArtifactsToFileMenuItem);

                                ContributedMenuItem removeRelatedArtifactsLinkedToFileMenuItem = CreateRemoveRelatedArtifactsLinkedToFileMenuItem(selectedTreeView);
                                result.Add(removeRelatedArtifactsLinkedToFileMenuItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks FilesystemClient for each item's resource properties and returns false at the first
        /// one that is not dirty. Items under a symlink are looked up by their canonical path
        /// within the current sandbox, others by their own full path; rows that are not
        /// SandboxTreeItems with a wrapper handle also give false.
        /// </summary>
        private static Boolean AllAreDirty(List<Object> selectedObjects)
        {
            String currentSandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    String path = wrapper.HasSymlinkParent ? SandboxItemUtil.GetCanonicalPath(wrapper, currentSandbox) : wrapper.Handle.FullName;
                    // One query per selected item, with a NullProgressMonitor, so no progress is
                    // reported while the menu is being built.
                    var props = FilesystemClient.DefaultInstance.GetResourceProperties(currentSandbox, path, new NullProgressMonitor());

                    if (!props.Dirty)
                        return false;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only when every item is a wrapper marked ignored; one unignored item or one row
        /// without a wrapper gives false.
        /// </summary>
        private static Boolean AllResourcesIgnored(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;
                    if (!wrapper.IsIgnored)
                        return false;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counterpart of AllResourcesIgnored: true only when no item is ignored. For a mixed
        /// selection both return false; both return true only for an empty one.
        /// </summary>
        private static Boolean AllResourcesUnIgnored(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;
                    if (wrapper.IsIgnored)
                        return false;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when none of the items is the current sandbox, as judged by
        /// SandboxUtil.IsCurrentSandbox on each wrapper; rows without a wrapper give false.
        /// </summary>
        private static Boolean SandboxNotIncluded(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;
                    if (SandboxUtil.IsCurrentSandbox(wrapper))
                        return false;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps the share root of the first wrapper and compares each later one with
        /// ResilientPath.Equals; two files in the same share give true, files in two different
        /// shares give false at the second. Rows whose handle is not a wrapper are skipped rather
        /// than rejected, while rows that are not SandboxTreeItems still give false.
        /// </summary>
        private static Boolean AllHaveSameShareRoot(List<Object> selectedObjects)
        {
            String shareRoot = null;
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    FileSystemInfo fsInfo = wrapper.Handle;

                    // Selecting the sandbox root itself always gives false, before any share root
                    // is looked up.
                    if (ResilientPath.Equals(fsInfo.FullName, FilesystemClient.DefaultInstance.CurrentSandbox))
                    {
                        return false;
                    }

                    // If GetShareRoot returns null for the first item, shareRoot stays null and
                    // the next item's root becomes the reference instead.
                    if (shareRoot == null)
                    {
                        shareRoot = SandboxUtil.GetShareRoot(fsInfo.FullName);
                    }
                    else
                    {
                        bool equal = ResilientPath.Equals(shareRoot, SandboxUtil.GetShareRoot(fsInfo.FullName));
                        if (!equal)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only when every item wraps a FileInfo; a DirectoryInfo or a row without a wrapper
        /// ends the scan with false.
        /// </summary>
        private static Boolean AllAreFiles(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    FileSystemInfo fsInfo = wrapper.Handle;

                    if (!(fsInfo is FileInfo))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the parent directory of the first item and requires every later item to have the
        /// same one; root\src\a.cs and root\src\b.cs both give root\src and pass, while
        /// root\src\a.cs and root\lib\c.cs fail at the second. Null input gives false, an empty
        /// list true.
        /// </summary>
        public static Boolean AllAreSiblings(List<Object> selectedObjects)
        {
            if (selectedObjects == null)
            {
                return false;
            }

            String directoryName = null;

            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    FileSystemInfo fsInfo = wrapper.Handle;

                    if (String.IsNullOrEmpty(fsInfo.FullName)) // should never happen
                    {
                        return false;
                    }

                    if (directoryName == null)
                    {
                        // Both sides of the later comparison come from
                        // ResilientPath.GetDirectoryName, so the test compares two values produced
                        // the same way.
                        directoryName = ResilientPath.GetDirectoryName(fsInfo.FullName);

                        if (String.IsNullOrEmpty(directoryName)) // this can happen when a sandbox maps the root directory of a filsystem
                        {
                            return false;
                        }
                        continue;
                    }

                    // String.Equals here is ordinal and case-sensitive, unlike the
                    // ResilientPath.Equals used in AllHaveSameShareRoot, so directory names that
                    // differ only in case count as different.
                    Boolean isEqual = directoryName.Equals(ResilientPath.GetDirectoryName(fsInfo.FullName));

                    if (isEqual)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }


                }
                else
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// False as soon as one item has a symlink parent that CanWorkInspiteOfSymlinkParent
        /// rejects; items without a symlink parent and rows whose handle is not a wrapper pass, but
        /// rows that are not SandboxTreeItems give false.
        /// </summary>
        private static Boolean NoneHaveSymlinkParent(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    if (wrapper.HasSymlinkParent && !CanWorkInspiteOfSymlinkParent(wrapper))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Items with no symlink parent always pass. For the rest the canonical path is resolved,
        /// and the item passes only if resolution succeeds and the result is the current sandbox or
        /// lies beneath it; a link that leads back into the sandbox passes, one that leads
        /// elsewhere on disk fails.
        /// </summary>
        private static Boolean CanWorkInspiteOfSymlinkParent(SandboxItemWrapper wrapper)
        {
            String currentSandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            if (wrapper.HasSymlinkParent)
            {
                Boolean success;
                String canonicalPath = SandboxItemUtil.GetCanonicalPath(wrapper, out success);
                if (!success || !ResilientPath.IsSameOrChildOf(canonicalPath, currentSandbox))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when SandboxUtil.IsTopLevelFolder holds for every item; files and nested folders
        /// give false.
        /// </summary>
        private static Boolean AllAreTopLevelFolders(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    FileSystemInfo fsInfo = wrapper.Handle;

                    if (!SandboxUtil.IsTopLevelFolder(fsInfo))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stricter than AllAreTopLevelFolders: each item must be top-level and IsTopLevelFolder
        /// must report loadedAs as false. The rename factory also calls it to pick its header.
        /// </summary>
        private static Boolean AllAreTopLevelFoldersAndNotLoadedAs(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    FileSystemInfo fsInfo = wrapper.Handle;

                    bool loadedAs = false;
                    if (!SandboxUtil.IsTopLevelFolder(fsInfo, out loadedAs))
                    {
                        return false;
                    }

                    if (loadedAs)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Not the negation of AllAreTopLevelFolders: a selection holding one top-level folder and
        /// one nested file makes both false, and rows without a wrapper make both false.
        /// </summary>
        private static Boolean NoneAreTopLevelFolders(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    FileSystemInfo fsInfo = wrapper.Handle;

                    if (SandboxUtil.IsTopLevelFolder(fsInfo))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when no item is shared; the ignore flag is not checked, so ignored unshared items
        /// pass.
        /// </summary>
        private static Boolean AllAreUnshared(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    if (wrapper.IsShared)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An item counts as shared here only when it is shared and not ignored, so every caller
        /// that asks for shared items also excludes ignored ones.
        /// </summary>
        private static Boolean AllAreShared(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    if (!wrapper.IsShared)
                    {
                        return false;
                    }

                    if(wrapper.IsIgnored)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sync state comes from SandboxInformatonCache keyed by the item's full path, not its
        /// canonical path; ignored items and items with no cached sync info give false.
        /// </summary>
        private static Boolean AllHaveOutgoing(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    if (wrapper.IsIgnored)
                    {
                        return false;
                    }

                    SandboxItemSyncInfo syncInfo = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(wrapper.Handle.FullName);

                    if (syncInfo == null)
                    {
                        return false;
                    }

                    if (!syncInfo.Outgoing)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same steps as AllHaveOutgoing but reads the Incoming flag, so a file with no cached sync
        /// info gets no Accept entry.
        /// </summary>
        private static Boolean AllHaveIncoming(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    if (wrapper.IsIgnored)
                    {
                        return false;
                    }

                    SandboxItemSyncInfo syncInfo = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(wrapper.Handle.FullName);

                    if (syncInfo == null)
                    {
                        return false;
                    }

                    if (!syncInfo.Incoming)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when every item is shared and its repository is present, Active and free of errors;
        /// unlike AllAreShared it does not look at the ignore flag. Its result only drives
        /// IsEnabled of Delete from Repository.
        /// </summary>
        private static Boolean AllowRepositoryOperations(List<Object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                SandboxTreeItem treeItem = selectedObject as SandboxTreeItem;

                if (treeItem == null)
                    return false;

                if (treeItem.Handle is SandboxItemWrapper)
                {
                    SandboxItemWrapper wrapper = treeItem.Handle as SandboxItemWrapper;

                    if (!wrapper.IsShared)
                    {
                        return false;
                    }

                    if (wrapper.Repository == null || wrapper.Repository.State != TeamRepositoryState.Active || wrapper.Repository.ErrorState != TeamRepositoryErrorState.None)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// One factory serves both share variants: ShareTypes.Files picks the files header and any
        /// other value the folders header, and the same share type is passed to the command
        /// binding.
        /// </summary>
        private static ContributedMenuItem CreateShareMenuItem(CustomTreeView selectedTreeView, ShareTypes shareType)
        {
            // As in every factory here, both the command parameter and the binding capture the
            // tree view, so the handler works on whatever the tree has selected when the command
            // runs.
            ContributedMenuItem shareMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.ShareInRepository,
                Header = shareType == ShareTypes.Files
                             ? SandboxExplorerResources.SHARE_FILES_MENU
                             : SandboxExplorerResources.SHARE_FOLDERS_IN_JAZZ_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateShareCommandBinding(selectedTreeView, shareType)},
                MenuGroup = MenuGroup.Sandbox,
                Relevance = 70,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.SHARE_OVR)
            };

            return shareMenuItem;
        }

        /// <summary>
        /// Check In, Deliver, Accept and Undo share the OutOfSync group with relevance 4, 2, 1 and
        /// 3.
        /// </summary>
        private static ContributedMenuItem CreateCheckInMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem checkInMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.CheckIn,
                Header = SandboxExplorerResources.CHECK_IN_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateCheckInCommandBinding(selectedTreeView)},
                IsEnabled = true,
                MenuGroup = MenuGroup.OutOfSync,
                Relevance = 4,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_CHECK_IN_RESOURCE)
            };
            return checkInMenuItem;
        }

        /// <summary>
        /// Added only when every selected file has outgoing changes in the cache.
        /// </summary>
        private static ContributedMenuItem CreateDeliverMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem deliverMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.Deliver,
                Header = SandboxExplorerResources.DELIVER_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateDeliverCommandBinding(selectedTreeView)},
                IsEnabled = true,
                MenuGroup = MenuGroup.OutOfSync,
                Relevance = 2,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_DELIVER_RESOURCE)
            };
            return deliverMenuItem;
        }

        /// <summary>
        /// Added only when every selected file has incoming changes in the cache and none of them
        /// is the sandbox root.
        /// </summary>
        private static ContributedMenuItem CreateAcceptMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem acceptMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.Accept,
                Header = SandboxExplorerResources.ACCEPT_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateAcceptCommandBinding(selectedTreeView)},
                IsEnabled = true,
                MenuGroup = MenuGroup.OutOfSync,
                Relevance = 1,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACCEPT_OVR)
            };
            return acceptMenuItem;
        }

        /// <summary>
        /// Added together with Check In, under the same share-root and dirty conditions.
        /// </summary>
        private static ContributedMenuItem CreateUndoMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem undoMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.Undo,
                Header = SandboxExplorerResources.UNDO_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateUndoCommandBinding(selectedTreeView)},
                IsEnabled = true,
                MenuGroup = MenuGroup.OutOfSync,
                Relevance = 3,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.UNDO_OVR)
            };
            return undoMenuItem;
        }

        /// <summary>
        /// Builds a parent entry with no command of its own and two children, remote and previous,
        /// each carrying its own command and binding; the parent only groups them.
        /// </summary>
        private static ContributedMenuItem CreateCompareWithMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem parentMenuItem = new ContributedMenuItem();

            parentMenuItem.Header = SandboxExplorerResources.COMPARE_WITH_MENU;

            parentMenuItem.CommandParameter = selectedTreeView;
            parentMenuItem.IsEnabled = true;
            parentMenuItem.MenuGroup = MenuGroup.Compare;
            parentMenuItem.Relevance = 1;

            // add the subitem (remote)
            ContributedMenuItem remoteMenuItem = new ContributedMenuItem();

            remoteMenuItem.Command = SandboxExplorerCommands.CompareWithRemote;

            remoteMenuItem.Header = SandboxExplorerResources.CompareWithRemote;

            remoteMenuItem.CommandParameter = selectedTreeView;
            remoteMenuItem.IsEnabled = true;

            parentMenuItem.MenuGroup = MenuGroup.Compare;
            parentMenuItem.Relevance = 1;
            // The children go into the parent's Items, so they appear as a submenu rather than as
            // top-level entries.
            parentMenuItem.Items.Add(remoteMenuItem);

            remoteMenuItem.CommandBindings.Add(SandboxExplorerCommandHandlers.CreateCompareWithRemoteCommandBinding(selectedTreeView));


            // add the subitem (previous)
            ContributedMenuItem previousMenuItem = new ContributedMenuItem();

            previousMenuItem.Command = SandboxExplorerCommands.CompareWithPrevious;

            previousMenuItem.Header = SandboxExplorerResources.PREVIOUS_SUB_MENU;

            previousMenuItem.CommandParameter = selectedTreeView;
            previousMenuItem.IsEnabled = true;
            parentMenuItem.MenuGroup = MenuGroup.Compare;
            parentMenuItem.Relevance = 1;
            parentMenuItem.Items.Add(previousMenuItem);

            previousMenuItem.CommandBindings.Add(SandboxExplorerCommandHandlers.CreateCompareWithPreviousCommandBinding(selectedTreeView));

            return parentMenuItem;
        }

        /// <summary>
        /// Lock and Unlock sit in the AdvancedFS group with relevance 9 and 8 and are always added
        /// together.
        /// </summary>
        private static ContributedMenuItem CreateLockMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem lockMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.Lock,
                Header = SandboxExplorerResources.LOCK_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateLockCommandBinding(selectedTreeView)},
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE),
                MenuGroup = MenuGroup.AdvancedFS,
                Relevance = 9
            };
            return lockMenuItem;
        }

        private static ContributedMenuItem CreateUnlockMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem unlockMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.Unlock,
                Header = SandboxExplorerResources.UNLOCK_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateUnlockCommandBinding(selectedTreeView)},
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_UNLOCK_RESOURCE),
                MenuGroup = MenuGroup.AdvancedFS,
                Relevance = 8
            };
            return unlockMenuItem;
        }

        /// <summary>
        /// Add to Ignore and Remove from Ignore share the Ignore group with relevance 3 and 2.
        /// </summary>
        private static ContributedMenuItem CreateAddToIgnoreMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem addToIgnoreMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.AddToIgnore,
                Header = SandboxExplorerResources.ADD_TO_IGNORE_LIST_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateAddToIgnoreListCommandBinding(selectedTreeView)},
                IsEnabled = true,
                MenuGroup = MenuGroup.Ignore,
                Relevance = 3,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.ADD_TO_IGNORELIST_OVR)
            };
            return addToIgnoreMenuItem;
        }

        private static ContributedMenuItem CreateRemoveFromIgnoreMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem removeFromIgnoreListMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.RemoveFromIgnore,
                Header = SandboxExplorerResources.REMOVE_FROM_IGNORE_LIST_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateRemoveFromIgnoreListCommandBinding(selectedTreeView) },
                IsEnabled = true,
                MenuGroup = MenuGroup.Ignore,
                Relevance = 2,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.REMOVE_IGNORELIST_OVR)
            };
            return removeFromIgnoreListMenuItem;
        }

        /// <summary>
        /// Used for the single-selection move; always shown when built, enabled only when
        /// allowRepoOperations is true.
        /// </summary>
        private static ContributedMenuItem CreateMoveInRepositoryMenuItem(CustomTreeView selectedTreeView, Boolean allowRepoOperations)
        {
            ContributedMenuItem addToIgnoreMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.MoveTopLevelInRepository,
                Header = SandboxExplorerResources.MOVE_IN_REPOSITORY_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateMoveInRepositoryCommandBinding(selectedTreeView)},
                MenuGroup = MenuGroup.Edit,
                Relevance = 160,
                IsEnabled = allowRepoOperations,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.MOVE_GENERIC_OVR)
            };
            return addToIgnoreMenuItem;
        }

        /// <summary>
        /// Used for the multi-selection move in CreateSandboxContextMenu; always enabled, with its
        /// binding from CreateMoveFileOrFolderCommandBinding.
        /// </summary>
        private static ContributedMenuItem CreateMoveInSandboxMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem moveFileOrFolderMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.MoveInRepository,
                Header = SandboxExplorerResources.MOVE_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateMoveFileOrFolderCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.Edit,
                Relevance = 150,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.MOVE_GENERIC_OVR)
            };
            return moveFileOrFolderMenuItem;
        }

        /// <summary>
        /// Reads the tree's selection again to choose the header: top-level folders not loaded-as
        /// get the repository wording, anything else the plain rename wording; the binding is the
        /// same in both cases.
        /// </summary>
        private static ContributedMenuItem CreateRenameInRepositoryMenuItem(CustomTreeView selectedTreeView, Boolean allowRepoOperations)
        {
            ContributedMenuItem renameFileOrFolderMenuItem = new ContributedMenuItem();
            renameFileOrFolderMenuItem.Command = SandboxExplorerCommands.RenameInRepository;
            if (AllAreTopLevelFoldersAndNotLoadedAs(selectedTreeView.GetSelectedItems()))
            {
                renameFileOrFolderMenuItem.Header = SandboxExplorerResources.RENAME_IN_REPOSITORY_MENU;
            }
            else
            {
                renameFileOrFolderMenuItem.Header = SandboxExplorerResources.RENAME_MENU;
            }
            renameFileOrFolderMenuItem.CommandParameter = selectedTreeView;
            renameFileOrFolderMenuItem.CommandBindings.Add(SandboxExplorerCommandHandlers.CreateRenameFileOrFolderCommandBinding(selectedTreeView));
            renameFileOrFolderMenuItem.MenuGroup = MenuGroup.Edit;
            renameFileOrFolderMenuItem.Relevance = 100;
            renameFileOrFolderMenuItem.IsEnabled = allowRepoOperations;
            renameFileOrFolderMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.RENAME_OVR);
            return renameFileOrFolderMenuItem;
        }

        /// <summary>
        /// Always enabled; Delete from Repository below uses the same icon file but follows
        /// allowRepoOperations.
        /// </summary>
        private static ContributedMenuItem CreateDeleteFromSandboxMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem deleteFileOrFolderMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.DeleteFromSandbox,
                Header = SandboxExplorerResources.DELETE_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateDeleteFromSandboxCommandBinding(selectedTreeView)},
                MenuGroup = MenuGroup.Edit,
                Relevance = 120,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage("delete_edit.gif")
            };
            return deleteFileOrFolderMenuItem;
        }

        /// <summary>
        /// Added only for shared top-level folders with loadedAs false, in the Edit group with
        /// relevance 90.
        /// </summary>
        private static ContributedMenuItem CreateDeleteFromRepositoryMenuItem(CustomTreeView selectedTreeView, Boolean allowRepoOperations)
        {
            ContributedMenuItem deleteFileOrFolderMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.DeleteFromRepository,
                Header = SandboxExplorerResources.DeleteFromRepository_Menu,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateDeleteFileOrFolderCommandBinding(selectedTreeView)},
                MenuGroup = MenuGroup.Edit,
                Relevance = 90,
                IsEnabled = allowRepoOperations,
                Icon = SCMImageCollection.GetImage("delete_edit.gif")
            };
            return deleteFileOrFolderMenuItem;
        }

        /// <summary>
        /// Properties group with relevance 50; Refresh sits in the same group with relevance 40.
        /// </summary>
        private static ContributedMenuItem CreateJazzPropertiesMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem jazzPropertiesMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.JazzProperties,
                Header = SandboxExplorerResources.JAZZ_PROPERTIES_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateJazzPropertiesCommandBinding(selectedTreeView)},
                IsEnabled = true,
                MenuGroup = MenuGroup.Properties ,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.PROPERTIES_OVER),
                Relevance = 50
            };
            return jazzPropertiesMenuItem;
        }

        /// <summary>
        /// IsEnabled is not set here, so the ContributedMenuItem default applies.
        /// </summary>
        private static ContributedMenuItem CreateRefreshFileOrFolderMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem refreshFileOrFolderMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.Refresh,
                Header = SandboxExplorerResources.Refresh_Menu,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateRefreshFileOrFolderCommandBinding(selectedTreeView)},
                MenuGroup = MenuGroup.Properties,
                Relevance = 40,
                Icon = SCMImageCollection.GetImage("refresh_co.gif")
            };
            return refreshFileOrFolderMenuItem;
        }

        /// <summary>
        /// Disconnect is in the AdvancedRepo group with relevance 69 and is offered only when every
        /// selected top-level folder is shared.
        /// </summary>
        private static ContributedMenuItem CreateDisconnectMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem disconnectMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.DisconnectFromRepository,
                Header = SandboxExplorerResources.DISCONNECT_PROJECTS_FROM_JAZZ_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateDisconnectCommandBinding(selectedTreeView)},
                MenuGroup = MenuGroup.AdvancedRepo,
                Relevance = 69,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.DISCONNECT_OVR)
            };
            return disconnectMenuItem;
        }

        /// <summary>
        /// IsEnabled is not set here either; CreateSandboxContextMenu adds this entry only for a
        /// single directory.
        /// </summary>
        private static ContributedMenuItem CreateOpenInWindowsExplorerMenuItem(CustomTreeView selectedTreeView)
        {
            ContributedMenuItem openInWindowsExplorerMenuItem = new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.OpenInWindowsExplorer,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.OPEN_SANDBOX_IN_EXPLORER_ICON),
                Header = SandboxExplorerResources.SANDBOX_OPEN_IN_WIN_EXPLORER_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = {SandboxExplorerCommandHandlers.CreateOpenInWindowsExplorerCommandBinding(selectedTreeView)},
                MenuGroup = MenuGroup.Explorer,
                Relevance = 85
            };
            return openInWindowsExplorerMenuItem;
        }

        /// <summary>
        /// The three related-artifact factories set no icon and share the RelatedArtifacts group
        /// with relevance 3, 2 and 1; they are added only for a single shared file.
        /// </summary>
        private static ContributedMenuItem CreateOpenRelatedArtifactsLinkedToFileMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.OpenRelatedArtifactsLinkedToFile,
                Header = SandboxExplorerResources.OpenRelatedArtifactsLinkedToFile,
                CommandParameter = selectedTreeView,
                IsEnabled = true,
                MenuGroup = MenuGroup.RelatedArtifacts,
                Relevance = 3,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateOpenRelatedArtifactsLinkedToFileCommandBinding(selectedTreeView) }
            };
        }

        /// <summary>
        /// Same shape as the open entry, bound through
        /// CreateAddRelatedArtifactsToFileCommandBinding.
        /// </summary>
        private static ContributedMenuItem CreateAddRelatedArtifactsToFileMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.AddRelatedArtifactsToFile,
                Header = SandboxExplorerResources.AddRelatedArtifactsToFile,
                CommandParameter = selectedTreeView,
                IsEnabled = true,
                MenuGroup = MenuGroup.RelatedArtifacts,
                Relevance = 2,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateAddRelatedArtifactsToFileCommandBinding(selectedTreeView) }
            };
        }

        /// <summary>
        /// Same shape again, bound through CreateRemoveRelatedArtifactsLinkedToFileCommandBinding.
        /// </summary>
        private static ContributedMenuItem CreateRemoveRelatedArtifactsLinkedToFileMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxExplorerCommands.RemoveRelatedArtifactsLinkedToFile,
                Header = SandboxExplorerResources.RemoveRelatedArtifactsLinkedToFile,
                CommandParameter = selectedTreeView,
                IsEnabled = true,
                 MenuGroup = MenuGroup.RelatedArtifacts,
                Relevance = 1,
                CommandBindings = { SandboxExplorerCommandHandlers.CreateRemoveRelatedArtifactsLinkedToFileCommandBinding(selectedTreeView) }
            };
        }

    }
}
