/*
 * Offers an open item for a team member node and shows that menu on request.
 * ExportContributorWrapper checks that the tree holds exactly one selected team member and passes
 * it to ContextMenuHelper as a single-element Selection for a new, opened menu.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    /// <summary>
    /// Contributes the open item (the user's page in the web UI) for a single selected team
    /// member.
    /// </summary>
    class ContributorObjectContextMenu : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Several selected elements, or any element that is not a ContributorWrapper, get no
            // item.
            if (selection.Count > 1) return;
            if (!selection.AreAllOfType(typeof(ContributorWrapper))) return;

            ContributedMenuItem itemOpen = new ContributedMenuItem();
            itemOpen.Command = TeamArtifactCommands.OpenUserEditorInWebUI;
            itemOpen.CommandBindings.Add(ContributorObjectCommandHandler.CreateOpenUserEditorCommandBinding());
            // Unlike the other menus, the parameter is the team member itself, not the tree view.
            itemOpen.CommandParameter = selection.SelectedElements[0] as ContributorWrapper;
            itemOpen.Header = TeamArtifactsResources.Open_Menu;
            itemOpen.MenuGroup = MenuGroup.NAVIGATE;
            // Relevance 200 is the same as the open item of the project area menu.
            itemOpen.Relevance = 200;
            result.Add(itemOpen);
        }

        /// <summary>
        /// Shows the contributed menu of the single selected team member.
        /// </summary>
        internal static void ExportContributorWrapper(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Marked handled first, so the default menu is suppressed even when no menu is built
            // below.
            e.Handled = true;
            if (selectedTreeView.GetSelectedItems().Count != 1) return;

            TATreeItem selectedTreeItem = selectedTreeView.SelectedItem as TATreeItem;
            if (selectedTreeItem != null && selectedTreeItem.Handle is ContributorWrapper)
            {
                ContextMenu cm = new ContextMenu();
                cm.IsOpen = true;
                cm.IsEnabled = true;
                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, selectedTreeItem.Handle), cm);
            }
        }
    }
}
