/*
 * Builds the right-click menu for workspaces shown in a team artifact tree view.
 * ExportWorkspaceContextMenu turns the tree's selected items into WorkspaceWrapper objects and
 * tags each with the TeamArtifact view hint. It then hands them, with the tree, to
 * ContextMenuHelper to fill a new menu. CreateMenuItems is the contribution hook, and it
 * contributes only when the selection comes from a CustomTreeView and every element is a
 * non-stream wrapper carrying that hint, so the tag set during export is what lets this class's
 * items appear. Delete and Refresh are offered for any number of workspaces, while Rename, Lock
 * and Unlock are offered only for one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.teamartifact.workspace
{
    public class WorkspaceContextMenu : MenuContribution
    {
        internal static void ExportWorkspaceContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();

            AutomationProperties.SetAutomationId(contextMenu, "RtcNetSCM_ContextMenuID");

            // The menu is opened before any items are contributed, so the items are added to an
            // already open menu.
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;

            List<object> selectedItems = selectedTreeView.GetSelectedItems();

            List<WorkspaceWrapper> selectedWorkspaces = new List<WorkspaceWrapper>();
            foreach (object so in selectedItems)
            {
                // Entries that are not ScmTreeItem are skipped, so selectedWorkspaces can be
                // shorter than the selection or empty.
                ScmTreeItem item = so as ScmTreeItem;
                if (item != null)
                {
                    WorkspaceWorkingCopy wc = item.Handle as WorkspaceWorkingCopy;
                    WorkspaceWrapper workspaceWrapper = new WorkspaceWrapper(wc.Parent.ConnectionInfo.RepositoryURI, wc.DTO.ItemId, wc.DTO.Name, wc.DTO, null, false);
                    // AllAreTanWorkspaceObjects checks for this hint, so without it
                    // CreateMenuItems would contribute nothing for these wrappers.
                    workspaceWrapper.ViewHint = WrapperViewContext.TeamArtifact;
                    selectedWorkspaces.Add(workspaceWrapper);
                }
            }

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, selectedWorkspaces), contextMenu);

            // Marking the routed event handled stops the tree's default context menu from opening
            // in place of this one.
            e.Handled = true;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            object[] selectedItems = selection.SelectedElements as object[];
            // The 'as WorkspaceWrapper[]' cast yields null unless the runtime array really is
            // WorkspaceWrapper[]. A null result makes AllAreTanWorkspaceObjects return false, so
            // no items are contributed.
            if(selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(WorkspaceWrapper)) && AllAreTanWorkspaceObjects(selectedItems as WorkspaceWrapper[])){
                CreateWorksapceContextMenu(selection, result);
            }
        }

        /// <summary>
        /// Returns false for a null or empty collection. Otherwise the loop does not stop early,
        /// and a single failing wrapper decides the result, because &amp;= never turns v back to
        /// true. For example, with one plain workspace and one stream, v becomes false on the
        /// stream and stays false.
        /// </summary>
        private static bool AllAreTanWorkspaceObjects(ICollection<WorkspaceWrapper> wrappers)
        {
            if(wrappers == null || wrappers.Count == 0){
                return false; 
            }
            bool v = true;
            foreach(WorkspaceWrapper w in wrappers){
                v &= !w.IsStream && w.ViewHint.Equals(WrapperViewContext.TeamArtifact);
            }
            return v;
        }

        private static void CreateWorksapceContextMenu(Selection selection, ICollection<ContributedMenuItem> result)
        {
            CustomTreeView selectedTreeView = selection.ParentView as CustomTreeView;
            ICollection<WorkspaceWrapper> wrappers = selection.SelectedElements as WorkspaceWrapper[];

            // CreateMenuItems already rejects an empty selection, so this guard only matters for
            // other callers.
            if (wrappers.Count == 0)
            {
                return;
            }
            // singleObject decides whether Rename, Lock and Unlock are added, for example false
            // for two selected workspaces.
            Boolean singleObject =  wrappers.Count == 1;

            //------------------------------------
            ContributedMenuItem workspaceDeleteMenuItem = new ContributedMenuItem();

            workspaceDeleteMenuItem.Command = global::com.ibm.team.scm.ui.commands.SCMUILibraryCommands.DeleteWorkspace;
            // The command parameter is the tree view, not the wrappers, so the command binding
            // works from the tree's own selection.
            workspaceDeleteMenuItem.CommandParameter = selectedTreeView;
            workspaceDeleteMenuItem.Header = com.ibm.team.scm.ui.resources.ScmUIResources.DELETE_MENU;
            workspaceDeleteMenuItem.CommandBindings.Add(com.ibm.team.scm.ui.commands.SCMUILibraryCommandHandlers.CreateDeleteWorkspaceCommandBinding(selectedTreeView));
            workspaceDeleteMenuItem.Icon = com.ibm.team.scm.ui.SCMImageCollection.GetImage("delete_edit.gif");
            workspaceDeleteMenuItem.MenuGroup = MenuGroup.Team_ScmMgmLocal;
            // Relevance values differ across these items: 90 here, 100 for refresh, 101 for
            // rename, 21 for lock and 20 for unlock.
            workspaceDeleteMenuItem.Relevance = 90;

            // A fixed automation id lets UI automation find this item by name.
            AutomationProperties.SetAutomationId(workspaceDeleteMenuItem, "RtcNetSCM_DeleteWorkspaceMenu");
            result.Add(workspaceDeleteMenuItem);

            //------------------------------------
            ContributedMenuItem workspaceRefreshMenuItem = new ContributedMenuItem();

            workspaceRefreshMenuItem.Command = global::com.ibm.team.scm.ui.commands.SCMUILibraryCommands.RefreshWorkspace;
            workspaceRefreshMenuItem.CommandParameter = selectedTreeView;
            workspaceRefreshMenuItem.Header = com.ibm.team.scm.ui.resources.ScmUIResources.REFRESH_MENU;
            // Unlike the other bindings, the refresh binding is built without the tree view.
            workspaceRefreshMenuItem.CommandBindings.Add(com.ibm.team.scm.ui.commands.SCMUILibraryCommandHandlers.CreateRefreshWorkspaceCommandBinding());
            workspaceRefreshMenuItem.Icon = com.ibm.team.scm.ui.SCMImageCollection.GetImage("refresh_co.gif");
            workspaceRefreshMenuItem.MenuGroup = MenuGroup.Team_ScmMgmServer;
            workspaceRefreshMenuItem.Relevance = 100;

            AutomationProperties.SetAutomationId(workspaceRefreshMenuItem, "RtcNetSCM_RefreshWorkspaceMenu");
            result.Add(workspaceRefreshMenuItem);

            if(singleObject)
            {
                //------------------------------------
                ContributedMenuItem workspaceRenameMenuItem = new ContributedMenuItem();

                workspaceRenameMenuItem.Command = global::com.ibm.team.scm.ui.commands.SCMUILibraryCommands.RenameWorkspace;
                workspaceRenameMenuItem.Header = com.ibm.team.scm.ui.resources.ScmUIResources.RENAME_MENU;
                workspaceRenameMenuItem.CommandParameter = selectedTreeView;
                workspaceRenameMenuItem.CommandBindings.Add(com.ibm.team.scm.ui.commands.SCMUILibraryCommandHandlers.CreateRenameWorkspaceCommandBinding(selectedTreeView));
                // Rename is the only item here that gets no icon.
                workspaceRenameMenuItem.MenuGroup = MenuGroup.Team_Convert;
                workspaceRenameMenuItem.Relevance = 101;

                AutomationProperties.SetAutomationId(workspaceRenameMenuItem, "RtcNetSCM_RenameWorkspaceMenu");
                result.Add(workspaceRenameMenuItem);
            }

            /* The lock and unlock menus are offered only when a single workspace is selected */
            if (singleObject)
            {
                //------------------------------------
                ContributedMenuItem workspaceLockMenuItem = new ContributedMenuItem();

                // On a single workspace, Lock and Unlock reuse the stream lock commands through
                // bindings built for the workspace's stream. Both share one icon and menu group
                // and differ only in relevance, 21 against 20.
                workspaceLockMenuItem.Command = global::com.ibm.team.scm.ui.commands.SCMUILibraryCommands.LockStream;
                workspaceLockMenuItem.Header = com.ibm.team.scm.ui.resources.ScmUIResources.LOCK_MENU;
                workspaceLockMenuItem.CommandParameter = selectedTreeView;
                workspaceLockMenuItem.Icon = com.ibm.team.scm.ui.SCMImageCollection.GetImage(com.ibm.team.scm.ui.SCMImageCollection.ACTION_LOCK_RESOURCE);
                workspaceLockMenuItem.CommandBindings.Add(com.ibm.team.scm.ui.commands.SCMUILibraryCommandHandlers.CreateLockStreamOfWorkspaceCommandBinding(selectedTreeView));
                workspaceLockMenuItem.MenuGroup = MenuGroup.Team_CheckinCheckoutActions;
                workspaceLockMenuItem.Relevance = 21;

                AutomationProperties.SetAutomationId(workspaceLockMenuItem, "RtcNetSCM_StreamLockStreamMenu");
                result.Add(workspaceLockMenuItem);

                //------------------------------------
                ContributedMenuItem workspaceUnlockMenuItem = new ContributedMenuItem();

                workspaceUnlockMenuItem.Command = global::com.ibm.team.scm.ui.commands.SCMUILibraryCommands.UnlockStream;
                workspaceUnlockMenuItem.Header = com.ibm.team.scm.ui.resources.ScmUIResources.UNLOCK_MENU;
                workspaceUnlockMenuItem.CommandParameter = selectedTreeView;
                workspaceUnlockMenuItem.Icon = com.ibm.team.scm.ui.SCMImageCollection.GetImage(com.ibm.team.scm.ui.SCMImageCollection.ACTION_LOCK_RESOURCE);
                workspaceUnlockMenuItem.CommandBindings.Add(com.ibm.team.scm.ui.commands.SCMUILibraryCommandHandlers.CreateUnlockStreamOfWorkspaceCommandBinding(selectedTreeView));
                workspaceUnlockMenuItem.MenuGroup = MenuGroup.Team_CheckinCheckoutActions;
                workspaceUnlockMenuItem.Relevance = 20;

                AutomationProperties.SetAutomationId(workspaceUnlockMenuItem, "RtcNetSCM_StreamUnlockStreamMenu");
                result.Add(workspaceUnlockMenuItem);
            }
        }
	}
}
