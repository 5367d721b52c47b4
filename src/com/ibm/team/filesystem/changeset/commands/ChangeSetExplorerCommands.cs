/*
 * Declares the routed UI commands that the change-set explorer's menu items and toolbar buttons
 * use, along with public string fields for the command names. Each RoutedUICommand is built once
 * in a static field initializer, with this class as its owner type. WPF command bindings match on
 * the command instance, so bindings and inputs must refer to these same field objects.
 */
using System;
using System.Windows.Input;

namespace com.ibm.team.filesystem.changeset.commands
{
    /// <summary>
    /// Each command copies its name string when the class initializes. Assigning a new value to one
    /// of the string fields later does not rename a command that has already been built.
    /// </summary>
    public class ChangeSetExplorerCommands
    {
      /// <summary>
      /// Constants
      /// </summary>
        
        public static String OpenChangeSetCommand = "OpenChangeSetCommand";
        /// <summary>
        /// Keep these strings above the commands that use them. Static field initializers run in
        /// textual order, so a command declared first would be built while its name field is still
        /// null.
        /// </summary>
        public static String AssociateWorkItemCommand = "AssociateWorkItem";
        public static String RemoveWorkItemCommand = "RemoveWorkItem";
        public static String CompareWithRepositoryOrStreamCommand = "CompareWithOtherRepositoryOrStream";
        public static String CompareWithBaselineCommand = "CompareWithBaseline";
        public static String CompareWithCurrentBaselineCommand = "CompareWithCurrentBaseline";
        public static String CompareWithPreviousBaselineCommand = "CompareWithPreviousBaseline";
        public static String CompareWithSnapshotCommand = "CompareWithSnapshot";

        public static String OpenInCompareEditorCommand = "OpenInCompareEditor";
        public static String ChangeAccessControlCommand = "ChangeAccessControl";
        public static String ExpandChildrenCommand = "ExpandChildren";

        //menuitems
        public static RoutedUICommand ShowInChangeSetView = new RoutedUICommand(
            "ChangeSets", OpenChangeSetCommand, typeof(ChangeSetExplorerCommands));
        /// <summary>
        /// In the menu-item group, the first constructor argument, the display Text, is
        /// "ChangeSets" for every command. The second argument, the Name, comes from the strings
        /// above.
        /// </summary>
        public static RoutedUICommand AssociateWorkItem = new RoutedUICommand("ChangeSets", AssociateWorkItemCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand RemoveWorkItem = new RoutedUICommand("ChangeSets", RemoveWorkItemCommand, typeof(ChangeSetExplorerCommands));

        public static RoutedUICommand CompareWithRepositoryOrStream =
            new RoutedUICommand("ChangeSets", CompareWithRepositoryOrStreamCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand CompareWithBaseline =
            new RoutedUICommand("ChangeSets", CompareWithBaselineCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand CompareWithCurrentBaseline =
            new RoutedUICommand("ChangeSets", CompareWithCurrentBaselineCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand CompareWithPreviousBaseline =
            new RoutedUICommand("ChangeSets", CompareWithPreviousBaselineCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand CompareWithSnapshot =
            new RoutedUICommand("ChangeSets", CompareWithSnapshotCommand, typeof(ChangeSetExplorerCommands));
        /// <summary>
        /// Compare2Snapshots reuses CompareWithSnapshot's name but is a separate instance. A
        /// binding for one of them does not handle the other.
        /// </summary>
        public static RoutedUICommand Compare2Snapshots = 
            new RoutedUICommand("ChangeSets", CompareWithSnapshotCommand, typeof(ChangeSetExplorerCommands));

        //toolbar buttons       
        public static RoutedUICommand ShowChangeSetChanges = new RoutedUICommand("ChangeSets", "Show ChangeSet Changes", typeof(ChangeSetExplorerCommands));
        /// <summary>
        /// In the toolbar group, the identifier-like string is passed as Text and the spaced phrase
        /// as Name.
        /// </summary>
        public static RoutedUICommand RefreshView = new RoutedUICommand("RefreshChangeSetsView", "Refresh View", typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand ExpandToolBarButton = new RoutedUICommand("ExpandToChangeSets", "Expand View", typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand Collapse = new RoutedUICommand("CollapseAll", "Collapse View", typeof(ChangeSetExplorerCommands));

        //new menuitems
        public static RoutedUICommand OpenInCompareEditor = new RoutedUICommand(OpenInCompareEditorCommand, "OpenInCompareEditor", typeof(ChangeSetExplorerCommands));

        /// <summary>
        /// As with OpenInCompareEditor above, the string constant is passed as Text and an equal
        /// literal as Name, so Text and Name are the same.
        /// </summary>
        public static RoutedUICommand ChangeAccessControl = new RoutedUICommand(ChangeAccessControlCommand, "ChangeAccessControl", typeof(ChangeSetExplorerCommands));

        public static RoutedUICommand ExpandChildren = new RoutedUICommand(ExpandChildrenCommand, "ExpandChildren", typeof(ChangeSetExplorerCommands));

    }
}
