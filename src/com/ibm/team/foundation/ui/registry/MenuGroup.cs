namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// The group a contributed menu item is placed in. Groups are ordered by their value, lowest
    /// first, and are set apart by separators named after the group. Names that differ only in
    /// spelling are aliases of one group.
    /// </summary>
    public enum MenuGroup
    {
        // Leading groups, shown first.
        FIRST,
        TOP,
        INITIAL,
        PRIMARY,
        ContextCommandsFirst1,
        SCOPED_CmdGroup_FIRST,
        Group1,
        GROUP_10,
        ITEM1,
        QUICK_ACCESS,
        DEFAULT,
        COMMON,
        NORMAL,
        NONE,

        // Creating things.
        New,
        NEW_ACTIVITIES,
        NEW_CONTENT,
        NEW_OR_REMOVE,
        CREATE,
        ADD,
        ADD_TO,
        ADDITIONS,

        // Opening and navigating.
        Open,
        OpenGroup,
        OPEN_WITH,
        OpenReveal,
        OpenChange,
        OpenItemGroup1,
        CopyOpen,
        VIEW_OPEN,
        LOCATION_OPEN,
        scm_OPEN_MENU,
        URL,
        NAVIGATE,
        WORKITEM_NAVIGATION,
        VIEWS,
        Explorer,

        // Editing.
        Edit,
        scm_EDIT,
        Modify,
        Copy,
        RENAME_ACTION,
        RENAME_CHANGESET_GROUP,
        CHANGE_GROUP,
        CHANGE_ACTIONS_GROUP,
        DELETE_ACTION,
        DELETE_GROUP,
        Delete,
        DALETE_EXTENSION,

        // Source control.
        Scm,
        SCM_ACTION,
        SCM_TOOLS,
        Sandbox,
        Local,
        Workspace,
        COMMIT_ACTION,
        PENDING_CHANGES_CHECKIN,
        REPO_WORKSPACE_PENDING_CHANGES,
        REPO_WORKSPACE_INCOMING_CHANGES,
        ACCEPT_FROM_STREAM_ITEM,
        SubmitChanges,
        CHANGES,
        CHANGE_SET,
        CHANGESET_MANAGEMENT,
        CHANGESET_LOCK_GROUP,
        Lock,
        Conflicts,
        OutOfSync,
        Update,
        Reload,
        BASELINE_GROUP,
        PortPropertyChange,
        CHANGE_SCOPE,
        CONTEXT_MANAGEMENT,
        WORKING_CONTEXT,
        ACTIONS_SHARING,
        Ignore,
        AdvancedFS,
        AdvancedRepo,
        EclipseFS,
        VERSION_CONTROL,

        // Comparing.
        Compare,
        CompareGroup,

        // Work items and related artifacts.
        WORKITEM,
        WORKITEM_MANAGEMENT,
        REPO_CSET_WI_ASSOCIATION,
        RelatedArtifacts,
        WorkItemLinks,
        MENU_GROUP_RELATED,
        MENU_GROUP_RESOLUTION,
        MENU_GROUP_STATUS,
        STATE,
        STATUS,
        WORKING_ITEM_B,

        // Team actions.
        TEAM,
        TEAM_CHOICES,
        Team_CheckinCheckoutActions,
        Team_Convert,
        Team_ScmMgmLocal,
        Team_ScmMgmServer,
        Team_Seperator1,

        // Further actions.
        IMPORT_EXPORT,
        Action,
        Actions,
        ITEM_ACTION,
        OPERATIONS,
        Commands,
        ContextCommands1,
        ContextCommands3,
        SECOND,
        SECONDARY,
        SECONDARY_OBJECTS,
        SECTION2,
        SECTION3,
        SECTION5,
        RIGHT_CLICK_SECOND,
        RIGHT_CLICK_THIRD,
        Manage,
        ITEMS_ACCESS,
        WORK_WITH,
        FOLDER,
        AddOn1,
        Slot_9,
        EXTENSIONS,
        ADVANCED,

        // Refreshing.
        Refresh,
        REFRESH_TOOLS,

        // Properties.
        Properties,

        // Trailing groups, shown last.
        Other,
        ZZ_ACTION_ITEMS,
        COMMANDS_END,
        GROUP_100,

        // Other spellings of the groups above.
        NEW = New,
        OPEN = Open,
        OPEN_GROUP = OpenGroup,
        EDIT = Edit,
        MODIFY = Modify,
        COPY = Copy,
        SCM = Scm,
        SANDBOX = Sandbox,
        COMPARE = Compare,
        PROPERTIES = Properties,
        GroupOther = Other
    }
}
