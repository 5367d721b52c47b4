/*
 * Builds right-click menus for stream nodes in a tree view. ExportWorkspaceContextMenu wraps each
 * selected StreamWorkingCopy in a WorkspaceWrapper tagged with the PROPOSE_CHANGES view hint and
 * passes the wrappers to ContextMenuHelper. CreateMenuItems accepts a selection only when every
 * element is such a wrapper that reports itself as a stream and carries that hint, so the hint set
 * during export is what lets this contribution recognise its own selection. A single stream gets a
 * New submenu plus add component, delete, lock, unlock, rename and copy URL items, while any
 * accepted selection gets refresh. CreateStreamsContextMenu separately builds a one-item New
 * Stream menu and attaches it to the tree item held in the tree view's Tag.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.util;
using com.ibm.team.explorer.scm.commands;
using com.ibm.team.explorer.scm.resources;

namespace com.ibm.team.explorer.scm.contextmenus.stream
{
    /// <summary>
    /// Menu Contribution for Stream context menu
    /// </summary>
    public class StreamWinExplorerContextMenu : MenuContribution
    {

        /// <summary>
        /// Creates the context menu for the currently selected workspace during MouseClickUp event
        /// </summary>
        /// <param name="e"></param>
        /// <param name="selectedTreeView"></param>
        internal static void ExportWorkspaceContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            //get selected items
            List<object> selectedItems = selectedTreeView.GetSelectedItems();

            // The menu is opened before any items exist; ContextMenuHelper later fills this same
            // instance.
            ContextMenu menu = new ContextMenu();
            menu.IsOpen = true;
            menu.IsEnabled = true;

            // Only stream working copies are wrapped; other selected entries, and anything that is
            // not an ScmTreeItem, are skipped without error.
            List<WorkspaceWrapper> workspaceWrappers = new List<WorkspaceWrapper>();

            foreach (object item in selectedItems)
            {
                ScmTreeItem scmTreeItem = item as ScmTreeItem;
                if (scmTreeItem != null)
                {
                    if (scmTreeItem.Handle is StreamWorkingCopy)
                    {
                        StreamWorkingCopy streamWC = scmTreeItem.Handle as StreamWorkingCopy;
                        //* wrap the stream working copy
                        WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(streamWC.Repository.ConnectionInfo.RepositoryURI, streamWC.DTO.ItemId, streamWC.DTO.Name, streamWC.DTO, null, true);
                        // AllAreTanStreamObjects requires this hint, so without it CreateMenuItems
                        // would reject the selection and contribute nothing.
                        workspaceWrapper.ViewHint = WrapperViewContext.PROPOSE_CHANGES;
                        workspaceWrappers.Add(workspaceWrapper);
                    }
                }
            }

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, workspaceWrappers), menu);

            // Marking the event handled stops it from routing further once the menu has been
            // built.
            e.Handled = true;
        }

        /// <summary>
        /// Create the stream element context menu
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="result"></param>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // The conditions short-circuit left to right, so the wrapper test runs only after the
            // parent view and element type checks have passed.
            if (selection.ParentView is CustomTreeView &&
                    selection.AreAllOfType(typeof(WorkspaceWrapper)) &&
                    AllAreTanStreamObjects(selection.SelectedElements as WorkspaceWrapper[]))
            {
                CreateStreamContextMenu(selection, selection.SelectedElements as WorkspaceWrapper[], result);
            }
        }

        /// <summary>
        /// Returns false for a null or empty collection. Otherwise it returns true only if each
        /// wrapper is a stream with the PROPOSE_CHANGES hint.
        /// </summary>
        private static Boolean AllAreTanStreamObjects(ICollection<WorkspaceWrapper> wrappers)
        {
            if (wrappers == null || wrappers.Count == 0)
            {
                return false;
            }
            Boolean allTanStreamObjects = true;
            foreach (var wrapper in wrappers)
            {
                // The &= keeps the loop running but the result cannot recover once it is false.
                // For example, a stream with the hint followed by one without gives true & false =
                // false.
                allTanStreamObjects &= wrapper.IsStream && wrapper.ViewHint.Equals(WrapperViewContext.PROPOSE_CHANGES);
            }
            return allTanStreamObjects;
        }

        private static void CreateStreamContextMenu(Selection selection, ICollection<WorkspaceWrapper> wrappers, ICollection<ContributedMenuItem> result)
        {

            // With no wrappers, no items are added, not even refresh.
            if (wrappers.Count == 0)
            {
                return;
            }

            // Only offer the single-stream menu items when exactly one stream is selected
            bool isSingleStreamSelected = (wrappers.Count == 1) ? true : false;


            // Retrieve the selected tree view
            CustomTreeView selectedTreeView = selection.ParentView as CustomTreeView;


            if (isSingleStreamSelected)
            {
                // The first selected element is the same single wrapper held in the wrappers
                // collection; it is used below for copy URL.
                WorkspaceWrapper selectedWrapper = selection.SelectedElements[0] as WorkspaceWrapper;

                // Create a new menu group containing new workspace, new component & new snapshot menu items
                ContributedMenuItem newMenuGroup = new ContributedMenuItem
                {
                    Header = ScmTANContributions_WinExplorerResources.NEW_MENU,
                    MenuGroup = MenuGroup.SCOPED_CmdGroup_FIRST,
                    Relevance = 100,
                    IsEnabled = true
                };

                // Create new repository workspace command
                ContributedMenuItem newMenuItem = new ContributedMenuItem
                {
                    Command = ScmWinExplorerCommands.NewRepositoryWorkspace,
                    Header = ScmTANContributions_WinExplorerResources.NEW_REPOSITORY_WORKSPACE_MENU,
                    CommandParameter = selectedTreeView,
                    MenuGroup = MenuGroup.SCOPED_CmdGroup_FIRST,
                    CommandBindings = { ScmWinExplorerCommandHandlers.CreateNewWorkspaceCommandBinding() },
                    Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif"),

                };

                // Children go into the group's Items rather than into result, so new workspace,
                // new component and new snapshot appear under the New entry.
                newMenuGroup.Items.Add(newMenuItem);

                // Create new component command
                ContributedMenuItem newComponentMenuItem = new ContributedMenuItem
                {
                    Command = ScmWinExplorerCommands.NewComponent,
                    CommandParameter = selectedTreeView,
                    Header = ScmTANContributions_WinExplorerResources.NEW_COMPONENT_MENU,
                    Icon = SCMImageCollection.GetImage("create_compont.gif"),
                    SnapsToDevicePixels = true,
                    MenuGroup = MenuGroup.SCOPED_CmdGroup_FIRST,
                    Relevance = 100,
                    CommandBindings = { ScmWinExplorerCommandHandlers.CreateNewComponentCommandBinding() }
                };

                newMenuGroup.Items.Add(newComponentMenuItem);

                // Snapshot creation is delegated to the workspace contribution using the same
                // selection; a null item is simply left out of the submenu.
                com.ibm.team.explorer.scm.contextmenus.workspace.WinExplorerNewSnapshotMenuContribution w = new com.ibm.team.explorer.scm.contextmenus.workspace.WinExplorerNewSnapshotMenuContribution();
                ContributedMenuItem snapshotMenuItem = w.CreateMenuItem(selection);

                if (snapshotMenuItem != null)
                {
                    newMenuGroup.Items.Add(snapshotMenuItem);
                }

                // The group is added to result only after all its children have been attached.
                result.Add(newMenuGroup);

                // Create add component command
                ContributedMenuItem addComponentMenuItem = new ContributedMenuItem
                {
                    Command = ScmWinExplorerCommands.AddComponent,
                    CommandParameter = selectedTreeView,
                    Header = ScmTANContributions_WinExplorerResources.ADD_COMPONENT_MENU,
                    SnapsToDevicePixels = true,
                    MenuGroup = MenuGroup.WORK_WITH,
                    Relevance = 100,
                    CommandBindings = { ScmWinExplorerCommandHandlers.CreateAddComponentCommandBinding() }
                };

                // Add component and rename both sit in WORK_WITH at relevance 100.
                result.Add(addComponentMenuItem);

                ContributedMenuItem deleteStreamMenuItem = new ContributedMenuItem
                {
                    Command = SCMUILibraryCommands.DeleteStream,
                    Header = ScmTANContributions_WinExplorerResources.DELETE_MENU,
                    CommandParameter = selectedTreeView,
                    Icon = SCMImageCollection.GetImage("delete_edit.gif"),
                    CommandBindings = { ScmWinExplorerCommandHandlers.CreateDeleteStreamCommandBinding(selectedTreeView) },
                    MenuGroup = MenuGroup.OPEN,
                    Relevance = 90
                };
                // Delete uses the library stream command but takes its binding from this tree
                // view's handlers.
                result.Add(deleteStreamMenuItem);

                ContributedMenuItem lockStreamMenuItem = new ContributedMenuItem
                {
                    Command = SCMUILibraryCommands.LockStream,
                    Header = ScmTANContributions_WinExplorerResources.LOCK_MENU,
                    CommandParameter = selectedTreeView,
                    Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE),
                    CommandBindings = { ScmWinExplorerCommandHandlers.CreateLockStreamCommandBinding(selectedTreeView) },
                    MenuGroup = MenuGroup.RIGHT_CLICK_SECOND,
                    Relevance = 89
                };
                // Lock and unlock are both added every time; nothing here checks whether the
                // stream is currently locked.
                result.Add(lockStreamMenuItem);

                ContributedMenuItem unlockStreamMenuItem = new ContributedMenuItem
                {
                    Command = SCMUILibraryCommands.UnlockStream,
                    Header = ScmTANContributions_WinExplorerResources.UNLOCK_MENU,
                    CommandParameter = selectedTreeView,
                    Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE),
                    CommandBindings = { 
                        ScmWinExplorerCommandHandlers.CreateUnlockStreamCommandBinding(selectedTreeView) 
                    },
                    MenuGroup = MenuGroup.RIGHT_CLICK_SECOND,
                    Relevance = 88
                };
                result.Add(unlockStreamMenuItem);


                ContributedMenuItem renameStreamMenuItem = new ContributedMenuItem
                {
                    Command = SCMUILibraryCommands.RenameStream,
                    Header = ScmTANContributions_WinExplorerResources.RENAME_MENU,
                    CommandParameter = selectedTreeView,
                    CommandBindings = { ScmWinExplorerCommandHandlers.CreateRenameStreamCommandBinding(selectedTreeView) },
                    MenuGroup = MenuGroup.WORK_WITH,
                    Relevance = 100
                };
                result.Add(renameStreamMenuItem);

                // Unlike the other items, copy URL takes the wrapper as command parameter, and its
                // binding is built from the wrapper and the selection's parent view.
                ContributedMenuItem copyUrlMenuItem = new ContributedMenuItem
                {
                    SnapsToDevicePixels = true,
                    Header = ScmTANContributions_WinExplorerResources.CopyUrl_Menu,
                    MenuGroup = MenuGroup.PROPERTIES,
                    Relevance = 6,
                    CommandParameter = selectedWrapper,
                    CommandBindings = { ScmWinExplorerCommandHandlers.CreateCopyUrlCommandBinding(selectedWrapper, selection.ParentView) },
                    Command = SCMUILibraryCommands.CopyUrl,
                    IsEnabled = true
                };
                result.Add(copyUrlMenuItem);
            }

            // Common Menu Items
            ContributedMenuItem refreshMenuItem = new ContributedMenuItem
            {
                Command = SCMUILibraryCommands.RefreshStream,
                CommandParameter = selectedTreeView,
                Header = ScmTANContributions_WinExplorerResources.REFRESH_MENU,
                Icon = SCMImageCollection.GetImage("refresh_co.gif"),
                CommandBindings = { ScmWinExplorerCommandHandlers.CreateRefreshStreamCommandBinding() },
                MenuGroup = MenuGroup.ZZ_ACTION_ITEMS,
                Relevance = 100
            };
            result.Add(refreshMenuItem);
        }

        /// <summary>
        /// Builds its menu directly instead of going through ContextMenuHelper, so only the New
        /// Stream item appears and no contributions are consulted.
        /// </summary>
        internal static void CreateStreamsContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();

            // Create new stream command
            ContributedMenuItem newMenuItem = new ContributedMenuItem
            {
                Command = ScmWinExplorerCommands.NewStream,
                Header = ScmTANContributions_WinExplorerResources.NEW_STREAM_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { ScmWinExplorerCommandHandlers.CreateNewStreamCommandBinding() },
                Icon = SCMImageCollection.GetImage("new_strm_pal16.gif")
            };

            contextMenu.Items.Add(newMenuItem);

            // The tree view's Tag must hold the TreeViewItem that was clicked; the cast fails if
            // it holds anything else.
            TreeViewItem selectedItem = (TreeViewItem)selectedTreeView.Tag;
            // The menu is attached to that tree item before being opened, so it is shown as the
            // item's own context menu.
            selectedItem.ContextMenu = contextMenu;
            selectedItem.ContextMenu.IsOpen = true;
            selectedItem.ContextMenu.IsEnabled = true;

            // The event is marked handled after the menu has been opened, which stops it from
            // routing further.
            e.Handled = true;
        }
    }

}
