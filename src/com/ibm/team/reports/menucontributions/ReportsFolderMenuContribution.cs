/*
 * Builds the context menu for a single selected report folder. Refresh is always offered, and
 * Rename and Delete are offered only when the folder's Modifiable flag is set. Root folders
 * fetched by ReportsTreeViewDataProvider.GetReportSystemFolders have that flag cleared, so they
 * get only Refresh.
 */
using com.ibm.team.foundation.ui.registry;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.commands;
using com.ibm.team.reports.util;
using com.ibm.team.reports.resources;

namespace com.ibm.team.reports.menucontributions
{
    class ReportsFolderMenuContribution: MenuContribution
    {
        public ReportsFolderMenuContribution()
        {

        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection != null && selection.Count == 1 && selection.AreAllOfType(typeof(ReportsFolderWrapper)))
            {
                // AreAllOfType has already checked the element type before this direct cast.
                ReportsFolderWrapper folder = ((ReportsFolderWrapper)selection.SelectedElements[0]);
                ContributedMenuItem item = null;                
                // The data provider clears Modifiable on root folders. Subfolders keep the value
                // the client set.
                if (folder.Modifiable)
                {
                    item = new ContributedMenuItem();
                    item.SnapsToDevicePixels = true;
                    item.Command = ReportsUICommands.RenameFolder;
                    item.CommandParameter = selection.ParentView as TreeView;
                    // The folder items reuse the report menu's Rename and Delete headers, icons
                    // and Relevance values (100 and 80), but use folder-specific commands and
                    // bindings.
                    item.Header = ReportsUIResources.RenameReport_Menu;
                    item.CommandBindings.Add(ReportsUICommandHandlers.CreateRenameFolderCommandBinding());
                    item.MenuGroup = MenuGroup.ADD;
                    item.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.RENAME);
                    item.Relevance = 100;
                    result.Add(item);

                    item = new ContributedMenuItem();
                    item.SnapsToDevicePixels = true;
                    item.Command = ReportsUICommands.DeleteFolder;
                    item.CommandParameter = selection.ParentView as TreeView;
                    item.Header = ReportsUIResources.DeleteReport_Menu;
                    item.CommandBindings.Add(ReportsUICommandHandlers.CreateDeleteFolderCommandBinding());
                    item.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.DELETE);
                    item.MenuGroup = MenuGroup.ADD;
                    item.Relevance = 80;
                    result.Add(item);

                }

                item = new ContributedMenuItem();
                item.SnapsToDevicePixels = true;
                item.Command = ReportsUICommands.Refresh;
                // As in the domain menu, Refresh receives the tree view rather than the folder
                // wrapper.
                item.CommandParameter = selection.ParentView as TreeView;
                item.Header = ReportsUIResources.Refresh_Menu;
                item.CommandBindings.Add(ReportsUICommandHandlers.CreateRefreshCommandBinding());
                item.MenuGroup = MenuGroup.ITEM1;
                item.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.REFRESH);
                result.Add(item);   
 
            }    
        }
    }
}
