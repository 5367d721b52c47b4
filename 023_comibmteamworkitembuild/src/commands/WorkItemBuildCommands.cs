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
        /// The first argument is the command name; the second is the localized menu text.
        /// </summary>
        public static RoutedUICommand ShowWorkItemsIncludeInBuild = new RoutedUICommand("WorkItemsIncludedInBuild", WorkItemUIResourceUtil.WorkItemsIncludedInBuild, typeof(WorkItemBuildCommands));
        public static RoutedUICommand ShowWorkItemsReportedInBuild = new RoutedUICommand("WorkItemsAgainstTheBuild", WorkItemUIResourceUtil.WorkItemsAgainstTheBuild, typeof(WorkItemBuildCommands));
        public static RoutedUICommand AssociateWorkItem = new RoutedUICommand("AssociateWorkItem", WorkItemUIResourceUtil.AssociateWorkItem_Menu, typeof(WorkItemBuildCommands));
    }
}
