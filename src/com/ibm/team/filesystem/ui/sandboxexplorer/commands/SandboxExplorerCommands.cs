/*
 * Declares the routed commands that the sandbox explorer's menus and bindings refer to, one shared
 * static instance per action. Each command takes its display text from SandboxExplorerConstants, a
 * name and this class as owner type. WPF matches a CommandBinding to its command by instance, so a
 * menu item and its handler must use the same field.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer.commands
{
    using System.Windows.Input;

    public class SandboxExplorerCommands
    {
        /// <summary>
        /// The second argument is the command's Name. It is mostly a literal and does not always
        /// match the field name; for example OpenInWindowsExplorer is named OpenInWinExplorer, so
        /// search by the string itself.
        /// </summary>
        static public RoutedUICommand OpenProjectOrSolution = new RoutedUICommand(SandboxExplorerConstants.OPEN_SOLUTION_PROJECT_IN_SANDBOX_ACTION, "OpenSolutionOrProjecInSandbox", typeof(SandboxExplorerCommands));
        static public RoutedUICommand OpenInWindowsExplorer = new RoutedUICommand(SandboxExplorerConstants.OPEN_IN_WINDOWS_EXPLORER_ACTION, "OpenInWinExplorer", typeof(SandboxExplorerCommands));
        static public RoutedUICommand GenerateLoadRules = new RoutedUICommand(SandboxExplorerConstants.GENERATE_LOAD_RULES_ACTION, "GenerateLoadRules", typeof(SandboxExplorerCommands));
        static public RoutedUICommand Refresh = new RoutedUICommand(SandboxExplorerConstants.REFRESH_FILE_OR_FOLDER_ACTION, "RefreshFileOrFolder", typeof(SandboxExplorerCommands));
        /// <summary>
        /// Move, rename and the top-level move are separate command instances, so a handler bound
        /// to MoveInRepository does not run for MoveTopLevelInRepository.
        /// </summary>
        static public RoutedUICommand MoveInRepository = new RoutedUICommand(SandboxExplorerConstants.MOVE_IN_REPOSITORY_ACTION, "MoveSandboxFileOrFolder", typeof(SandboxExplorerCommands));
        static public RoutedUICommand RenameInRepository = new RoutedUICommand(SandboxExplorerConstants.RENAME_IN_REPOSITORY_ACTION, "RenameSandboxFileOrFolder", typeof(SandboxExplorerCommands));
        /// <summary>
        /// DeleteFromSandbox and DeleteFromRepository are distinct commands, named
        /// DeleteFromSandbox and DeleteSandboxFileOrFolder respectively, and each needs its own
        /// binding.
        /// </summary>
        static public RoutedUICommand DeleteFromSandbox = new RoutedUICommand(SandboxExplorerConstants.DELETE_FROM_SANDBOX_ACTION, "DeleteFromSandbox", typeof(SandboxExplorerCommands));
        static public RoutedUICommand MoveTopLevelInRepository = new RoutedUICommand(SandboxExplorerConstants.MOVE_TOP_LEVEL_IN_REPOSITORY_ACTION, "MoveTopLevelSandboxFileOrFolder", typeof(SandboxExplorerCommands));
        static public RoutedUICommand DeleteFromRepository = new RoutedUICommand(SandboxExplorerConstants.DELETE_FROM_REPOSITORY_ACTION, "DeleteSandboxFileOrFolder", typeof(SandboxExplorerCommands));
        static public RoutedUICommand ShareInRepository = new RoutedUICommand(SandboxExplorerConstants.SHARE_IN_REPOSITORY_ACTION, "ShareSandboxFileOrFolder", typeof(SandboxExplorerCommands));
        /// <summary>
        /// Lock and Unlock are separate commands, so enabling or handling one has no effect on the
        /// other.
        /// </summary>
        static public RoutedUICommand Lock = new RoutedUICommand(SandboxExplorerConstants.LOCK_ACTION, "LockSandboxItem", typeof(SandboxExplorerCommands));
        /// <summary>
        /// Here and for JazzProperties the name comes from a constant rather than a literal, so it
        /// is changed in SandboxExplorerConstants.
        /// </summary>
        static public RoutedUICommand DisconnectFromRepository = new RoutedUICommand(SandboxExplorerConstants.DISCONNECT_FROM_REPOSITORY_ACTION, SandboxExplorerConstants.DISCONNECT_FROM_REPOSITORY_ACTION_NAME, typeof(SandboxExplorerCommands));
        static public RoutedUICommand Unlock = new RoutedUICommand(SandboxExplorerConstants.UNLOCK_ACTION, "UnlockSandboxItem", typeof(SandboxExplorerCommands));
        /// <summary>
        /// From here on every name except JazzProperties' ends in SandboxItem, which keeps these
        /// item-level commands apart from the file-or-folder ones above.
        /// </summary>
        static public RoutedUICommand CheckIn = new RoutedUICommand(SandboxExplorerConstants.CHECK_IN_ACTION, "CheckInSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand Undo = new RoutedUICommand(SandboxExplorerConstants.UNDO_ACTION, "UndoSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand AddToIgnore = new RoutedUICommand(SandboxExplorerConstants.ADD_TO_IGNORE_ACTION, "AddToIgnoreSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand RemoveFromIgnore = new RoutedUICommand(SandboxExplorerConstants.REMOVE_FROM_IGNORE_ACTION, "RemoveFromIgnoreSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand JazzProperties = new RoutedUICommand(SandboxExplorerConstants.JAZZ_PROPERTIES_ACTION, SandboxExplorerConstants.JAZZ_PROPERTIES_ACTION_NAME, typeof(SandboxExplorerCommands));
        static public RoutedUICommand CompareWithPrevious = new RoutedUICommand(SandboxExplorerConstants.COMPARE_WITH_PREVIOUS_ACTION, "CompareWithPreviousSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand CompareWithRemote = new RoutedUICommand(SandboxExplorerConstants.COMPARE_WITH_REMOTE_ACTION, "CompareWithRemoteSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand Deliver = new RoutedUICommand(SandboxExplorerConstants.DELIVER_ACTION, "DeliverSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand Accept = new RoutedUICommand(SandboxExplorerConstants.ACCEPT_ACTION, "AcceptSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand OpenRelatedArtifactsLinkedToFile = new RoutedUICommand(SandboxExplorerConstants.OPEN_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION, "OpenRelatedArtifactsLinkedToFileSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand AddRelatedArtifactsToFile = new RoutedUICommand(SandboxExplorerConstants.ADD_RELATED_ARTIFACTS_TO_FILE_ACTION, "AddRelatedArtifactsToFileSandboxItem", typeof(SandboxExplorerCommands));
        static public RoutedUICommand RemoveRelatedArtifactsLinkedToFile = new RoutedUICommand(SandboxExplorerConstants.REMOVE_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION, "RemoveRelatedArtifactsLinkedToFileSandboxItem", typeof(SandboxExplorerCommands));
    }
}
