using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Sandbox history constants
    /// </summary>
    public class SandboxHistoryCommonConstants
    {
        /// <summary>
        /// Display texts, read once from the resources when the class is first used, so a culture
        /// change afterwards is not picked up.
        /// </summary>
        public static readonly string SET_CURRENT_SANDBOX_ACTION = FilesystemUILibraryResources.SANDBOX_SET_CURRENT_MENU;
        public static readonly string UNSET_CURRENT_SANDBOX_ACTION = FilesystemUILibraryResources.SANDBOX_UNSET_MENU;
        public static readonly string COPY_SANDBOX_LOCATION_ACTION = FilesystemUILibraryResources.SANDBOX_COPY_SANDBOX_LOCATION_MENU;
        public static readonly string OPEN_IN_WINDOWS_EXPLORER_ACTION = FilesystemUILibraryResources.SANDBOX_OPEN_IN_WIN_EXPLORER_MENU;
        public static readonly string OPEN_PROJECT_SOLUTION_ACTION = FilesystemUILibraryResources.OPEN_SOLUTION_PROJECT_MENU;
        public static readonly string EXPLORE_IN_WINDOWS_EXPLORER_ACTION = FilesystemUILibraryResources.SANDBOX_EXPLORE_IN_WIN_EXPLORER_MENU;
        public static readonly string REMOVE_SANDBOX_ACTION = FilesystemUILibraryResources.REMOVE_MENU;
        public static readonly string NEW_SANDBOX_ACTION = FilesystemUILibraryResources.NEW_SANDBOX_MENU;

        /// <summary>
        /// Set the sandbox that is identified by the sandbox context object as the active sandbox in the repositories explorer
        /// </summary>
        public const string SET_CURRENT_SANDBOX_ACTION_NAME = "SetCurrentSandbox";

        /// <summary>
        /// Unset the sandbox that is identified by the sandbox context object as the active sandbox in the repositories explorer
        /// </summary>
        public const string UNSET_CURRENT_SANDBOX_ACTION_NAME = "UnSetSandbox";

        /// <summary>
        /// Copy the sandbox location that is identified by the sandbox context object to the clip board
        /// </summary>
        public const string COPY_SANDBOX_LOCATION_ACTION_NAME = "CopySandboxLocation";

        /// <summary>
        /// Open the folder that contains all the files in the sandbox that is being identified by the sandbox context object in windows explorer
        /// </summary>
        public const string OPEN_IN_WINDOWS_EXPLORER_ACTION_NAME = "OpenInWinExplorer";

        /// <summary>
        /// Open the visual studio setup solution file for the project the item is associated sandbox context object in visual studio.
        /// </summary>
        public const string OPEN_PROJECT_SOLUTION_ACTION_NAME = "OpenProjectSolution";

        /// <summary>
        /// Open windows explorer to the item that is identified by the sandbox context object
        /// </summary>
        public const string EXPLORE_IN_WINDOWS_EXPLORER_ACTION_NAME = "ExploreInWinExplorer";

        /// <summary>
        /// Remove the sandbox that is identified by the sandbox context object
        /// </summary>
        public const string REMOVE_SANDBOX_ACTION_NAME = "RemoveSandbox";

        /// <summary>
        /// Create a new sandbox
        /// </summary>
        public const string NEW_SANDBOX_ACTION_NAME = "NewSandbox";
    }
}
