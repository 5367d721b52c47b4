/*
 * Opens the context menu for the root of the team-area tree, offering accept-team-invitation and
 * refresh-team-areas items. Both items pass the tree view as their command parameter: the accept
 * handler uses it as the dialog owner, and the refresh handler reads its selected item as the root
 * to reload.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class MyTeamAreaRootContextMenu
    {
        internal static void CreateAcceptTeamInviteContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu cm = new ContextMenu();
            TATreeItem myTATreeItem = selectedTreeView.SelectedItem as TATreeItem;
            // Only a TATreeItem selection gets items; otherwise the menu still opens below with no
            // entries.
            if (myTATreeItem != null && myTATreeItem is TATreeItem)
            {
                ContributedMenuItem itemAcceptTeam = new ContributedMenuItem();
                itemAcceptTeam.Command = TeamArtifactCommands.AcceptTeamInvite;
                itemAcceptTeam.CommandBindings.Add(MyTeamAreaRootCommandHandler.CreateAcceptTeamInviteCommandBinding());
                itemAcceptTeam.Header = TeamArtifactsResources.ACCEPT_TEAM_INVITATION;
                itemAcceptTeam.Icon = ProcessImageCollection.GetImage("accept_team invit.gif");
                itemAcceptTeam.CommandParameter = selectedTreeView;
                itemAcceptTeam.MenuGroup = MenuGroup.ADD;
                itemAcceptTeam.Relevance = 100;
                cm.Items.Add(itemAcceptTeam);

                // The separator sits between the ADD-group accept item and the EDIT-group refresh
                // item.
                cm.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.EDIT));

                ContributedMenuItem itemRefresh = new ContributedMenuItem();
                itemRefresh.Command = TeamArtifactCommands.RefreshTeamAreas;
                itemRefresh.CommandBindings.Add(MyTeamAreaRootCommandHandler.CreateRefreshTeamAreasCommandBinding());
                itemRefresh.Header = TeamArtifactsResources.REFRESH_MENU;
                itemRefresh.Icon = ProcessImageCollection.GetImage("refresh_co.gif");
                itemRefresh.CommandParameter = selectedTreeView;
                itemRefresh.MenuGroup = MenuGroup.EDIT;
                itemRefresh.Relevance = 10;
                cm.Items.Add(itemRefresh);
            }

            cm.IsOpen = true;
            cm.IsEnabled = true;
            // Marked handled on both paths, with or without items.
            e.Handled = true;            
        }
    }
}
