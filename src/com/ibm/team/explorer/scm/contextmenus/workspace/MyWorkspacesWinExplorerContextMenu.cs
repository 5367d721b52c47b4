/*
 * Builds the WPF context menu for the My Workspaces node of a tree view and opens it at once. It
 * adds three items: New Repository Workspace, Create Workspace Rule and Refresh Groups, each
 * followed by a separator except the last. Each item gets a routed command, a resource label, the
 * tree view as its parameter, a freshly created command binding and an icon. The menu is then
 * attached to the TreeViewItem stored in the tree view's Tag, shown, and the routed event is
 * marked handled.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.explorer.scm.commands;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.service;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.service;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.repository.common.util;
using com.ibm.team.explorer.scm.contextmenus.component;

namespace com.ibm.team.explorer.scm.contextmenus.workspace { 
    internal class MyWorkspacesWinExplorerContextMenu {
        /**
         * Add specific context menu for My Workspaces TreeView elements.
         */
        internal static void CreateMyWorkspacesContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView) {
            ContextMenu contextMenu = new ContextMenu();

            // Create new repository workspace
            ContributedMenuItem newWorkspace = new ContributedMenuItem();
            newWorkspace.Command = ScmWinExplorerCommands.NewRepositoryWorkspace;
            newWorkspace.Header = ScmTANContributions_WinExplorerResources.NEW_REPOSITORY_WORKSPACE_MENU;
            // The parameter is the whole tree view rather than a selected element, so the command
            // handler has to look up the selection itself. All three items in this menu follow
            // this pattern.
            newWorkspace.CommandParameter = selectedTreeView;
            // A new binding is created each time the menu is built, so each rebuilt menu item
            // carries its own binding instead of sharing one across openings.
            newWorkspace.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateNewWorkspaceCommandBinding());
            newWorkspace.Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif");
            contextMenu.Items.Add(newWorkspace);

            // Separator
            System.Windows.Controls.Separator separator1 = new System.Windows.Controls.Separator();
            contextMenu.Items.Add(separator1);

            // Create repository workspace rule
            ContributedMenuItem newWorkspaceRule = new ContributedMenuItem();
            newWorkspaceRule.Command = ScmWinExplorerCommands.CreateRepositoryWorkspaceRule;
            newWorkspaceRule.Header = ScmTANContributions_WinExplorerResources.CREATE_WORKSPACE_RULE_MENU;
            newWorkspaceRule.CommandParameter = selectedTreeView;
            newWorkspaceRule.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateNewWorkspaceRuleCommandBinding());
            newWorkspaceRule.Icon = SCMImageCollection.GetImage(SCMImageCollection.CREATE_CONFIGURATION_FILE);
            contextMenu.Items.Add(newWorkspaceRule);

            // Separator
            contextMenu.Items.Add(new System.Windows.Controls.Separator());

            // Refresh groups
            ContributedMenuItem refreshStreamGroups = new ContributedMenuItem();
            refreshStreamGroups.Command = ScmWinExplorerCommands.RefreshWorkspaceGroups;
            refreshStreamGroups.CommandParameter = selectedTreeView;
            refreshStreamGroups.Header = ScmTANContributions_WinExplorerResources.REFRESH_MENU;
            refreshStreamGroups.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateRefreshWorkspaceGroupsCommandBinding());
            refreshStreamGroups.Icon = SCMImageCollection.GetImage("refresh_co.gif");
            contextMenu.Items.Add(refreshStreamGroups);

            // Set context menu to treeview component
            TreeViewItem parent = (TreeViewItem)selectedTreeView.Tag;
            // Replacing the item's ContextMenu on every request means the menu is rebuilt from
            // scratch each time it is opened.
            parent.ContextMenu = contextMenu;
            // The menu is opened here by code. Marking the event handled below keeps WPF from
            // going on to open a context menu of its own for the same request.
            parent.ContextMenu.IsOpen = true;
            parent.ContextMenu.IsEnabled = true;

            // Mark routed event as handled
            e.Handled = true;
        }
    }
}
