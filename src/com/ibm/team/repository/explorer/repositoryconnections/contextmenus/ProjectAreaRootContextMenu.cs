using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.wizards;

namespace com.ibm.team.repository.explorer.repositoryconnections.contextmenus
{
    class ProjectAreaRootContextMenu
    {
        /// <summary>
        /// Builds the menu of the project areas root: connect to project areas, of a repository
        /// the wizard asks for.
        /// </summary>
        internal static void CreateProjetAreaRootContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu cm = new ContextMenu();

            MenuItem itemConnect = new MenuItem();
            itemConnect.Header = TeamArtifactsResources.CONNECT_TO_PROJECT_AREAS_MENU;
            itemConnect.Click += delegate(object sender, RoutedEventArgs args)
            {
                ProcessWizardLauncher.ConnectToProjectAreas(selectedTreeView);
            };
            cm.Items.Add(itemConnect);

            cm.IsOpen = true;
            cm.IsEnabled = true;
            e.Handled = true;
        }
    }
}
