using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Localized message texts of the filesystem client that the user interface shows: a
    /// workspace out of sync with its sandbox, and a conflict to resolve in Pending Changes. They
    /// are copied from the resources once, when the class is first touched.
    /// </summary>
    public class FilesystemClientCommonMessages
    {
        public static string OUT_OF_SYNC_WORKSPACE = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE;
        public static string OUT_OF_SYNC_WORKSPACE_Title = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_TITLE;
        public static string OUT_OF_SYNC_WORKSPACE_MessageId = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_MessageId;
        public static string OUT_OF_SYNC_WORKSPACE_UserAction = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_UserAction;
        public static string OUT_OF_SYNC_WORKSPACE_UserExplanation = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_UserExplanation;
        public static string OUT_OF_SYNC_WORKSPACE_USETAN = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_USETAN;
        public static string OUT_OF_SYNC_WORKSPACE_RELOAD_COMPONENT_INSTRUCTION = FilesystemClientResources.OUT_OF_SYNC_WORKSPACE_RELOAD_COMPONENT_INSTRUCTION;
        public static string USE_TAN_Instructions = FilesystemClientResources.USE_TAN_Instructions;

        public static string CONFLICT_STATE_USE_PC_VIEW = FilesystemClientResources.CONFLICT_STATE_USE_PC_VIEW;
        public static string CONFLICT_STATE_USE_PC_VIEW_Title = FilesystemClientResources.CONFLICTS;
        public static string CONFLICT_STATE_USE_PC_VIEW_MessageId = FilesystemClientResources.CONFLICT_STATE_USE_PC_VIEW_MessageId;
        public static string CONFLICT_STATE_USE_PC_VIEW_UserAction = FilesystemClientResources.CONFLICT_STATE_USE_PC_VIEW_UserAction;
        public static string CONFLICT_STATE_USE_PC_VIEW_UserExplanation = FilesystemClientResources.CONFLICT_STATE_USE_PC_VIEW_UserExplanation;
        /// <summary>
        /// In the basic mode of operation there is no Pending Changes view to go to: the user
        /// resolves from the menu instead.
        /// </summary>
        public static string CONFLICT_STATE_USE_UserAction_BASIC_MODE = FilesystemClientResources.CONFLICT_STATE_USE_Resolve_Menu_UserAction;
        public static string NAVIGATE_PC_VIEW_INSTRUCTION = FilesystemClientResources.USE_PC_VIEW_INSTRUCTIONS;
    }
}
