/*
 * Offers the repository connection commands and shows them on request. ExportContributorWrapper
 * wraps each selected tree item whose Handle is an ITeamRepository in a RepositoryWrapper and
 * passes the list to ContextMenuHelper to fill a new, opened menu. CreateMenuItems adds its six
 * items only when every selected element is a RepositoryWrapper, and each item carries the tree
 * view as its parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    /// <summary>
    /// Contributes log in, log off, connect to project areas, my user editor, delete and
    /// properties for the selected repository connections. The handlers read the selection from
    /// the tree view, which every item passes as its command parameter.
    /// </summary>
    class RepositoryConnectionContextMenu : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // With any other element in the selection no item is added, which also keeps the cast
            // below from yielding null.
            if (!selection.AreAllOfType(typeof(RepositoryWrapper))) return;

            RepositoryWrapper first = selection.SelectedElements[0] as RepositoryWrapper;
            object treeView = selection.ParentView;

            // The log on label names the user of the first selected connection only. Relevance
            // runs from 100 here down to 10 for properties.
            result.Add(CreateItem(TeamArtifactCommands.RepositoryLogOn, RepositoryCommandHandlers.CreateRepositoryLogonCommandBinding(),
                String.Format(TeamArtifactsResources.LOGON_MENU, first.Repository.ConnectionInfo.UserName), treeView, MenuGroup.OPEN, 100));
            result.Add(CreateItem(TeamArtifactCommands.RepositoryLogOff, RepositoryCommandHandlers.CreateRepositoryLogOffCommandBinding(),
                TeamArtifactsResources.LOGOFF_MENU, treeView, MenuGroup.OPEN, 90));
            result.Add(CreateItem(TeamArtifactCommands.ConnectToPAs, RepositoryCommandHandlers.CreateConnectToProjectAreasCommandBinding(),
                TeamArtifactsResources.CONNECT_TO_PROJECT_AREAS_MENU, treeView, MenuGroup.ADD, 80));
            result.Add(CreateItem(TeamArtifactCommands.OpenMyUserEditorInWebUI, RepositoryCommandHandlers.CreateMyUserEditorCommandBinding(),
                TeamArtifactsResources.OpenMyUserEditor_Menu, treeView, MenuGroup.NAVIGATE, 70));
            result.Add(CreateItem(TeamArtifactCommands.RepositoryDelete, RepositoryCommandHandlers.CreateRepositoryDeleteCommandBinding(),
                TeamArtifactsResources.DELETE_MENU, treeView, MenuGroup.EDIT, 20));
            result.Add(CreateItem(TeamArtifactCommands.RepositoryProperties, RepositoryCommandHandlers.CreateRepositoryPropertiesCommandBinding(),
                TeamArtifactsResources.PROPERTIES_MENU, treeView, MenuGroup.PROPERTIES, 10));
        }

        /// <summary>
        /// Fills every field of one item; none of the items in this menu gets an icon.
        /// </summary>
        private static ContributedMenuItem CreateItem(System.Windows.Input.RoutedUICommand command, System.Windows.Input.CommandBinding binding,
            string header, object treeView, MenuGroup group, int relevance)
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Command = command;
            item.CommandBindings.Add(binding);
            item.Header = header;
            item.CommandParameter = treeView;
            item.MenuGroup = group;
            item.Relevance = relevance;
            return item;
        }

        /// <summary>
        /// Shows the contributed menu of the selected repository connections, each wrapped in a
        /// RepositoryWrapper.
        /// </summary>
        internal static void ExportContributorWrapper(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Marked handled before the checks, so when they fail the default menu is suppressed
            // and no menu is shown.
            e.Handled = true;
            List<RepositoryWrapper> repositories = new List<RepositoryWrapper>();
            foreach (object selectedItem in selectedTreeView.GetSelectedItems())
            {
                TATreeItem treeItem = selectedItem as TATreeItem;
                ITeamRepository repository = (treeItem != null) ? treeItem.Handle as ITeamRepository : null;
                // A single selected item that is not a repository connection ends the method, so a
                // mixed selection shows no menu.
                if (repository == null) return;
                repositories.Add(new RepositoryWrapper(repository));
            }
            // An empty selection shows nothing.
            if (repositories.Count == 0) return;

            ContextMenu cm = new ContextMenu();
            cm.IsOpen = true;
            cm.IsEnabled = true;
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, repositories), cm);
        }
    }
}
