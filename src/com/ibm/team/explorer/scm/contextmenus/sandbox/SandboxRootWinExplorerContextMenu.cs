/*
 * Offers a single new-sandbox item for the sandbox root node of the explorer tree. The event
 * handler and the registry's CreateMenuItems both use CreateNewSandboxMenuItem, so the item gets
 * the same command, binding, group and relevance either way.
 */
namespace com.ibm.team.explorer.scm.contextmenus.sandbox {
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using com.ibm.team.foundation.ui.registry;
	using com.ibm.team.scm.ui.util;
	using com.ibm.team.scm.common;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.explorer.scm.resources;
	using com.ibm.team.explorer.scm.commands;

	public class SandboxRootWinExplorerContextMenu : MenuContribution {

        /// <summary>
        /// Builds a new open ContextMenu holding the new-sandbox item only when exactly one tree
        /// item is selected. The event is marked handled in every case.
        /// </summary>
        public static void CreateSandboxRootContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            List<object> selectedItems = selectedTreeView.GetSelectedItems();

            if(selectedItems.Count == 1)
            {
                ContextMenu contextMenu = new ContextMenu();
                contextMenu.IsOpen = true;
                contextMenu.IsEnabled = true;

                ContributedMenuItem newSandboxMenuItem = CreateNewSandboxMenuItem(selectedTreeView);
                contextMenu.Items.Add(newSandboxMenuItem);
            }

            e.Handled = true;
        }

        /// <summary>
        /// The item passes the tree view as its command parameter and carries its own command
        /// binding created for that view.
        /// </summary>
        private static ContributedMenuItem CreateNewSandboxMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem()
            {
                Command = FilesystemWinExplorerCommands.NewSandbox,
                Header = ScmTANContributions_WinExplorerResources.NEW_SANDBOX_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { FilesystemWinExplorerCommandHandlers.CreateNewSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.TOP,
                Relevance = 100
            };
        }

		/// <summary>
		/// Contributes the item whenever the selection comes from a CustomTreeView, however many
		/// elements are selected.
		/// </summary>
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
			if (selection.ParentView is CustomTreeView) {
				CreateSandboxContextMenu(selection.ParentView as CustomTreeView, result);
			}
		}

		private void CreateSandboxContextMenu(CustomTreeView selectedTreeView, ICollection<ContributedMenuItem> result) {
			ContributedMenuItem newSandboxMenuItem = CreateNewSandboxMenuItem(selectedTreeView);
			result.Add(newSandboxMenuItem);		
		}
	}
}
