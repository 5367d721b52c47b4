/*
 * Builds and opens a context menu for folder-like nodes in the plans tree. The node type is fixed
 * at construction: only PLANS_FOLDER gets a create-plan item and a separator, while every type
 * gets refresh. The finished menu is attached to the TreeViewItem held in the tree view's Tag and
 * shown at once, so the Tag must be set before AddContextMenu is called.
 */
using System;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.plans.util;
using com.ibm.team.plans.resources;
using com.ibm.team.plans.commands;
using com.ibm.team.plans.data;

namespace com.ibm.team.plans.menucontributions
{
    class PlansFolderMenuContributions : IPlansItemContributions
    {
        /// <summary>
        /// The caller passes the selected node's type, and that type decides whether create-plan is
        /// offered.
        /// </summary>
        private readonly PlansTreeItemType type;

        public PlansFolderMenuContributions(PlansTreeItemType type)
        {
            this.type = type;
        }

        /// <summary>
        /// e and handle are not used here. The tree view itself becomes the command parameter, so
        /// the create and refresh handlers work from it.
        /// </summary>
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, Object handle)
        {
            ContextMenu md = new ContextMenu();

            if (type == PlansTreeItemType.PLANS_FOLDER)
            {
                // Create New Plan
                ContributedMenuItem createPlanMenuItem = new ContributedMenuItem();
                createPlanMenuItem.SnapsToDevicePixels = true;
                createPlanMenuItem.Command = PlansUICommands.CreatePlan;
                createPlanMenuItem.CommandParameter = selectedTreeView;
                createPlanMenuItem.Header = PlansUIResources.CreatePlan;
                createPlanMenuItem.CommandBindings.Add(PlansUICommandHandlers.CreatePlanCommandBinding());
                createPlanMenuItem.MenuGroup = MenuGroup.ContextCommands1;
                md.Items.Add(createPlanMenuItem);

                // The separator shares the create-plan group, which divides that entry from
                // refresh in ContextCommands3.
                md.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.ContextCommands1));
            }

            ContributedMenuItem refreshMenuItem = new ContributedMenuItem();
            refreshMenuItem.SnapsToDevicePixels = true;
            refreshMenuItem.Command = PlansUICommands.RefreshPlansFolder;
            refreshMenuItem.CommandParameter = selectedTreeView;
            refreshMenuItem.Header = PlansUIResources.Refresh;
            refreshMenuItem.CommandBindings.Add(PlansUICommandHandlers.CreateRefreshPlansFolderCommandBinding());
            refreshMenuItem.MenuGroup = MenuGroup.ContextCommands3;
            refreshMenuItem.Icon = PlansImageCollection.GetImage(PlansImageCollection.REFRESH);
            md.Items.Add(refreshMenuItem);

            // Tag must hold a TreeViewItem, or this cast throws. The new menu replaces any menu
            // already set on that item.
            TreeViewItem item = (TreeViewItem)selectedTreeView.Tag;
            item.ContextMenu = md;
            // Setting IsOpen shows the menu right away at this node.
            item.ContextMenu.IsOpen = true;
            item.ContextMenu.IsEnabled = true;
        }

    }
}
