/*
 * Builds context menus for a selected team area. CreateMenuItems contributes open-in-web,
 * subscribe-to-events and refresh items, each carrying its own command binding from the handler
 * classes. ExportTeamAreaWrapper turns a right-click on a single team-area tree item into a
 * Selection and has ContextMenuHelper fill a new menu for it. The open and subscribe items pass
 * the team area as the command parameter, while refresh passes the parent view, matching what each
 * handler casts its parameter to.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common.wrapper;
using System.Windows.Controls;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.foundation.ui;
using System.Windows;
using com.ibm.team.process.ui.internalimpl;
using System.Collections;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class MyTeamAreaObjectContextMenu : MenuContribution
    {
        public override void CreateMenuItems(com.ibm.team.foundation.ui.registry.Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            // Returns nothing for multi-selection or when any element is not a TeamAreaWrapper;
            // with a single team-area selection, index 0 below is that element.
            if (selection.Count > 1) return;
            if (!selection.AreAllOfType(typeof(TeamAreaWrapper))) return;

            TeamAreaWrapper teamArea = selection.SelectedElements[0] as TeamAreaWrapper;

            ContributedMenuItem itemOpenMenu = new ContributedMenuItem();
            itemOpenMenu.SnapsToDevicePixels = true;
            itemOpenMenu.Command = TeamArtifactCommands.OpenTeamAreaInWebUI;
            itemOpenMenu.CommandParameter = teamArea as TeamAreaWrapper;
            itemOpenMenu.Header = TeamArtifactsResources.Open_Menu;
            // The can-execute check for this binding enables the item only when the parameter is a
            // TeamAreaWrapper, so a null team area leaves it disabled.
            itemOpenMenu.CommandBindings.Add(MyTeamAreaObjectCommandHandler.CreateOpenTeamAreaCommandBinding());
            itemOpenMenu.MenuGroup = com.ibm.team.foundation.ui.registry.MenuGroup.NAVIGATE;
            itemOpenMenu.Relevance = 200;
            result.Add(itemOpenMenu);

            ContributedMenuItem itemEventMenu = new ContributedMenuItem();
            itemEventMenu.SnapsToDevicePixels = true;
            itemEventMenu.Command = TeamArtifactCommands.SubscribeToTeamEvent;
            itemEventMenu.CommandParameter = teamArea as TeamAreaWrapper;
            itemEventMenu.Header = TeamArtifactsResources.SUBSCRIBE_TO_TEAM_EVENTS_MENU;
            itemEventMenu.CommandBindings.Add(SubscribeToTeamAreaCommandHandler.SubscribeToTeamAreaCommandBinding(selection.ParentView));
            itemEventMenu.MenuGroup = MenuGroup.EDIT;
            itemEventMenu.Relevance = 20;
            result.Add(itemEventMenu);

            ContributedMenuItem itemRefreshMenu = new ContributedMenuItem();
            itemRefreshMenu.Command = TeamArtifactCommands.RefreshTeamArea;
            itemRefreshMenu.CommandBindings.Add(MyTeamAreaObjectCommandHandler.CreateRefreshTeamAreaCommandBinding());
            itemRefreshMenu.Header = TeamArtifactsResources.REFRESH_MENU;
            itemRefreshMenu.Icon = ProcessImageCollection.GetImage("refresh_co.gif");
            // The refresh handler casts this parameter to CustomTreeView and refreshes its
            // selected TATreeItem; any other value makes the command do nothing.
            itemRefreshMenu.CommandParameter = selection.ParentView;
            itemRefreshMenu.MenuGroup = MenuGroup.EDIT;
            itemRefreshMenu.Relevance = 10;
            result.Add(itemRefreshMenu);
        }

        internal static void ExportTeamAreaWrapper(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Set before any early return, so the event counts as handled even when no menu opens,
            // for example with two selected items.
            e.Handled = true;
            // context menu only present for single selection      
            int nbSelectedItems = selectedTreeView.GetSelectedItems().Count;
            if (nbSelectedItems != 1) return;

            Object obj = selectedTreeView.SelectedItem;
            TreeItem selectedTreeItem = obj as TATreeItem;
            if (selectedTreeItem != null)
            {
                if (selectedTreeItem.Handle is TeamAreaWrapper)
                {
                    ContextMenu cm = new ContextMenu();
                    cm.IsOpen = true;
                    cm.IsEnabled = true;
                    // The selection wraps the item's handle, not the tree item, so contributions
                    // see the TeamAreaWrapper directly.
                    com.ibm.team.foundation.ui.registry.Selection selection = com.ibm.team.foundation.ui.registry.Selection.CreateFromSingle(selectedTreeView, selectedTreeItem.Handle);
                    ContextMenuHelper.ContributeItemsToContextMenu(selection, cm);
                }
            }
        }
    }
}
