/*
 * Creates, once in the static constructor, the routed UI commands that the reports menus invoke
 * and that ReportsUICommandHandlers binds to handlers. Each command gets its menu text from
 * ReportsUIResources, a fixed command name, and this class as its owner type.
 */
using System.Windows.Input;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.reports.resources;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.reports.commands
{
    /// <summary>
    /// Commands for the reports.  This is required since option menus are WPF and the VS option menus are all Forms.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ReportsUICommands
    {
        /// <summary>
        /// The setters are private, so only the static constructor assigns these. That constructor
        /// runs before any of them is first read, so none is null when read.
        /// </summary>
        public static RoutedUICommand RenameReport { get; private set; }
        public static RoutedUICommand DeleteReport { get; private set; }
        public static RoutedUICommand SetReportAsDefault { get; private set; }
        public static RoutedUICommand CreateReport { get; private set; }
        public static RoutedUICommand CopyURL { get; private set; }
        public static RoutedUICommand OpenReport { get; private set; }
        public static RoutedUICommand Refresh { get; private set; }
        public static RoutedUICommand RenameFolder { get; private set; }
        public static RoutedUICommand DeleteFolder { get; private set; }

        static ReportsUICommands()
        {
            // The second argument is the command's fixed name, which stays the same whatever
            // language the menu text is in.
            ReportsUICommands.Refresh = new RoutedUICommand(ReportsUIResources.Refresh_Menu, "Refresh", typeof(ReportsUICommands));
            ReportsUICommands.OpenReport = new RoutedUICommand(ReportsUIResources.Open_Menu, "Open", typeof(ReportsUICommands));
            ReportsUICommands.CopyURL = new RoutedUICommand(ReportsUIResources.CopyURL_Menu, "CopyURL", typeof(ReportsUICommands));
            ReportsUICommands.CreateReport = new RoutedUICommand(ReportsUIResources.CreateReport_Menu, "CreateReport", typeof(ReportsUICommands));
            ReportsUICommands.RenameReport = new RoutedUICommand(ReportsUIResources.RenameReport, "RenameReport", typeof(ReportsUICommands));
            ReportsUICommands.DeleteReport = new RoutedUICommand(ReportsUIResources.DeleteReport, "DeleteReport", typeof(ReportsUICommands));
            ReportsUICommands.SetReportAsDefault = new RoutedUICommand(ReportsUIResources.SetDefaultReport, "SetReportAsDefault", typeof(ReportsUICommands));
            // The folder commands reuse the report rename and delete texts, so both kinds of item
            // show the same menu labels while routing to separate handlers.
            ReportsUICommands.RenameFolder = new RoutedUICommand(ReportsUIResources.RenameReport, "RenameFolder", typeof(ReportsUICommands));
            ReportsUICommands.DeleteFolder = new RoutedUICommand(ReportsUIResources.DeleteReport, "DeleteFolder", typeof(ReportsUICommands));
        }
    }
}
