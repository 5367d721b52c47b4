using System;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.sandboxexplorer;

namespace com.ibm.team.explorer.scm.commands
{
    /// <summary>
    /// This class describes all of the base SCM commands provided by FileSystem.
    /// All of the commands defined in this class can be applied to any TreeItem within the Sandbox Explorer tree.
    /// </summary>
    public class FilesystemWinExplorerCommands
    {
        /// <summary>
        /// Command used to perform Remove Sandbox Action in the Sandbox View.
        /// </summary>
        private static RoutedUICommand removeSandbox = new RoutedUICommand(SandboxHistoryCommonConstants.REMOVE_SANDBOX_ACTION,
                                                             "RemoveSandboxWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform Open in Windows Explorer Action in the Sandbox View.
        /// </summary>
        private static RoutedUICommand openInWindowsExplorer = new RoutedUICommand(SandboxHistoryCommonConstants.OPEN_IN_WINDOWS_EXPLORER_ACTION,
                                                             "OpenInWinExplorerWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform Explore in Windows Explorer Action in the Sandbox View.
        /// </summary>
        private static RoutedUICommand exploreInWindowsExplorer = new RoutedUICommand(SandboxHistoryCommonConstants.EXPLORE_IN_WINDOWS_EXPLORER_ACTION,
                                                             "ExpInWinExplorerWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform Copy Location Action in the Sandbox View.
        /// </summary>
        private static RoutedUICommand copySandboxLocation = new RoutedUICommand(SandboxHistoryCommonConstants.COPY_SANDBOX_LOCATION_ACTION,
                                                             "CopySandboxLocationWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform Set Current Sandbox Action in the Sandbox View.
        /// </summary>
        private static RoutedUICommand setCurrentSandbox = new RoutedUICommand(SandboxHistoryCommonConstants.SET_CURRENT_SANDBOX_ACTION,
                                                             "SetCurrentSandboxWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform New Sandbox Action in the Sandbox View.
        /// </summary>
        private static RoutedUICommand newSandbox = new RoutedUICommand(SandboxHistoryCommonConstants.NEW_SANDBOX_ACTION,
                                                             "NewSandboxWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform Load Action in the Sandbox View.
        /// </summary>
        private static RoutedUICommand loadWorkspace = new RoutedUICommand(FilesystemWinExplorerConstants.LOAD_WORKSPACE_ACTION,
                                                             "LoadWorkspaceWinExp", typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform unload of a Stream, Baseline or Workspace component in the Sandbox View.
        /// </summary>
        private static RoutedUICommand unloadWorkspaceComponent = new RoutedUICommand(FilesystemWinExplorerConstants.UNLOAD_COMMAND_ACTION,
                                                             FilesystemWinExplorerConstants.UNLOAD_COMMAND_ACTION_NAME, typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform Reload Action in the Sandbox View.
        /// </summary>
        private static RoutedUICommand reloadWorkspace = new RoutedUICommand(FilesystemWinExplorerConstants.RELOAD_WORKSPACE_ACTION,
                                                             "ReloadWorkspaceWinExp", typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform Refresh Sandbox Action in the Sandbox View.
        /// </summary>
        private static RoutedUICommand refreshSandbox = new RoutedUICommand(FilesystemWinExplorerConstants.REFRESH_SANDBOX_ACTION,
                                                             "RefreshSandbox",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to perform Create Load Rule Action in the Sandbox/Components View.
        /// </summary>
        private static RoutedUICommand createLoadRule = new RoutedUICommand(FilesystemWinExplorerConstants.CREATE_LOAD_RULE_ACTION,
                                                             "CreateLoadRuleForSandbox",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to change the flow target.
        /// </summary>
        private static RoutedUICommand changeFlowTarget = new RoutedUICommand(FilesystemWinExplorerConstants.CHANGE_FLOW_TARGET_ACTION,
                                                             "ChangeFlowTargetWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to add a subcomponent for a given stream or workspace.
        /// </summary>
        private static RoutedUICommand addSubcomponent = new RoutedUICommand(FilesystemWinExplorerConstants.ADD_SUBCOMPONENT_ACTION,
                                                             "AddSubcomponentWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to remove a subcomponent for a given stream or workspace.
        /// </summary>
        private static RoutedUICommand removeSubcomponent = new RoutedUICommand(FilesystemWinExplorerConstants.REMOVE_SUBCOMPONENT_ACTION,
                                                             "RemoveSubcomponentWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// Command used to show pending changes editor.
        /// </summary>
        private static RoutedUICommand showPendingChanges = new RoutedUICommand(FilesystemWinExplorerConstants.SHOW_PENDING_CHANGES_ACTION,
                                                             "ShowPendingChangesWinExp",
                                                             typeof(FilesystemWinExplorerCommands));

        /// <summary>
        /// RemoveSandbox Command.
        /// </summary>
        public static RoutedUICommand RemoveSandbox
        {
            // Handlers bind against this one shared instance, so a CommandBinding only fires for
            // menu items that use this same object; a second RoutedUICommand with the same name
            // would not match.
            get
            {
                // The first argument is the display text and the second is the command's name; the
                // owner type lets WPF tell apart commands that share a name.
                return removeSandbox;
            }  
        }

        /// <summary>
        /// OpenInWindowsExplorerCommand Command.
        /// </summary>
        public static RoutedUICommand OpenInWindowsExplorer
        {
            // Open and explore resolve the target folder the same way and differ only in the shell
            // action they run.
            get
            {
                return openInWindowsExplorer;
            }
        }

        /// <summary>
        /// ExploreInWindowsExplorer Command.
        /// </summary>
        public static RoutedUICommand ExploreInWindowsExplorer
        {
            get
            {
                return exploreInWindowsExplorer;
            }
        }

        /// <summary>
        /// CopySandboxLocation Command.
        /// </summary>
        public static RoutedUICommand CopySandboxLocation
        {
            get
            {
                return copySandboxLocation;
            }
        }

        /// <summary>
        /// SetCurrentSandbox Command.
        /// </summary>
        public static RoutedUICommand SetCurrentSandbox
        {
            get
            {
                return setCurrentSandbox;
            }
        }

        /// <summary>
        /// NewSandbox Command.
        /// </summary>
        public static RoutedUICommand NewSandbox
        {
            get
            {
                return newSandbox;
            }
        }

        /// <summary>
        /// LoadWorkspace Command.
        /// </summary>
        public static RoutedUICommand LoadWorkspace
        {
            // Load, unload and reload have commands here but no factory method in
            // FilesystemWinExplorerCommandHandlers, so binding them is left to other code.
            get
            {
                return loadWorkspace;
            }
        }

        /// <summary>
        /// UnloadWorkspaceComponent Command.
        /// </summary>
        public static RoutedUICommand UnloadWorkspaceComponent
        {
            // This command's name comes from a constant, not from a literal string like the
            // others.
            get
            {
                return unloadWorkspaceComponent;
            }
        }

        /// <summary>
        /// ReloadWorkspace Command.
        /// </summary>
        public static RoutedUICommand ReloadWorkspace
        {
            get
            {
                return reloadWorkspace;
            }
        }

        /// <summary>
        /// RefreshSandbox Command.
        /// </summary>
        public static RoutedUICommand RefreshSandbox
        {
            // Unlike most names here, this one has no WinExp suffix; a different command with the
            // same owner type must not reuse this name.
            get
            {
                return refreshSandbox;
            }
        }

        /// <summary>
        /// CreateLoadRule Command.
        /// </summary>
        public static RoutedUICommand CreateLoadRule
        {
            // Shared by the sandbox and components views, so a change here affects both.
            get { return createLoadRule; }
        }

        /// <summary>
        /// ChangeFlowTarget Command.
        /// </summary>
        public static RoutedUICommand ChangeFlowTarget
        {
            get
            {
                return changeFlowTarget;
            }
        }

        /// <summary>
        /// AddSubcomponent Command.
        /// </summary>
        public static RoutedUICommand AddSubcomponent
        {
            get
            {
                return addSubcomponent;
            }
        }

        /// <summary>
        /// RemoveSubcomponent Command.
        /// </summary>
        public static RoutedUICommand RemoveSubcomponent
        {
            get
            {
                return removeSubcomponent;
            }
        }

        /// <summary>
        /// ShowPendingChanges Command
        /// </summary>
        public static RoutedUICommand ShowPendingChanges
        {
            get
            {
                return showPendingChanges;
            }
        }
    }
}
