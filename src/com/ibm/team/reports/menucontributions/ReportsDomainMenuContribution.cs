/*
 * Offers Create report and Refresh when exactly one reports domain wrapper is selected. Both items
 * pass the parent view, cast to TreeView, to their commands.
 */
using com.ibm.team.foundation.ui.registry;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.reports.resources;
using com.ibm.team.reports.commands;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.util;

namespace com.ibm.team.reports.menucontributions
{
    public class ReportsDomainMenuContribution: MenuContribution
    {
        public ReportsDomainMenuContribution()
        {

        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Any other selection, including several domains, leaves result unchanged.
            if (selection != null && selection.Count == 1 && selection.AreAllOfType(typeof(ReportsDomainWrapper)))
            {
                var parent = selection.SelectedElements[0];

                ContributedMenuItem item = null;

                item = new ContributedMenuItem();
                item.SnapsToDevicePixels = true;
                item.Command = ReportsUICommands.CreateReport;
                // The as cast gives null when the parent view is not a TreeView, and that null is
                // passed on to the command.
                item.CommandParameter = selection.ParentView as TreeView;
                item.Header = ReportsUIResources.CreateReport_Menu;
                item.CommandBindings.Add(ReportsUICommandHandlers.CreateNewReportCommandBinding());
                item.MenuGroup = MenuGroup.CREATE;
                result.Add(item);

                item = new ContributedMenuItem();
                item.SnapsToDevicePixels = true;
                item.Command = ReportsUICommands.Refresh;
                item.CommandParameter = selection.ParentView as TreeView;
                item.Header = ReportsUIResources.Refresh_Menu;
                item.CommandBindings.Add(ReportsUICommandHandlers.CreateRefreshCommandBinding());
                // Refresh goes in the ITEM1 group with an icon, while Create report goes in the
                // CREATE group without one.
                item.MenuGroup = MenuGroup.ITEM1;
                item.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.REFRESH);
                result.Add(item);            
 
            }    
        }
    }
}
