/*
 * Offers the project area commands and shows them on request. ExportContributorWrapper wraps every
 * selected tree item as a ProjectAreaWrapper, built from the connection's repository URI, the
 * area's item id and the working copy. It passes the list to ContextMenuHelper to fill a new,
 * opened menu. CreateMenuItems adds its items only when every selected element is such a wrapper.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    /// <summary>
    /// Contributes open in the web UI, log in, log off, refresh and disconnect for the selected
    /// project areas. The handlers read the selection from the tree view, which every item passes
    /// as its command parameter.
    /// </summary>
    class ProjectAreaContextMenu : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A selection that mixes project areas with other elements gets no items, and the cast
            // of the first element below relies on this check.
            if (!selection.AreAllOfType(typeof(ProjectAreaWrapper))) return;

            object treeView = selection.ParentView;
            // Only the first selected project area supplies the user name in the log on label.
            // With no working copy, the label is formatted with an empty name.
            ProjectAreaWorkingCopy first = ((ProjectAreaWrapper)selection.SelectedElements[0]).PaCopy;
            string userName = (first != null) ? first.Parent.ConnectionInfo.UserName : string.Empty;

            // Only the open binding is made with the parent view; the others are made without
            // arguments. Relevance runs from 200 for open down to 10 for disconnect.
            ContributedMenuItem itemOpen = CreateItem(TeamArtifactCommands.OpenWebUIForProject, ProjectAreaCommandHandlers.CreateOpenWebUICommandBinding(selection.ParentView),
                TeamArtifactsResources.OpenWebUIForProject_Menu, treeView, MenuGroup.NAVIGATE, 200);
            itemOpen.Icon = ProcessImageCollection.GetImage("projectarea_obj.gif");
            result.Add(itemOpen);
            result.Add(CreateItem(TeamArtifactCommands.ProjectAreaLogOn, ProjectAreaCommandHandlers.CreateProjectAreaLogonCommandBinding(),
                string.Format(TeamArtifactsResources.LOGON_MENU, userName),
                treeView, MenuGroup.OPEN, 100));
            result.Add(CreateItem(TeamArtifactCommands.ProjectAreaLogOff, ProjectAreaCommandHandlers.CreateProjectAreaLogOffCommandBinding(),
                TeamArtifactsResources.LOGOFF_MENU, treeView, MenuGroup.OPEN, 90));
            ContributedMenuItem itemRefresh = CreateItem(TeamArtifactCommands.ProjectAreaRefresh, ProjectAreaCommandHandlers.CreateProjectAreaRefreshCommandBinding(),
                TeamArtifactsResources.REFRESH_MENU, treeView, MenuGroup.EDIT, 20);
            itemRefresh.Icon = ProcessImageCollection.GetImage("refresh_co.gif");
            result.Add(itemRefresh);
            result.Add(CreateItem(TeamArtifactCommands.ProjectAreaDisconnect, ProjectAreaCommandHandlers.CreateProjectAreaDisconnectCommandBinding(),
                TeamArtifactsResources.DISCONNECT_MENU, treeView, MenuGroup.EDIT, 10));
        }

        /// <summary>
        /// Fills the fields shared by every item. Callers that need an icon set it on the returned
        /// item.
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
        /// Shows the contributed menu of the selected project areas, each wrapped in a
        /// ProjectAreaWrapper.
        /// </summary>
        internal static void ExportContributorWrapper(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            e.Handled = true;
            List<ProjectAreaWrapper> projectAreas = new List<ProjectAreaWrapper>();
            foreach (object selectedItem in selectedTreeView.GetSelectedItems())
            {
                TATreeItem treeItem = selectedItem as TATreeItem;
                ProjectAreaWorkingCopy projectArea = (treeItem != null) ? treeItem.Handle as ProjectAreaWorkingCopy : null;
                // A single selected item that is not a project area, or that has no DTO, ends the
                // method. A mixed selection therefore shows no menu at all, and e.Handled is
                // already set.
                if (projectArea == null || projectArea.DTO == null) return;
                projectAreas.Add(new ProjectAreaWrapper(projectArea.Parent.ConnectionInfo.RepositoryURI, projectArea.DTO.ItemId, projectArea));
            }
            // An empty selection also shows nothing.
            if (projectAreas.Count == 0) return;

            ContextMenu cm = new ContextMenu();
            cm.IsOpen = true;
            cm.IsEnabled = true;
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, projectAreas), cm);
        }
    }
}
