/*
 * Declares the string names of the explorer's component, baseline, URL-copy and workspace actions,
 * each a fixed value ending in "WinExp".
 */
namespace com.ibm.team.explorer.scm
{
    class ScmWinExplorerConstants
    {
        /// <summary>
        /// A static readonly value is read at run time, but a const value below is copied into each
        /// caller at compile time, so changing a const needs its callers rebuilt.
        /// </summary>
        static public readonly string NEW_COMPONENT_ACTION_NAME = "NewComponentWinExp";
        static public readonly string ADD_COMPONENT_ACTION_NAME = "AddComponentWinExp";
        static public readonly string COPY_URL_ACTION_NAME = "CopyUrlWinExp";
		static public readonly string NEW_BASELINE_ACTION_NAME = "NewBaselineWinExp";
		public const string MWROOT_NEWREPOSITORY_WORKSPACE_ACTION_NAME = "NewRepositoryWorkspaceWinExp";
		public const string MWROOT_CREATE_REPOSITORY_WORKSPACE_RULE_ACTION_NAME = "CreateRepositoryWorkspaceRuleWinExp";
		public const string DELETE_WORKSPACE_ACTION_NAME = "DeleteWorkspaceWinExp";
        public const string REFRESH_WORKSPACE_ACTION_NAME = "RefreshWorkspaceWinExp";
        public const string REFRESH_WORKSPACES_ACTION_NAME = "RefreshWorkspacesWinExp";
        public const string REFRESH_WORKSPACE_GROUPS_ACTION_NAME = "RefreshWorkspaceGroupsWinExp";
        static public readonly string REMOVE_COMPONENT_ACTION_NAME = "RemoveComponentWinExp";
        public const string RENAME_COMPONENT_ACTION_NAME = "RenameComponentWinExp";
    }
}
