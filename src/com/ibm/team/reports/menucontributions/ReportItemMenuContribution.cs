/*
 * Builds the context menu for a single selected report. Open and Copy URL are always offered. Set
 * as default, Rename and Delete are added only when the report's ViewHint is not UrlParam. Each
 * item carries its command, a binding made by ReportsUICommandHandlers, and a parameter that is
 * either the parent tree view or the report itself.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using System.Windows.Controls;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.reports.commands;
using com.ibm.team.reports.resources;
using com.ibm.team.reports.util;

namespace com.ibm.team.reports.menucontributions
{
    class ReportItemMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // An empty selection, a multiple selection or any element that is not a report adds no
            // items at all.
            if (selection != null && selection.Count == 1 && selection.AreAllOfType(typeof(ReportWrapper)))
            {
                ReportWrapper report = selection.SelectedElements[0] as ReportWrapper;
                ContributedMenuItem item = null;

                item = new ContributedMenuItem();
                item.SnapsToDevicePixels = true;
                // Commands that act on the tree's current selection get the TreeView as their
                // parameter. The as cast gives null when the parent view is another kind of
                // control.
                item.Command = ReportsUICommands.OpenReport;
                item.CommandParameter = selection.ParentView as TreeView;
                item.Header = ReportsUIResources.Open_Menu;
                item.CommandBindings.Add(ReportsUICommandHandlers.CreateOpenReportCommandBinding());
                item.MenuGroup = MenuGroup.OPEN;
                result.Add(item);

                // Reports whose ViewHint is UrlParam get only Open and Copy URL.
                if (report.ViewHint != WrapperViewContext.UrlParam)
                {
                    item = new ContributedMenuItem();
                    item.SnapsToDevicePixels = true;
                    item.Command = ReportsUICommands.SetReportAsDefault;
                    item.CommandParameter = report;
                    item.Header = ReportsUIResources.SetDefaultReport_Menu;
                    item.CommandBindings.Add(ReportsUICommandHandlers.CreateSetDefaultReportCommandBinding());                    
                    item.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.DEFAULT_REPORT);
                    item.MenuGroup = MenuGroup.ADD;
                    // The three ADD-group items get Relevance values of 110, 100 and 80: Set as
                    // default, Rename and Delete.
                    item.Relevance = 110;
                    result.Add(item);

                    item = new ContributedMenuItem();
                    item.SnapsToDevicePixels = true;
                    item.Command = ReportsUICommands.RenameReport;
                    item.CommandParameter = selection.ParentView as TreeView;
                    item.Header = ReportsUIResources.RenameReport_Menu;
                    item.CommandBindings.Add(ReportsUICommandHandlers.CreateRenameReportCommandBinding());
                    item.MenuGroup = MenuGroup.ADD;
                    item.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.RENAME);
                    item.Relevance = 100;
                    result.Add(item);

                    item = new ContributedMenuItem();
                    item.SnapsToDevicePixels = true;
                    item.Command = ReportsUICommands.DeleteReport;
                    item.CommandParameter = selection.ParentView as TreeView;
                    item.Header = ReportsUIResources.DeleteReport_Menu;
                    item.CommandBindings.Add(ReportsUICommandHandlers.CreateDeleteReportCommandBinding());
                    item.Icon = ReportsImageCollection.GetImage(ReportsImageCollection.DELETE);
                    item.MenuGroup = MenuGroup.ADD;
                    item.Relevance = 80;
                    result.Add(item);

                }

                item = new ContributedMenuItem();
                item.SnapsToDevicePixels = true;
                item.Command = ReportsUICommands.CopyURL;
                // Set as default and Copy URL get the report wrapper itself as their parameter,
                // not the tree view.
                item.CommandParameter = report;
                item.Header = ReportsUIResources.CopyURL_Menu;
                item.CommandBindings.Add(ReportsUICommandHandlers.CreateCopyURLCommandBinding());
                item.MenuGroup = MenuGroup.ITEM1;
                result.Add(item);
            }
        }
    }
}
