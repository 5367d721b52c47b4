/*
 * Declares the routed commands as static readonly singletons, each built once when the class is
 * first used, with a display text, a name and this class as owner type. WPF matches a
 * CommandBinding to a routed command by instance, not by name or text, so every menu item and
 * binding must refer to these same fields. The texts are read once at type initialization from
 * SCMUIConstants or SCMUILibraryResources and stored in the command. A later change to those
 * sources does not alter a command that already exists.
 */
using com.ibm.team.scm.ui.resources;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.commands
{
    /// <summary>
    /// The routed commands of the source control menus and editors. Each command's text is the
    /// action label of SCMUIConstants and its name the action name, so a handler bound to a
    /// command can be told apart by name where several actions share a label.
    /// </summary>
    public static class SCMUILibraryCommands
    {
        /// <summary>
        /// Text and name come from a matching pair of constants; the field name follows the same
        /// wording, except where noted below.
        /// </summary>
        public static readonly RoutedUICommand NewRepositoryWorkspace = new RoutedUICommand(SCMUIConstants.MWROOT_NEWREPOSITORY_WORKSPACE_ACTION, SCMUIConstants.MWROOT_NEWREPOSITORY_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// The rename commands for workspace, stream and component are separate instances, so each
        /// needs its own binding even when one handler serves all three.
        /// </summary>
        public static readonly RoutedUICommand RenameWorkspace = new RoutedUICommand(SCMUIConstants.RENAME_WORKSPACE_ACTION, SCMUIConstants.RENAME_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand RenameStream = new RoutedUICommand(SCMUIConstants.RENAME_STREAM_ACTION, SCMUIConstants.RENAME_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// The open commands differ only by the kind of item; a handler bound to one does not
        /// receive the others.
        /// </summary>
        public static readonly RoutedUICommand OpenSnapshot = new RoutedUICommand(SCMUIConstants.OPEN_SNAPSHOT_ACTION, SCMUIConstants.OPEN_SNAPSHOT_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand OpenWorkspace = new RoutedUICommand(SCMUIConstants.OPEN_WORKSPACE_ACTION, SCMUIConstants.OPEN_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand OpenComponent = new RoutedUICommand(SCMUIConstants.OPEN_COMPONENT_ACTION, SCMUIConstants.OPEN_COMPONENT_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// Copying a URL has one command for every item kind, so its handler must work out the item
        /// from the command parameter or the selection.
        /// </summary>
        public static readonly RoutedUICommand CopyUrl = new RoutedUICommand(SCMUIConstants.COPY_URL_ACTION, SCMUIConstants.COPY_URL_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// DeleteStream, DeleteWorkspace and DeleteComponent are distinct instances with distinct
        /// names.
        /// </summary>
        public static readonly RoutedUICommand DeleteStream = new RoutedUICommand(SCMUIConstants.DELETE_STREAM_ACTION, SCMUIConstants.DELETE_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// Each lock command has its own unlock counterpart, and both need bindings for the menu
        /// items to be enabled.
        /// </summary>
        public static readonly RoutedUICommand LockStream = new RoutedUICommand(SCMUIConstants.LOCK_STREAM_ACTION, SCMUIConstants.LOCK_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand UnlockStream = new RoutedUICommand(SCMUIConstants.UNLOCK_STREAM_ACTION, SCMUIConstants.UNLOCK_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand LockComponent = new RoutedUICommand(SCMUIConstants.LOCK_COMPONENT_ACTION, SCMUIConstants.LOCK_COMPONENT_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand UnlockComponent = new RoutedUICommand(SCMUIConstants.UNLOCK_COMPONENT_ACTION, SCMUIConstants.UNLOCK_COMPONENT_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// The hierarchy variants are separate from LockComponent and UnlockComponent, so binding
        /// the single-component commands does not cover them.
        /// </summary>
        public static readonly RoutedUICommand LockComponentHierarchy = new RoutedUICommand(SCMUIConstants.LOCK_COMPONENT_HIERARCHY_ACTION, SCMUIConstants.LOCK_COMPONENT_HIERARCHY_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand UnlockComponentHierarchy = new RoutedUICommand(SCMUIConstants.UNLOCK_COMPONENT_HIERARCHY_ACTION, SCMUIConstants.UNLOCK_COMPONENT_HIERARCHY_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// The three track commands share no instance; TrackInPendingChanges is bound on its own.
        /// </summary>
        public static readonly RoutedUICommand TrackStream = new RoutedUICommand(SCMUIConstants.TRACK_STREAM_ACTION, SCMUIConstants.TRACK_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand TrackWorkspace = new RoutedUICommand(SCMUIConstants.TRACK_WORKSPACE_ACTION, SCMUIConstants.TRACK_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand TrackInPendingChanges = new RoutedUICommand(SCMUIConstants.TRACK_IN_PENDING_CHANGES_ACTION, SCMUIConstants.TRACK_IN_PENDING_CHANGES_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// The creation and duplication commands each carry their own constants; duplicating a
        /// stream and duplicating a workspace are different commands.
        /// </summary>
        public static readonly RoutedUICommand NewComponent = new RoutedUICommand(SCMUIConstants.NEW_COMPONENT_ACTION, SCMUIConstants.NEW_COMPONENT_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand NewStream = new RoutedUICommand(SCMUIConstants.NEW_STREAM_ACTION, SCMUIConstants.NEW_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand DuplicateStream = new RoutedUICommand(SCMUIConstants.DUPLICATE_STREAM_ACTION, SCMUIConstants.DUPLICATE_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand DuplicateWorkspace = new RoutedUICommand(SCMUIConstants.DUPLICATE_WORKSPACE_ACTION, SCMUIConstants.DUPLICATE_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// RefreshStream and RefreshStreams are different instances, so a binding for the singular
        /// command does not handle the plural one. The same holds for RefreshWorkspace and
        /// RefreshWorkspaces below.
        /// </summary>
        public static readonly RoutedUICommand RefreshStream = new RoutedUICommand(SCMUIConstants.REFRESH_STREAM_ACTION, SCMUIConstants.REFRESH_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand RefreshStreams = new RoutedUICommand(SCMUIConstants.REFRESH_STREAMS_ACTION, SCMUIConstants.REFRESH_STREAMS_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand RefreshWorkspace = new RoutedUICommand(SCMUIConstants.REFRESH_WORKSPACE_ACTION, SCMUIConstants.REFRESH_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand DeleteWorkspace = new RoutedUICommand(SCMUIConstants.DELETE_WORKSPACE_ACTION, SCMUIConstants.DELETE_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand RefreshWorkspaces = new RoutedUICommand(SCMUIConstants.REFRESH_WORKSPACES_ACTION, SCMUIConstants.REFRESH_WORKSPACES_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// Refreshing workspace groups has a command of its own, apart from the workspace refresh
        /// commands.
        /// </summary>
        public static readonly RoutedUICommand RefreshWorkspaceGroups = new RoutedUICommand(SCMUIConstants.REFRESH_WORKSPACE_GROUPS_ACTION, SCMUIConstants.REFRESH_WORKSPACE_GROUPS_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand DeleteComponent = new RoutedUICommand(SCMUIConstants.DELETE_COMPONENT_ACTION, SCMUIConstants.DELETE_COMPONENT_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand RenameComponent = new RoutedUICommand(SCMUIConstants.RENAME_COMPONENT_ACTION, SCMUIConstants.RENAME_COMPONENT_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// The text and name come from the graphical baseline constants, so code that identifies
        /// this command by name must use that name and not the field name.
        /// </summary>
        public static readonly RoutedUICommand ComponentHistory = new RoutedUICommand(SCMUIConstants.GRAPHICAL_BASELINE_ACTION, SCMUIConstants.GRAPHICAL_BASELINE_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand ChangeComponentOwner = new RoutedUICommand(SCMUIConstants.CHANGE_COMPONENT_OWNER_ACTION, SCMUIConstants.CHANGE_COMPONENT_OWNER_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// ChangeComponentAccessControl and ChangeAccessControl use separate constants and are
        /// separate instances, so a binding for one does not answer the other.
        /// </summary>
        public static readonly RoutedUICommand ChangeComponentAccessControl = new RoutedUICommand(SCMUIConstants.CHANGE_COMPONENT_ACCESS_CONTROL_ACTION, SCMUIConstants.CHANGE_COMPONENT_ACCESS_CONTROL_ACTION_NAME, typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand ChangeAccessControl = new RoutedUICommand(SCMUIConstants.CHANGE_ACCESS_CONTROL_ACTION, SCMUIConstants.CHANGE_ACCESS_CONTROL_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// The text and name come from the baseline constants rather than from constants named
        /// after the field.
        /// </summary>
        public static readonly RoutedUICommand NewComponentBaseline = new RoutedUICommand(SCMUIConstants.NEW_BASELINE_ACTION, SCMUIConstants.NEW_BASELINE_ACTION_NAME, typeof(SCMUILibraryCommands));

        // Actions without an entry in SCMUIConstants take their menu label from the resources.
        public static readonly RoutedUICommand AddSubcomponent = new RoutedUICommand(SCMUILibraryResources.ADD_SUBCOMPONENT_ACTION, "AddSubcomponent", typeof(SCMUILibraryCommands));
        /// <summary>
        /// The name is a literal string equal to the field name, so renaming the field leaves the
        /// command name unchanged unless the literal is edited too.
        /// </summary>
        public static readonly RoutedUICommand RemoveAsSubcomponent = new RoutedUICommand(SCMUILibraryResources.REMOVE_AS_SUBCOMPONENT_ACTION, "RemoveAsSubcomponent", typeof(SCMUILibraryCommands));
        /// <summary>
        /// These labels are resource properties read once here, so a culture change after the class
        /// is initialized does not relabel the commands.
        /// </summary>
        public static readonly RoutedUICommand Ignore = new RoutedUICommand(SCMUILibraryResources.Ignore_Menu, "Ignore", typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand AddToIgnore = new RoutedUICommand(SCMUILibraryResources.AddToIgnore_Menu, "AddToIgnore", typeof(SCMUILibraryCommands));
        public static readonly RoutedUICommand RemoveFromIgnore = new RoutedUICommand(SCMUILibraryResources.RemoveFromIgnore_Menu, "RemoveFromIgnore", typeof(SCMUILibraryCommands));
        /// <summary>
        /// The name is the literal "BaselineProperties", kept in step with the field by hand like
        /// the other resource-labelled commands.
        /// </summary>
        public static readonly RoutedUICommand BaselineProperties = new RoutedUICommand(SCMUILibraryResources.BaselineProperties_Menu, "BaselineProperties", typeof(SCMUILibraryCommands));
    }
}
