#region Using directives
using System;
using System.Windows.Controls;
using System.Collections.Generic;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.workitem.build.commands;
using com.ibm.team.workitem.ui.utils;
#endregion

namespace com.ibm.team.workitem.build.menucontributions
{
    /// <summary>
    /// Contribution class for build results.
    /// Will create a menu contribution item to associate a work item with the build.
    /// </summary>
    public class OpenWorkItemsForBuildMenuContribution : MenuContributionExtension
    {
        /// <summary>
        /// Call base with the a type of build result wrapper that it allows this contribution to work with
        /// </summary>
        public OpenWorkItemsForBuildMenuContribution()
            : base(typeof(BuildResultWrapper))
        {
        }

        /// <summary>
        /// CreateMenuItems only gets called when right click context menu is invoked.
        /// Use CreateMenuItems for contributions to context menus or file menus.
        /// Will add the associate work item contribution
        /// </summary>
        /// <param name="selection">Object that represents the selected items on the tree at the time the context menu is invoked</param>
        /// <param name="result">Menu item we will contribute (will be added to context menu)</param>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Added only when every selected element is a build result; with several selected, the
            // item is shown but disabled.
            if (selection.Count > 0 &&
               selection.AreAllOfType(typeof(BuildResultWrapper)))
            {
                // Create the parent node        
                ContributedMenuItem menuItem = new ContributedMenuItem()
                {
                    Header = WorkItemUIResourceUtil.AssociateWorkItem_Menu,
                    MenuGroup = MenuGroup.OPEN,
                    SnapsToDevicePixels = true,
                    Relevance = 10,
                    IsEnabled = selection.Count == 1,
                    Command = WorkItemBuildCommands.AssociateWorkItem,
                    CommandParameter = selection.SelectedElements[0]
                };

                // register the command handler
                menuItem.CommandBindings.Add(WorkItemBuildCommandHandler.CreateAssociateWorkItemBuildCommand());
                result.Add(menuItem);
            }
        }

        /// <summary>
        /// Will add the child menu items "Associated" and "Reported In" to the given parent menu
        /// <seealso cref="CreateMenuItems"/>
        /// </summary>
        /// <param name="parentMenuItem">MenuItem we are adding sub menus to</param>
        /// <param name="selection">The selection in the tree when context menu is invoked</param>
        private void AddMenuItems(MenuItem parentMenuItem, Selection selection)
        {
            // Not called from CreateMenuItems; it adds the "included" and "reported" items under a
            // parent when used. The caller must pass a non-empty selection, because element 0 is
            // read.
            ContributedMenuItem menuItem = new ContributedMenuItem()
            {
                Header = WorkItemUIResourceUtil.WorkItemsIncludedInBuild,
                IsEnabled = selection.Count == 1,
                Command = WorkItemBuildCommands.ShowWorkItemsIncludeInBuild,
                CommandParameter = selection.SelectedElements[0]
            };

            // register the command handler
            menuItem.CommandBindings.Add(WorkItemBuildCommandHandler.CreateShowWorkItemsIncludedInBuildCommand());

            // Add the children to the menu.
            parentMenuItem.Items.Add(menuItem);

            // Same pattern as above for the reported-against command; each item gets its own
            // binding.
            menuItem = new ContributedMenuItem()
            {
                Header = WorkItemUIResourceUtil.WorkItemsAgainstTheBuild,
                IsEnabled = selection.Count == 1,
                Command = WorkItemBuildCommands.ShowWorkItemsReportedInBuild,
                CommandParameter = selection.SelectedElements[0]
            };

            // register the command handler
            menuItem.CommandBindings.Add(WorkItemBuildCommandHandler.CreateShowWorkItemsReportedInBuildCommand());

            // Add the children to the menu.
            parentMenuItem.Items.Add(menuItem);
        }
    }
}
