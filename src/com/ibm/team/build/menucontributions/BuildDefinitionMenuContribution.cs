/*
 * Supplies the menu items that a selection of build definitions contributes to shared context
 * menus. When the selection check passes, it appends five items to the caller's collection: show
 * results, open latest build details, search tagged builds, request build and subscribe to feed.
 * Each item is bound to its own command handler and targets the first selected element. Where they
 * land in the final menu is left to the menu group and relevance values set here.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using com.ibm.team.build.resources;
using com.ibm.team.build.commands;
using com.ibm.team.build.ui;
using System.Collections;

using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{
    class BuildDefinitionMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Items are added when every selected element is a definition wrapper or when exactly
            // one element is selected. In either case only SelectedElements[0] is passed to the
            // commands, so with several definitions selected every command acts on the first.
            if (selection.AreAllOfType(typeof(com.ibm.team.build.client.wrappers.BuildDefinitionWrapper)) || selection.Count == 1)
            {
                ContributedMenuItem contributedMenuItem1 = new ContributedMenuItem();
                contributedMenuItem1.SnapsToDevicePixels = true;
                contributedMenuItem1.Command = BuildUICommands.ShowBuildResults;
                contributedMenuItem1.CommandParameter = selection.SelectedElements[0];
                contributedMenuItem1.Header = BuildUIResources.ShowBuildResults_Menu;
                // Each item carries its own command binding, so the handler travels with the item
                // into whatever menu the caller builds.
                contributedMenuItem1.CommandBindings.Add(BuildUICommandHandlers.CreateShowBuildResultsCommandBinding());
                contributedMenuItem1.MenuGroup = StandardMenuGroup.RunActions;
                // The three RunActions items get descending relevance values of 2000, 1999 and
                // 1998 in the order they are added here.
                contributedMenuItem1.Relevance = 2000;
                result.Add(contributedMenuItem1);

                ContributedMenuItem contributedMenuItem2 = new ContributedMenuItem();
                contributedMenuItem2.SnapsToDevicePixels = true;
                contributedMenuItem2.Command = BuildUICommands.OpenLatestBuildDetails;
                contributedMenuItem2.CommandParameter = selection.SelectedElements[0];
                contributedMenuItem2.Header = BuildUIResources.OpenLatestBuildDetails_Menu;
                contributedMenuItem2.CommandBindings.Add(BuildUICommandHandlers.CreateOpenLatestBuildDetailsCommandBinding());
                contributedMenuItem2.MenuGroup = StandardMenuGroup.RunActions;
                contributedMenuItem2.Relevance = 1999;
                result.Add(contributedMenuItem2);

                ContributedMenuItem contributedMenuItem3 = new ContributedMenuItem();
                contributedMenuItem3.SnapsToDevicePixels = true;
                contributedMenuItem3.Command = BuildUICommands.SearchForTaggedBuilds;
                contributedMenuItem3.CommandParameter = selection.SelectedElements[0];
                contributedMenuItem3.Header = BuildUIResources.SearchForTaggedBuilds_Menu;
                contributedMenuItem3.CommandBindings.Add(BuildUICommandHandlers.CreateSearchTaggedBuildDetailsCommandBinding());
                contributedMenuItem3.MenuGroup = StandardMenuGroup.RunActions;
                contributedMenuItem3.Relevance = 1998;
                result.Add(contributedMenuItem3);

                ContributedMenuItem contributedMenuItem4 = new ContributedMenuItem();
                contributedMenuItem4.SnapsToDevicePixels = true;
                contributedMenuItem4.Command = BuildUICommands.RequestBuild;
                // Request build is the only item here with an icon. It is placed in the Open group
                // with relevance 10 instead of RunActions.
                contributedMenuItem4.Icon = com.ibm.team.build.util.BuildImageCollection.GetImage(com.ibm.team.build.util.BuildImageCollection.REQUEST_BUILD);
                contributedMenuItem4.CommandParameter = selection.SelectedElements[0];
                contributedMenuItem4.Header = BuildUIResourceUtil.RequestBuild_Menu;
                contributedMenuItem4.CommandBindings.Add(BuildUICommandHandlers.CreateRequestBuildCommandBinding());
                contributedMenuItem4.MenuGroup = StandardMenuGroup.Open;
                contributedMenuItem4.Relevance = 10;
                result.Add(contributedMenuItem4);

                ContributedMenuItem contributedMenuItem5 = new ContributedMenuItem();
                contributedMenuItem5.SnapsToDevicePixels = true;
                contributedMenuItem5.Command = BuildUICommands.SubscribeToBuildFeed;
                contributedMenuItem5.CommandParameter = selection.SelectedElements[0];
                contributedMenuItem5.Header = BuildUIResources.SubscribeToBuildFeed_Menu;
                contributedMenuItem5.CommandBindings.Add(BuildUICommandHandlers.CreateSubscribeToBuildFeedCommandBinding());
                // The feed item sets no relevance, so it keeps whatever default the item type
                // gives.
                contributedMenuItem5.MenuGroup = StandardMenuGroup.RunActions;
                result.Add(contributedMenuItem5);
            }
        }
    }
}
