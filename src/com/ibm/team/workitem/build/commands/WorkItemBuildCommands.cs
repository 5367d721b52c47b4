/*
 * Defines the three routed UI commands for build-related work item actions, each pairing localized
 * menu text with a command name; WorkItemBuildCommandHandler binds each one to its execute and
 * can-execute handlers.
 */
#region Using directives

using System.Windows;
using System.Windows.Input;
using com.ibm.team.workitem.ui.utils;

#endregion

namespace com.ibm.team.workitem.build.commands
{
    public class WorkItemBuildCommands
    {
        /// <summary>
        /// The first argument is the localized menu text; the second is the command name.
        /// </summary>
        public static RoutedUICommand ShowWorkItemsIncludeInBuild = new RoutedUICommand(WorkItemUIResourceUtil.WorkItemsIncludedInBuild, "WorkItemsIncludedInBuild", typeof(WorkItemBuildCommands));
        public static RoutedUICommand ShowWorkItemsReportedInBuild = new RoutedUICommand(WorkItemUIResourceUtil.WorkItemsAgainstTheBuild, "WorkItemsAgainstTheBuild", typeof(WorkItemBuildCommands));
        /// <summary>
        /// Bound with its own CanExecute check, which applies the same completed, non-personal
        /// build rule as the two show commands.
        /// </summary>
        public static RoutedUICommand AssociateWorkItem = new RoutedUICommand(WorkItemUIResourceUtil.AssociateWorkItem_Menu, "AssociateWorkItem", typeof(WorkItemBuildCommands));
    }
}
