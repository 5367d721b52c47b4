using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client;
using System;
using System.Windows;

namespace com.ibm.team.explorer.scm {
    /// <summary>
    /// Constants for filesystem actions performed in the views
    /// </summary>
    internal class FilesystemWinExplorerConstants {
        /// <summary>
        /// The name of the set current sandbox action
        /// </summary>
        public const String SET_CURRENT_SANDBOX_ACTION_NAME = "SetCurrentSandboxWinExp";

        /// <summary>
        /// The name of the copy sandbox location action
        /// </summary>
        public const String COPY_SANDBOX_LOCATION_ACTION_NAME = "CopySandboxLocationWinExp";

        /// <summary>
        /// The name of the open in windows explorer action
        /// </summary>
        public const String OPEN_IN_WINDOWS_EXPLORER_ACTION_NAME = "OpenInWinExplorerWinExp";

        /// <summary>
        /// The name of the explore in windows explorer action
        /// </summary>
        public const String EXPLORE_IN_WINDOWS_EXPLORER_ACTION_NAME = "ExpInWinExplorerWinExp";

        /// <summary>
        /// The name of the remove sandbox action
        /// </summary>
        public const String REMOVE_SANDBOX_ACTION_NAME = "RemoveSandboxWinExp";

        /// <summary>
        /// The name of the new sandbox action
        /// </summary>
        public const String NEW_SANDBOX_ACTION_NAME = "NewSandboxWinExp";

        /// <summary>
        /// The name of the load workspace action
        /// </summary>
        public const String LOAD_WORKSPACE_ACTION_NAME = "LoadWorkspaceWinExp";

        /// <summary>
        /// The name of the reload workspace action
        /// </summary>
        public const String RELOAD_WORKSPACE_ACTION_NAME = "ReloadWorkspaceWinExp";

        /// <summary>
        /// The name of the refresh sandbox action
        /// </summary>
        public const String REFRESH_SANDBOX_ACTION_NAME = "RefreshSandbox";

        /// <summary>
        /// The name of the create load rule action
        /// </summary>
        public const String CREATE_LOAD_RULE_ACTION_NAME = "CreateLoadRuleForSandbox";

        /// <summary>
        /// The name of the change flow target action
        /// </summary>
        public const String CHANGE_FLOW_TARGET_ACTION_NAME = "ChangeFlowTargetWinExp";

        /// <summary>
        /// The name of the add subcomponent action
        /// </summary>
        public const String ADD_SUBCOMPONENT_ACTION_NAME = "AddSubcomponentWinExp";

        /// <summary>
        /// The name of the remove subcomponent action
        /// </summary>
        public const String REMOVE_SUBCOMPONENT_ACTION_NAME = "RemoveSubcomponentWinExp";

        /// <summary>
        /// The name of the show pending changes action
        /// </summary>
        public const String SHOW_PENDING_CHANGES_ACTION_NAME = "ShowPendingChangesWinExp";

        /// <summary>
        /// The label of the load workspace action
        /// </summary>
        public static String LOAD_WORKSPACE_ACTION = ScmTANContributions_WinExplorerResources.LOAD_WORKSPACE;

        /// <summary>
        /// The label of the reload workspace action
        /// </summary>
        public static String RELOAD_WORKSPACE_ACTION = ScmTANContributions_WinExplorerResources.RELOAD_MENU;

        /// <summary>
        /// The label of the unload command action
        /// </summary>
        public static String UNLOAD_COMMAND_ACTION = ScmTANContributions_WinExplorerResources.UnloadCommand;

        /// <summary>
        /// The name of the unload command action
        /// </summary>
        public static String UNLOAD_COMMAND_ACTION_NAME = "UnloadWinExp";

        /// <summary>
        /// The label of the refresh action
        /// </summary>
        public static String REFRESH_SANDBOX_ACTION = ScmTANContributions_WinExplorerResources.REFRESH_MENU;

        /// <summary>
        /// The label of the create load rule action
        /// </summary>
        public static String CREATE_LOAD_RULE_ACTION = ScmTANContributions_WinExplorerResources.CreateLoadRuleMenu;

        /// <summary>
        /// The label of the change flow target action
        /// </summary>
        public static String CHANGE_FLOW_TARGET_ACTION = ScmTANContributions_WinExplorerResources.CHANGE_FLOW_TARGET_MENU;

        /// <summary>
        /// The label of the add subcomponent action
        /// </summary>
        public static String ADD_SUBCOMPONENT_ACTION = ScmTANContributions_WinExplorerResources.AddSubcomponent;

        /// <summary>
        /// The label of the remove subcomponent action
        /// </summary>
        public static String REMOVE_SUBCOMPONENT_ACTION = ScmTANContributions_WinExplorerResources.RemoveAsSubcomponent;

        /// <summary>
        /// The label of the show pending changes action
        /// </summary>
        public static String SHOW_PENDING_CHANGES_ACTION = ScmTANContributions_WinExplorerResources.ShowPendingChanges;
    }
}
