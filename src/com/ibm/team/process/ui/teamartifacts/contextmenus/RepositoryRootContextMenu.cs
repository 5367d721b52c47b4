/*
 * Builds and opens the one-item menu of the repository connections root directly, without
 * ContextMenuHelper.
 */
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class RepositoryRootContextMenu
    {
        /// <summary>
        /// Builds the menu of the repository connections root: a new repository connection. The
        /// tree view is the command parameter.
        /// </summary>
        internal static void CreateRepositoryRootContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu cm = new ContextMenu();

            ContributedMenuItem itemNew = new ContributedMenuItem();
            itemNew.Command = TeamArtifactCommands.NewRepository;
            itemNew.CommandBindings.Add(RepositoryRootCommandHandler.CreateNewRepositoryCommandBinding());
            itemNew.Header = TeamArtifactsResources.CREATE_REPOSITORY_CONNECTION;
            itemNew.CommandParameter = selectedTreeView;
            itemNew.MenuGroup = MenuGroup.ADD;
            itemNew.Relevance = 100;
            cm.Items.Add(itemNew);

            // The menu is opened only after its item is added. The event is marked handled so that
            // the default menu does not appear.
            cm.IsOpen = true;
            cm.IsEnabled = true;
            e.Handled = true;
        }
    }
}
