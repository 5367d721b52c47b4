/*
 * Supplies the context menu for the root of the sandbox tree, whose only entry is New Sandbox.
 * CreateSandboxRootContextMenu builds that menu on demand when exactly one item is selected.
 * CreateMenuItems contributes the same entry whenever the selection's view is a CustomTreeView.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.scm.ui;

    public class SandboxRootContextMenu : MenuContribution
    {
        static public void CreateSandboxRootContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            List<object> selected = selectedTreeView.GetSelectedItems();
            // With more or fewer than one selected item no menu is built, yet the event is still
            // marked handled below.
            if (selected.Count == 1)
            {
                ContextMenu contextMenu = new ContextMenu();
                contextMenu.IsOpen = true;
                contextMenu.IsEnabled = true;

                ContributedMenuItem newSandboxMenuItem = CreateNewSandboxMenuItem(selectedTreeView);
                contextMenu.Items.Add(newSandboxMenuItem);
            }
            e.Handled = true;
        }

        static private ContributedMenuItem CreateNewSandboxMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.NewSandbox,
                Header = com.ibm.team.filesystem.ui.sandboxexplorer.resources.SandboxExplorerResources.NEW_SANDBOX_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateNewSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.NEW_ACTIVITIES,
                Relevance = 100
            };
        }

        /// <summary>
        /// Unlike the sandbox menu, this makes no check on the types of the selected elements.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.ParentView is CustomTreeView)
            {
                CreateSandboxContextMenu(selection.ParentView as CustomTreeView, result);
            }
        }

        private void CreateSandboxContextMenu(CustomTreeView selectedTreeView, ICollection<ContributedMenuItem> result)
        {
            ContributedMenuItem newSandboxMenuItem = CreateNewSandboxMenuItem(selectedTreeView);
            result.Add(newSandboxMenuItem);
        }

    }
}
