/*
 * Holds WPF RoutedUICommand objects and the name strings they use, all static and created during
 * type initialization with ChangeSetExplorerCommands as owner type. The RoutedUICommand
 * constructor takes text, then name, then owner. In the first groups the text is a shared label
 * and the name comes from a string field. In the last group the string field supplies the text and
 * a literal supplies the name.
 */
using System;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.commands
{
    public class ChangeSetExplorerCommands
    {
        /// <summary>
        /// All members are static, so an instance carries no state of its own.
        /// </summary>
        public ChangeSetExplorerCommands() { }

        /// <summary>
        /// The string fields come before the commands because static initializers run in textual
        /// order; moved below the commands, they would still be null when the commands are built.
        /// </summary>
        public static String OpenChangeSetCommand = "OpenChangeSetCommand";
        /// <summary>
        /// Holds the same string as PendingChangesCommandNames.AssociateWorkItem, and
        /// RemoveWorkItemCommand likewise matches PendingChangesCommandNames.RemoveWorkItem.
        /// </summary>
        public static String AssociateWorkItemCommand = "AssociateWorkItem";
        public static String RemoveWorkItemCommand = "RemoveWorkItem";

        public static String CompareWithRepositoryOrStreamCommand = "CompareWithOtherRepositoryOrStream";
        public static String CompareWithBaselineCommand = "CompareWithBaseline";
        public static String CompareWithCurrentBaselineCommand = "CompareWithCurrentBaseline";
        public static String CompareWithPreviousBaselineCommand = "CompareWithPreviousBaseline";
        public static String CompareWithSnapshotCommand = "CompareWithSnapshot";

        public static String OpenInCompareEditorCommand = "OpenInCompareEditor";
        public static String OpenInExternalCompareToolCommand = "OpenInExternalCompareTool";
        public static String ChangeAccessControlCommand = "ChangeAccessControl";
        public static String ExpandChildrenCommand = "ExpandChildren";

        /// <summary>
        /// The text is "ChangeSets" and the name is "OpenChangeSetCommand"; every command in this
        /// group and the next shares that text.
        /// </summary>
        public static RoutedUICommand ShowInChangeSetView = new RoutedUICommand("ChangeSets", OpenChangeSetCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand AssociateWorkItem = new RoutedUICommand("ChangeSets", AssociateWorkItemCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand RemoveWorkItem = new RoutedUICommand("ChangeSets", RemoveWorkItemCommand, typeof(ChangeSetExplorerCommands));

        public static RoutedUICommand CompareWithRepositoryOrStream = new RoutedUICommand("ChangeSets", CompareWithRepositoryOrStreamCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand CompareWithBaseline = new RoutedUICommand("ChangeSets", CompareWithBaselineCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand CompareWithCurrentBaseline = new RoutedUICommand("ChangeSets", CompareWithCurrentBaselineCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand CompareWithPreviousBaseline = new RoutedUICommand("ChangeSets", CompareWithPreviousBaselineCommand, typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand CompareWithSnapshot = new RoutedUICommand("ChangeSets", CompareWithSnapshotCommand, typeof(ChangeSetExplorerCommands));
        /// <summary>
        /// Has the same text and name as CompareWithSnapshot but is a separate object, and WPF
        /// command bindings match the instance, so each needs its own binding.
        /// </summary>
        public static RoutedUICommand Compare2Snapshots = new RoutedUICommand("ChangeSets", CompareWithSnapshotCommand, typeof(ChangeSetExplorerCommands));

        /// <summary>
        /// Here the name is a phrase with spaces, and from the next line on the text differs for
        /// each command.
        /// </summary>
        public static RoutedUICommand ShowChangeSetChanges = new RoutedUICommand("ChangeSets", "Show ChangeSet Changes", typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand RefreshView = new RoutedUICommand("RefreshChangeSetsView", "Refresh View", typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand ExpandToolBarButton = new RoutedUICommand("ExpandToChangeSets", "Expand View", typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand Collapse = new RoutedUICommand("CollapseAll", "Collapse View", typeof(ChangeSetExplorerCommands));

        /// <summary>
        /// The argument order is reversed compared with the groups above: the constant becomes the
        /// text, and an identical literal becomes the name.
        /// </summary>
        public static RoutedUICommand OpenInCompareEditor = new RoutedUICommand(OpenInCompareEditorCommand, "OpenInCompareEditor", typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand OpenInExternalCompareTool = new RoutedUICommand(OpenInExternalCompareToolCommand, "OpenInExternalCompareTool", typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand ChangeAccessControl = new RoutedUICommand(ChangeAccessControlCommand, "ChangeAccessControl", typeof(ChangeSetExplorerCommands));
        public static RoutedUICommand ExpandChildren = new RoutedUICommand(ExpandChildrenCommand, "ExpandChildren", typeof(ChangeSetExplorerCommands));
    }
}
