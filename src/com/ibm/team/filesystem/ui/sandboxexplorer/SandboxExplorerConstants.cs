/*
 * Gives each sandbox explorer action its display text from SandboxExplorerResources, and three of
 * the actions a fixed name besides. Because a label is read only once, a later change of the UI
 * culture does not reach it. The three names are the same in every language.
 */
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// The labels of the sandbox explorer actions, as the menus and routed commands show them, and
    /// the names of the actions that are looked up by name. Labels come from localized resources,
    /// so they are static readonly and resolved when the type is first used.
    /// </summary>
    public static class SandboxExplorerConstants
    {
        /// <summary>
        /// The fields are in alphabetical order of their names. Static initializers run in textual
        /// order, but no initializer here reads another field, so reordering is harmless.
        /// </summary>
        public static readonly string ACCEPT_ACTION = SandboxExplorerResources.ACCEPT_MENU;
        public static readonly string ADD_RELATED_ARTIFACTS_TO_FILE_ACTION = SandboxExplorerResources.AddRelatedArtifactsToFile;
        public static readonly string ADD_TO_IGNORE_ACTION = SandboxExplorerResources.ADD_TO_IGNORE_LIST_MENU;
        public static readonly string CHECK_IN_ACTION = SandboxExplorerResources.CHECK_IN_MENU;
        public static readonly string COMPARE_WITH_PREVIOUS_ACTION = SandboxExplorerResources.PREVIOUS_SUB_MENU;
        public static readonly string COMPARE_WITH_REMOTE_ACTION = SandboxExplorerResources.CompareWithRemote;
        public static readonly string CREATE_LOAD_RULE_ACTION = SandboxExplorerResources.CREATE_LOAD_RULE;
        /// <summary>
        /// Unlike the labels, this is a const: its literal is compiled into each calling assembly,
        /// so a new value takes effect there only after a rebuild.
        /// </summary>
        public const string CREATE_LOAD_RULE_ACTION_NAME = "CreateLoadRule";
        public static readonly string DELETE_FROM_REPOSITORY_ACTION = SandboxExplorerResources.DeleteFromRepository_Menu;
        public static readonly string DELETE_FROM_SANDBOX_ACTION = SandboxExplorerResources.DELETE_MENU;
        public static readonly string DELIVER_ACTION = SandboxExplorerResources.DELIVER_MENU;
        public static readonly string DISCONNECT_FROM_REPOSITORY_ACTION = SandboxExplorerResources.DISCONNECT_FROM_REPOSITORY_MENU;
        /// <summary>
        /// Lookups by name match this fixed text, while the menu shows
        /// DISCONNECT_FROM_REPOSITORY_ACTION; renaming one does not change the other.
        /// </summary>
        public const string DISCONNECT_FROM_REPOSITORY_ACTION_NAME = "DisconnectFromRepository";
        public static readonly string EXPLORE_CURRENT_SANDBOX_ACTION = SandboxExplorerResources.SANDBOX_EXPLORE_CURRENT_MENU;
        /// <summary>
        /// Takes the CREATE_LOAD_RULE_MENU resource, a different entry from the one
        /// CREATE_LOAD_RULE_ACTION reads, so the two texts can differ.
        /// </summary>
        public static readonly string GENERATE_LOAD_RULES_ACTION = SandboxExplorerResources.CREATE_LOAD_RULE_MENU;
        public static readonly string JAZZ_PROPERTIES_ACTION = SandboxExplorerResources.JAZZ_PROPERTIES_FROM_SANDBOX_MENU;
        /// <summary>
        /// This is the third and last const name; every other field in the class is a localized
        /// label.
        /// </summary>
        public const string JAZZ_PROPERTIES_ACTION_NAME = "JazzProperties";
        public static readonly string LOCK_ACTION = SandboxExplorerResources.Lock;
        public static readonly string MOVE_IN_REPOSITORY_ACTION = SandboxExplorerResources.MoveInRepository;
        public static readonly string MOVE_TOP_LEVEL_IN_REPOSITORY_ACTION = SandboxExplorerResources.MoveTopLevelInRepository;
        public static readonly string OPEN_IN_WINDOWS_EXPLORER_ACTION = SandboxExplorerResources.SANDBOX_OPEN_IN_WIN_EXPLORER_MENU;
        public static readonly string OPEN_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION = SandboxExplorerResources.OpenRelatedArtifactsLinkedToFile;
        public static readonly string OPEN_SOLUTION_PROJECT_IN_SANDBOX_ACTION = SandboxExplorerResources.OPEN_SOLUTION_PROJECT_MENU;
        public static readonly string REFRESH_FILE_OR_FOLDER_ACTION = SandboxExplorerResources.Refresh_Menu;
        public static readonly string REMOVE_FROM_IGNORE_ACTION = SandboxExplorerResources.REMOVE_FROM_IGNORE_LIST_MENU;
        public static readonly string REMOVE_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION = SandboxExplorerResources.RemoveRelatedArtifactsLinkedToFile;
        public static readonly string RENAME_IN_REPOSITORY_ACTION = SandboxExplorerResources.RenameInRepository;
        public static readonly string SHARE_IN_REPOSITORY_ACTION = SandboxExplorerResources.Share;
        public static readonly string UNDO_ACTION = SandboxExplorerResources.UNDO_MENU;
        /// <summary>
        /// Like LOCK_ACTION, this reads a resource named for the action itself rather than one with
        /// a menu suffix.
        /// </summary>
        public static readonly string UNLOCK_ACTION = SandboxExplorerResources.Unlock;
    }
}
