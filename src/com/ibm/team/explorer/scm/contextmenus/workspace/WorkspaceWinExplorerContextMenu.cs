/*
 * Supplies the context menu entries for repository workspace nodes in the tree, and a separate
 * refresh menu for workspace group nodes. ExportWorkspaceContextMenu turns the selected tree items
 * that hold a WorkspaceWorkingCopy into WorkspaceWrapper objects tagged with the workspace view
 * hint, and passes them to ContextMenuHelper to fill a new menu. As a MenuContribution,
 * CreateMenuItems only accepts selections in a CustomTreeView made up entirely of non-stream
 * wrappers carrying that hint. For a single workspace, CreateWorkspaceContextMenu adds a New
 * submenu, Add Component, Change Flow Target (only when the workspace is loaded), Rename, Lock,
 * Unlock and Copy URL. Refresh and Delete are added for any non-empty selection.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using System.Windows;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository.common;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.explorer.scm.commands;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.util;
using Microsoft.Win32;
using com.ibm.team.repository.common.service;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service;
using System.IO;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui;

namespace com.ibm.team.explorer.scm.contextmenus.workspace {
    /// <summary>
    /// Generates the context-sensitive menu for Workspace elements
    /// </summary>
    public class WorkspaceWinExplorerContextMenu : MenuContribution {

        /**
          * Add specific context menu for Workspace TreeView elements.
          */
        internal static void ExportWorkspaceContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView) {
            // The menu starts empty and is already open and enabled. ContextMenuHelper adds the
            // contributed items afterwards.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;
            // The selection may contain objects of any type. The `as` cast below skips everything
            // that is not an ScmTreeItem.
            List<object> list = selectedTreeView.GetSelectedItems();
            List<WorkspaceWrapper> wList = new List<WorkspaceWrapper>();
            foreach (object obj in list) {
                ScmTreeItem stri = obj as ScmTreeItem;
                if (stri != null) {
                    // Only ScmTreeItems that hold a WorkspaceWorkingCopy are wrapped. Any
                    // other handle leaves wwp null, and the item is skipped.
                    WorkspaceWorkingCopy wwp = stri.Handle as WorkspaceWorkingCopy;
                    if (wwp == null) continue;
                    // The wrapper is built from the working copy's repository URI, together with
                    // the item id, name and DTO of its DTO.
                    WorkspaceWrapper w = new WorkspaceWrapper(wwp.Parent.ConnectionInfo.RepositoryURI, wwp.DTO.ItemId, wwp.DTO.Name, wwp.DTO, null, false);
                    // WorkspaceView is exactly the hint that AllAreTanWorkspaceObjects requires,
                    // so wrappers built here meet that part of the CreateMenuItems filter.
                    w.ViewHint = WrapperViewContext.WorkspaceView;
                    wList.Add(w);
                }
            }

            // The tree view becomes the selection's ParentView, which is what the CustomTreeView
            // check in CreateMenuItems looks at.
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, wList), contextMenu);

            e.Handled = true;
        }
        /// <summary>
        /// Create the workspace menu content
        /// </summary>
        /// <param name="selection">The current selection</param>
        /// <param name="result">Gather the contributions into this collection</param>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            // Is the selection all Wrapped Workspaces of a valid scope?
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(WorkspaceWrapper)) && AllAreTanWorkspaceObjects(selection.SelectedElements as WorkspaceWrapper[])) {
                // The `as` cast gives null when SelectedElements is not a WorkspaceWrapper array.
                // AllAreTanWorkspaceObjects returns false for null or empty input, so this call
                // only ever receives a non-empty array.
                CreateWorkspaceContextMenu(selection, selection.SelectedElements as WorkspaceWrapper[], result);
            } 
        }

        /// <summary>
        /// Returns true only when the collection is non-empty and every wrapper is both not a
        /// stream and tagged WorkspaceView. For example, two workspaces plus one stream give false.
        /// </summary>
        private static bool AllAreTanWorkspaceObjects(ICollection<WorkspaceWrapper> wrappers) {
            if (wrappers == null || wrappers.Count == 0) return false;
            bool result = true;
            foreach (WorkspaceWrapper wrapper in wrappers) {
                // The `&=` operator does not stop early, so every wrapper is still checked. Once
                // result becomes false it stays false.
                result &= (wrapper.IsStream == false) && wrapper.ViewHint.Equals(WrapperViewContext.WorkspaceView);
            }
            return result;
        }
        

        /// <summary>
        /// Build the context menu for Workspace elements
        /// </summary>
        /// <param name="selection">The current explorer selection</param>
        /// <param name="result">Collection of menu items</param>
        private static void CreateWorkspaceContextMenu(Selection selection, ICollection<WorkspaceWrapper> wrappers, ICollection<ContributedMenuItem> result) {
            // Determine if only one Workspace is selected
            CustomTreeView tree = selection.ParentView as CustomTreeView;
            // Returns before adding anything, so an empty selection gets no items at all, not even
            // Refresh or Delete.
            if (wrappers.Count == 0) return;
            // With two or more workspaces selected, only Refresh and Delete are added.
            bool singleSelection = (wrappers.Count == 1);

            // Menu items that only apply to a single selected workspace
            if (singleSelection) {
                // Contribute to the new menu
                ContributedMenuItem newMenu = new ContributedMenuItem() {
                    Header = ScmTANContributions_WinExplorerResources.NEW_MENU,
                    MenuGroup = MenuGroup.New,
                    Relevance = 100,
                    IsEnabled = true,
                };

                // The first child of the New submenu invokes the NewStream command with the tree
                // as its parameter.
                ContributedMenuItem newWorkspace = new ContributedMenuItem();
                newWorkspace.Command = ScmWinExplorerCommands.NewStream;
                newWorkspace.Header = ScmTANContributions_WinExplorerResources.NEW_STREAM_MENU;
                newWorkspace.CommandParameter = tree;
                newWorkspace.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateNewStreamCommandBinding());
                newWorkspace.Icon = SCMImageCollection.GetImage("new_strm_pal16.gif");
                newMenu.Items.Add(newWorkspace);

                ContributedMenuItem newComponent = new ContributedMenuItem();
                newComponent.Command = ScmWinExplorerCommands.NewComponent;
                newComponent.CommandParameter = tree;
                newComponent.Header = ScmTANContributions_WinExplorerResources.NEW_COMPONENT_MENU;
                newComponent.Icon = SCMImageCollection.GetImage("create_compont.gif");
                newComponent.SnapsToDevicePixels = true;
                newComponent.MenuGroup = MenuGroup.New;
                newComponent.Relevance = 100;
                newComponent.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateNewComponentCommandBinding());
                newMenu.Items.Add(newComponent);
                // Reuses the stand-alone snapshot contribution so the snapshot item appears inside
                // this New submenu.
                WinExplorerNewSnapshotMenuContribution snapshotRebaseDelivery = new WinExplorerNewSnapshotMenuContribution();
                // CreateMenuItem checks the selection itself and returns null unless it is exactly
                // one WorkspaceWrapper. The null check keeps a null entry out of the submenu.
                ContributedMenuItem newSnapMenuItem = snapshotRebaseDelivery.CreateMenuItem(selection);
                if (newSnapMenuItem != null) {
                    newMenu.Items.Add(newSnapMenuItem);
                }

                // The submenu is added to the result only after all of its children have been
                // filled in.
                result.Add(newMenu);


                 ContributedMenuItem addComponent = new ContributedMenuItem();
                addComponent.Command = ScmWinExplorerCommands.AddComponent;
                addComponent.CommandParameter = tree;
                addComponent.Header = ScmTANContributions_WinExplorerResources.ADD_COMPONENT_MENU;
                addComponent.SnapsToDevicePixels = true;
                addComponent.MenuGroup = MenuGroup.Edit;
                addComponent.Relevance = 100;
                addComponent.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateAddComponentCommandBinding());
                result.Add(addComponent);

                // Reads the tree's own SelectedItem rather than the wrappers and assumes it is a
                // TreeItem. Any other item type makes the cast throw.
                TreeItem ti = (TreeItem)((TreeView)tree).SelectedItem;
                WorkspaceWorkingCopy stream = ti.Handle as WorkspaceWorkingCopy;
                // Change Flow Target is offered only when the selected item wraps a
                // WorkspaceWorkingCopy and SyncCache reports that workspace as loaded for its
                // repository URI and item id.
                if (stream != null && SyncCache.Instance.IsWorkspaceLoaded(stream.Parent.ConnectionInfo.RepositoryURI, stream.DTO.ItemId)) {
                    ContributedMenuItem changeFlowTarget = new ContributedMenuItem();
                    changeFlowTarget.Command = FilesystemWinExplorerCommands.ChangeFlowTarget;
                    changeFlowTarget.CommandParameter = tree;
                    changeFlowTarget.Header = ScmTANContributions_WinExplorerResources.CHANGE_FLOW_TARGET_MENU;
                    changeFlowTarget.SnapsToDevicePixels = true;
                    changeFlowTarget.MenuGroup = MenuGroup.Edit;
                    changeFlowTarget.Relevance = 80;
                    // This binding factory takes the tree, while the binding for Add Component
                    // above takes no arguments.
                    changeFlowTarget.CommandBindings.Add(FilesystemWinExplorerCommandHandlers.CreateChangeFlowTargetCommandBinding(tree));
                    result.Add(changeFlowTarget);
                }
                ContributedMenuItem changeMenu = new ContributedMenuItem();
                changeMenu.Command = SCMUILibraryCommands.RenameWorkspace;
                changeMenu.Header = ScmTANContributions_WinExplorerResources.RENAME_MENU;

                changeMenu.CommandParameter = tree;
                changeMenu.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateRenameWorkspaceCommandBinding(tree));
                changeMenu.MenuGroup = MenuGroup.Edit;
                changeMenu.Relevance = 100;
                result.Add(changeMenu);

                // Lock and Unlock are both always added, whatever the workspace's current lock
                // state. They share the Lock group and the same icon, and differ in relevance: 21
                // for Lock, 20 for Unlock.
                ContributedMenuItem lock_item = new ContributedMenuItem();
                lock_item.Command = SCMUILibraryCommands.LockStream;
                lock_item.Header = ScmTANContributions_WinExplorerResources.LOCK_MENU;

                lock_item.CommandParameter = tree;
                lock_item.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                lock_item.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateLockStreamCommandBinding(tree));
                lock_item.MenuGroup = MenuGroup.Lock;
                lock_item.Relevance = 21;
                result.Add(lock_item);

                ContributedMenuItem unlock_item = new ContributedMenuItem();
                unlock_item.Command = SCMUILibraryCommands.UnlockStream;
                unlock_item.Header = ScmTANContributions_WinExplorerResources.UNLOCK_MENU;

                unlock_item.CommandParameter = tree;
                unlock_item.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                unlock_item.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateUnlockStreamCommandBinding(tree));
                unlock_item.MenuGroup = MenuGroup.Lock;
                unlock_item.Relevance = 20;
                result.Add(unlock_item);

                // Copy the Workspace information to the clipboard
                WorkspaceWrapper wrapper = null;
                // Takes the first wrapper. Inside this single-selection branch it is the only one.
                foreach (WorkspaceWrapper w in wrappers) {
                    wrapper = w;
                    break;
                }
                {
                    // Unlike the other items, Copy URL uses the wrapper instead of the tree as its
                    // CommandParameter, and the wrapper is also passed to the binding factory.
                    ContributedMenuItem contributedIte= new ContributedMenuItem();
                    contributedIte.SnapsToDevicePixels = true;
                    contributedIte.Header = ScmTANContributions_WinExplorerResources.CopyUrl_Menu;
                    contributedIte.MenuGroup = MenuGroup.Copy;
                    contributedIte.Relevance = 6;
                    contributedIte.CommandParameter = wrapper;
                    contributedIte.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateCopyUrlCommandBinding(wrapper, tree));
                    contributedIte.Command = SCMUILibraryCommands.CopyUrl;
                    contributedIte.IsEnabled = true;
                    result.Add(contributedIte);
                }
            }

            // Only add to the base menu
            ContributedMenuItem refreshMenu = new ContributedMenuItem();
            refreshMenu.Command = ScmWinExplorerCommands.RefreshWorkspace;
            refreshMenu.CommandParameter = tree;
            refreshMenu.Header = ScmTANContributions_WinExplorerResources.REFRESH_MENU;
            refreshMenu.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateRefreshWorkspaceCommandBinding());
            refreshMenu.Icon = SCMImageCollection.GetImage("refresh_co.gif");
            refreshMenu.MenuGroup = MenuGroup.Refresh;
            refreshMenu.Relevance = 100;
            result.Add(refreshMenu);

            // delete
            ContributedMenuItem delete = new ContributedMenuItem();
            delete.Command = ScmWinExplorerCommands.DeleteWorkspace;
            delete.CommandParameter = tree;
            delete.Header = ScmTANContributions_WinExplorerResources.DELETE_MENU;
            // The delete binding is built with the tree, so it is tied to this view. The refresh
            // binding above is created without arguments.
            delete.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateDeleteWorkspaceCommandBinding(tree));
            delete.Icon = SCMImageCollection.GetImage("delete_edit.gif");
            delete.MenuGroup = MenuGroup.Delete;
            delete.Relevance = 90;
            result.Add(delete);

            

        }

        /**
        * Context menu for workspace group elements
        */
        internal static void CreateWorkspaceGroupContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView) {
            // Group nodes get a menu built and shown directly, not through the MenuContribution
            // path. It holds a single Refresh item.
            ContextMenu contextMenu = new ContextMenu();

            ContributedMenuItem refreshStreams = new ContributedMenuItem();
            refreshStreams.Command = ScmWinExplorerCommands.RefreshWorkspaces;
            // As in the workspace menus, the parameter is the tree view, not the selected group.
            refreshStreams.CommandParameter = selectedTreeView;
            refreshStreams.Header = ScmTANContributions_WinExplorerResources.REFRESH_MENU;
            refreshStreams.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateRefreshWorkspaceGroupCommandBinding());
            refreshStreams.Icon = SCMImageCollection.GetImage("refresh_co.gif");
            contextMenu.Items.Add(refreshStreams);

            // Set context menu to treeview component
            TreeViewItem parent = (TreeViewItem)selectedTreeView.Tag;
            parent.ContextMenu = contextMenu;
            // Opening the menu from code and then marking the event handled keeps WPF from opening
            // a second, default menu.
            parent.ContextMenu.IsOpen = true;
            parent.ContextMenu.IsEnabled = true;

            // Mark routed event as handled
            e.Handled = true;
        }
    }
}
