/*
 * Builds the context menu for plan, development-line and iteration nodes, choosing by what the
 * node's handle is. A plan gets its items from the registered menu contributions for a one-element
 * selection. A development line or iteration gets only refresh. Any other handle, including null
 * or a non-PlanWrapper, gets no menu. As in the folder contributions, the menu is attached to the
 * TreeViewItem in the tree view's Tag and opened immediately.
 */
using System;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.plans.commands;
using com.ibm.team.plans.resources;
using com.ibm.team.plans.util;

namespace com.ibm.team.plans.menucontributions 
{
    class PlansNodeMenuContribution : IPlansItemContributions
    {
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, Object handle)
        {
            // handle is the selected node's underlying object. Anything that is not a PlanWrapper
            // becomes null here, so no branch runs.
            PlanWrapper wrapper = handle as PlanWrapper;

            if (wrapper != null && wrapper.IsPlan)
            {
                // The contributions for plan node are provided via MenuContribution.
                ContextMenu md = new ContextMenu();

                // This goes through the registry to PlanItemMenuContribution, registered for
                // PlanWrapper. The one-element selection passes its single-selection check, so
                // open and copy URL are added.
                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, wrapper), md);

                TreeViewItem item = (TreeViewItem)selectedTreeView.Tag;
                item.ContextMenu = md;
                item.ContextMenu.IsOpen = true;
                item.ContextMenu.IsEnabled = true;
            }
            else if (wrapper != null && (wrapper.IsDevLine || wrapper.IsIteration))
            {
                // Contribute additional context menu for current dev line and iteration plans node.
                ContextMenu md = new ContextMenu();

                ContributedMenuItem refreshMenuItem = new ContributedMenuItem();
                refreshMenuItem.SnapsToDevicePixels = true;
                // This reuses the folder refresh command and binding, with the tree view as its
                // parameter, just as PlansFolderMenuContributions does.
                refreshMenuItem.Command = PlansUICommands.RefreshPlansFolder;
                refreshMenuItem.CommandParameter = selectedTreeView;
                refreshMenuItem.Header = PlansUIResources.Refresh;
                refreshMenuItem.CommandBindings.Add(PlansUICommandHandlers.CreateRefreshPlansFolderCommandBinding());
                refreshMenuItem.MenuGroup = MenuGroup.ContextCommands3;
                refreshMenuItem.Icon = PlansImageCollection.GetImage(PlansImageCollection.REFRESH);
                md.Items.Add(refreshMenuItem);

                TreeViewItem item = (TreeViewItem)selectedTreeView.Tag;
                item.ContextMenu = md;
                item.ContextMenu.IsOpen = true;
                item.ContextMenu.IsEnabled = true;
            }
        }

    }

}
