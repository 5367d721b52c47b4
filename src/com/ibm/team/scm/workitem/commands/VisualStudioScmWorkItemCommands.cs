/*
 * Holds one static WPF RoutedUICommand, LocateChangeSets, owned by this class, whose display text
 * comes from a work item UI resource string.
 */
using System.Windows.Input;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.commands
{
    class VisualStudioScmWorkItemCommands
    {
        public VisualStudioScmWorkItemCommands() { }
        public static  RoutedUICommand LocateChangeSets = new RoutedUICommand(WorkItemUIResourceUtil.LocateChangeSet_ContextMenu, "LocateChangeSets", typeof(VisualStudioScmWorkItemCommands));
    }
}
