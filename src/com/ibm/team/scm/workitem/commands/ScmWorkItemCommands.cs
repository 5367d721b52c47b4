/*
 * Declares shared static routed UI commands for work item actions on change sets, so menus and
 * command bindings can refer to the same instances. Each command is built from display text, a
 * command name, and this class as its owner type. Most of the display text comes from the resource
 * helpers, while OpenWorkItem takes the literal below.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.commands
{
    public class ScmWorkItemCommands
    {
        #region Routed Commands
        /// <summary>
        /// Used as the display text of OpenWorkItem, so that command shows this literal string
        /// rather than a resource string.
        /// </summary>
        public static string SimpleOpenWorkItem = "SimpleOpenWorkItem";
        /// <summary>
        /// A RoutedUICommand for Opening Work Items.
        /// </summary>
        public static RoutedUICommand OpenWorkItems = new RoutedUICommand(WorkItemUIResourceUtil.OpenWorkItems, "OpenWorkItems", typeof(ScmWorkItemCommands));

        /// <summary>
        /// A RoutedUICommand for Quick Editing Work Items.
        /// </summary>
        public static RoutedUICommand QuickEditWorkItem = new RoutedUICommand(WorkItemUIResourceUtil.QuickEditWorkItem_Menu, "QuickEdit", typeof(ScmWorkItemCommands));

        /// <summary>
        /// A RoutedUICommand for associating a work item to a change set
        /// </summary>
        public static RoutedUICommand AssociateWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.AssociateWorkItem_Menu, "AssociateWorkItem", typeof(ScmWorkItemCommands));

        public static RoutedUICommand RemoveWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.ResolveWorkItemCommand_Menu, "RemoveWorkItem", typeof(ScmWorkItemCommands));
        public static RoutedUICommand ResolveWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.ResolveWorkItemCommand_Menu, "ResolveWorkItem", typeof(ScmWorkItemCommands));



        /// <summary>
        /// Unlike OpenWorkItems, this command's text is the SimpleOpenWorkItem field's value, read
        /// when the static fields are initialized in declaration order.
        /// </summary>
        public static RoutedUICommand OpenWorkItem = new RoutedUICommand(SimpleOpenWorkItem, "OpenWorkItem", typeof(ScmWorkItemCommands));

        public static RoutedUICommand DeliverAndResolveWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.DeliverAndResolveWorkItem_Menu, "DeliverAndResolveWorkItem", typeof(ScmWorkItemCommands));

        public static RoutedUICommand SubmitChangeSetForReview = new RoutedUICommand(FilesystemUIResourceUtil.SubmitForReviewCommand_Menu, "SubmitChangeSetForReview", typeof(ScmWorkItemCommands));

        public static RoutedUICommand CheckInAndAssociateWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu, "CheckInAndAssociateWorkItem", typeof(ScmWorkItemCommands));

        #endregion
    }
}
