/*
 * Pairs each UI action with two strings: a display label read from the localized string resources
 * and a fixed identifier that tells actions apart. The labels are static readonly, so each
 * resource lookup runs once, when the class is first used, and a later change of UI culture does
 * not reach them. The identifiers are literal strings, some const and some static readonly. A few
 * more constants hold versionable type and content status values, and some resource strings stand
 * alone as messages, menu text or button text.
 */
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Has only static members and no methods, so everything it offers is read through the class
    /// name.
    /// </summary>
    public class SCMUIConstants
    {
        /// <summary>
        /// Being const, this identifier is copied into every assembly that uses it at compile time,
        /// so changing it means rebuilding those callers; the static readonly identifiers are read
        /// at run time instead.
        /// </summary>
        public const string MWROOT_NEWREPOSITORY_WORKSPACE_ACTION_NAME = "NewRepositoryWorkspace";
        /// <summary>
        /// Read from the resources when the type initializer runs; if any of these lookups throws,
        /// the whole class fails to initialize and none of its static readonly fields can be read.
        /// </summary>
        public static readonly string MWROOT_NEWREPOSITORY_WORKSPACE_ACTION = SCMUILibraryResources.SCMUIConstants_new_repo_label;

        public static readonly string RENAME_WORKSPACE_ACTION = SCMUILibraryResources.SCMUIConstants_rename_workspace_label;
        public static readonly string RENAME_WORKSPACE_ACTION_NAME = "RenameWorkspace";

        public static readonly string RENAME_STREAM_ACTION = SCMUILibraryResources.SCMUIConstants_rename_workspace_label;
        public static readonly string RENAME_STREAM_ACTION_NAME = "RenameStream";

        public static readonly string OPEN_SNAPSHOT_ACTION = SCMUILibraryResources.SCMUIConstants_open_snapshot_label;
        public static readonly string OPEN_SNAPSHOT_ACTION_NAME = "OpenSnapshot";

        public static readonly string OPEN_WORKSPACE_ACTION = SCMUILibraryResources.SCMUIConstants_open_workspace_label;
        public static readonly string OPEN_WORKSPACE_ACTION_NAME = "OpenWorkspace";

        public static readonly string COPY_URL_ACTION = SCMUILibraryResources.COPY_URL;
        public static readonly string COPY_URL_ACTION_NAME = "CopyUrl";

        /// <summary>
        /// Stream, workspace and component deletion all show this same label, so menus or handlers
        /// must use the name fields, not the labels, to tell them apart.
        /// </summary>
        public static readonly string DELETE_STREAM_ACTION = SCMUILibraryResources.SCMUIConstants_delete_label;
        public static readonly string DELETE_STREAM_ACTION_NAME = "DeleteStream";

        /// <summary>
        /// The lock and unlock labels are shared by the stream and component actions, while
        /// separate hierarchy labels cover the component hierarchy variants.
        /// </summary>
        public static readonly string LOCK_STREAM_ACTION = SCMUILibraryResources.SCMUIConstants_lock_label;
        public static readonly string LOCK_STREAM_ACTION_NAME = "LockStream";

        public static readonly string UNLOCK_STREAM_ACTION = SCMUILibraryResources.SCMUIConstants_unlock_label;
        public static readonly string UNLOCK_STREAM_ACTION_NAME = "UnlockStream";

        public static readonly string LOCK_COMPONENT_ACTION = SCMUILibraryResources.SCMUIConstants_lock_label;
        public static readonly string LOCK_COMPONENT_ACTION_NAME = "LockComponent";
        
        public static readonly string UNLOCK_COMPONENT_ACTION = SCMUILibraryResources.SCMUIConstants_unlock_label;
        public static readonly string UNLOCK_COMPONENT_ACTION_NAME = "UnlockComponent";
        
        public static readonly string LOCK_COMPONENT_HIERARCHY_ACTION = SCMUILibraryResources.SCMUIConstants_lock_hierarchy_label;
        public static readonly string LOCK_COMPONENT_HIERARCHY_ACTION_NAME = "LockComponentHierarchy";

        public static readonly string UNLOCK_COMPONENT_HIERARCHY_ACTION = SCMUILibraryResources.SCMUIConstants_unlock_hierarchy_label;
        public static readonly string UNLOCK_COMPONENT_HIERARCHY_ACTION_NAME = "UnlockComponentHierarchy";

        /// <summary>
        /// One track label serves stream, workspace and pending-changes tracking alike.
        /// </summary>
        public static readonly string TRACK_STREAM_ACTION = SCMUILibraryResources.SCMUIConstants_track_label;
        public static readonly string TRACK_STREAM_ACTION_NAME = "TrackStream";

        public static readonly string TRACK_WORKSPACE_ACTION = SCMUILibraryResources.SCMUIConstants_track_label;
        public static readonly string TRACK_WORKSPACE_ACTION_NAME = "TrackWorkspace";

        public static readonly string TRACK_IN_PENDING_CHANGES_ACTION = SCMUILibraryResources.SCMUIConstants_track_label;
        public static readonly string TRACK_IN_PENDING_CHANGES_ACTION_NAME = "TrackStream";

        public static readonly string NEW_COMPONENT_ACTION = SCMUILibraryResources.SCMUIConstants_new_component_label;
        public const string NEW_COMPONENT_ACTION_NAME = "NewComponent";

        public static readonly string ADD_COMPONENT_ACTION = SCMUILibraryResources.SCMUIConstants_add_component_label;
        public const string ADD_COMPONENT_ACTION_NAME = "AddComponent";

        public static readonly string NEW_STREAM_ACTION = SCMUILibraryResources.SCMUIConstants_new_stream_label;
        public const string NEW_STREAM_ACTION_NAME = "NewStream";

        public static readonly string DUPLICATE_STREAM_ACTION = SCMUILibraryResources.SCMUIConstants_duplicate_stream_label;
        public const string DUPLICATE_WORKSPACE_ACTION_NAME = "DuplicateWorkspace";

        public static readonly string DUPLICATE_WORKSPACE_ACTION = SCMUILibraryResources.SCMUIConstants_duplicate_workspace_label;
        public const string DUPLICATE_STREAM_ACTION_NAME = "DuplicateStream";
        
        public static readonly string REFRESH_STREAM_ACTION = SCMUILibraryResources.SCMUIConstants_refresh_stream_label;
        public const string REFRESH_STREAM_ACTION_NAME = "RefreshStream";

        public static readonly string REFRESH_STREAMS_ACTION = SCMUILibraryResources.SCMUIConstants_refresh_streams_label;
        public const string REFRESH_STREAMS_ACTION_NAME = "RefreshStreams";

        public static readonly string REFRESH_WORKSPACE_ACTION = SCMUILibraryResources.SCMUIConstants_refresh_workspace_label;
        public const string REFRESH_WORKSPACE_ACTION_NAME = "RefreshWorkspace";
        
        public static readonly string DELETE_WORKSPACE_ACTION = SCMUILibraryResources.SCMUIConstants_delete_label;
        public const string DELETE_WORKSPACE_ACTION_NAME = "DeleteWorkspace";

        public static readonly string REFRESH_WORKSPACES_ACTION = SCMUILibraryResources.SCMUIConstants_refresh_workspaces_label;
        public const string REFRESH_WORKSPACES_ACTION_NAME = "RefreshWorkspaces";

        public static readonly string REFRESH_WORKSPACE_GROUPS_ACTION = SCMUILibraryResources.SCMUIConstants_refresh_workspace_groups_label;
        public const string REFRESH_WORKSPACE_GROUPS_ACTION_NAME = "RefreshWorkspaceGroups";

        public static readonly string DELETE_COMPONENT_ACTION = SCMUILibraryResources.SCMUIConstants_delete_label;
        public const string DELETE_COMPONENT_ACTION_NAME = "DeleteComponent";

        public static readonly string RENAME_COMPONENT_ACTION = SCMUILibraryResources.SCMUIConstants_rename_label;
        public const string RENAME_COMPONENT_ACTION_NAME = "RenameComponent";

        public static readonly string GRAPHICAL_BASELINE_ACTION = SCMUILibraryResources.SCMUIConstants_graphical_baseline_label;
        public const string GRAPHICAL_BASELINE_ACTION_NAME = "BaselineDiagram";

        public static readonly string CHANGE_COMPONENT_OWNER_ACTION = SCMUILibraryResources.SCMUIConstants_change_component_owner_label;
        public const string CHANGE_COMPONENT_OWNER_ACTION_NAME = "ChangeComponentOwner";

        public static readonly string CHANGE_COMPONENT_ACCESS_CONTROL_ACTION = SCMUILibraryResources.SCMUIConstants_change_component_acess_control_label;
        public const string CHANGE_COMPONENT_ACCESS_CONTROL_ACTION_NAME = "ChangeComponentAccessControl";

        public static readonly string CHANGE_ACCESS_CONTROL_ACTION = SCMUILibraryResources.SCMUIConstants_change_acess_control_label;
        public const string CHANGE_ACCESS_CONTROL_ACTION_NAME = "ChangeAccessControl";

        public static readonly string ANNOTATE_FILE_ACTION = SCMUILibraryResources.Title_Annotate;
        public static readonly string ANNOTATE_FILE_ACTION_NAME = "Annotate";

        public static readonly string NEW_BASELINE_ACTION = SCMUILibraryResources.SCMUIConstants_change_component_new_baseline_label;
        public static readonly string NEW_BASELINE_ACTION_NAME = "NewBaseline";

        public static readonly string LOCATE_CHANGESET_ACTION = SCMUILibraryResources.SCMUIConstants_Locate_Changeset;
        public static readonly string LOCATE_CHANGESET_ACTION_NAME="LocateChangeSet";

        /// <summary>
        /// These two are messages about the load rule file name, not action labels, and have no
        /// identifier partner.
        /// </summary>
        public static readonly string LOAD_RULE_FILE_NAME_MESSAGE = SCMUILibraryResources.Load_Rule_File_Name_Message;

        public static readonly string LOAD_RULE_FILE_NAME_EMPTY = SCMUILibraryResources.Load_Rule_File_Name_Empty;

        /// <summary>
        /// Lowercase type string for symbolic link items; the const two lines below holds the same
        /// value under another name, so a comparison against either gives the same result.
        /// </summary>
        public const string SYMBOLIC_LINK_VERSIONABLE_ITEM_TYPE = "symbolic_link";

        public const string VERSIONABLE_TYPE_SYMLINK_VALUE = "symbolic_link";
        /// <summary>
        /// Plain status strings for whether an item's content was deleted or is present; being
        /// const, callers compare against compiled-in copies.
        /// </summary>
        public const string CONTENT_DELETED_STATUS = "deleted";
        public const string CONTENT_PRESENT_STATUS = "present";

        /// <summary>
        /// Menu text and a detailed warning about symbolic links, taken from the resources in the
        /// same way as the labels.
        /// </summary>
        public static readonly string COMPARE_WITH_REMOTE_MENU = SCMUILibraryResources.CompareWithRemoteMenu;
        public static readonly string SYMBOLIC_LINK_DETAILED_WARNING_MESSAGE = SCMUILibraryResources.SymlinkWarningDetailedMessage;

        public static readonly string OPEN_COMPONENT_ACTION = SCMUILibraryResources.SCMUIConstants_open_workspace_label;
        public static readonly string OPEN_COMPONENT_ACTION_NAME = "OpenComponent";

        /// <summary>
        /// Button text for creating a repository connection; unlike the action labels it has no
        /// matching identifier field.
        /// </summary>
        public static readonly string CREATE_NEW_REPO_ACTION = SCMUILibraryResources.CREATE_REPOSITORY_CONNECTION_BUTTON;

        /// <summary>
        /// Label and identifier for creating a repository workspace rule, under the same MWROOT
        /// prefix as the new workspace pair at the top.
        /// </summary>
        public static readonly string MWROOT_CREATE_REPOSITORY_WORKSPACE_RULE_ACTION = SCMUILibraryResources.SCMUIConstants_create_repo_rule_label;
        public static readonly string MWROOT_CREATE_REPOSITORY_WORKSPACE_RULE_ACTION_NAME = "CreateRepositoryWorkspaceRule";
    }
}
