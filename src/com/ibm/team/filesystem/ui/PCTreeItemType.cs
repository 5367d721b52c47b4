/*
 * Tags each kind of node in the pending changes tree, and lists other node kinds by their own
 * names. Members without an initializer count up from UNKNOWN at 0, so inserting one mid-list
 * shifts every later value, including those of the aliases that point at them. The members with
 * initializers add no new values; they reuse existing ones. As a result, a switch cannot have case
 * labels for two names with the same value, and ToString on a shared value may return any one of
 * its names.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui
{
    public enum PCTreeItemType {
        /// <summary>
        /// Value 0, so an unset PCTreeItemType field reads as UNKNOWN, which Message also equals.
        /// </summary>
        UNKNOWN,
        PENDING_PATCHES,
        PATCH,
        PATCH_FOLDER,
        CHANGE_PATCH,
        WORKSPACE,
        COMPONENT,
        INCOMING_SUB_COMPONENT,
        OUTGOING_SUB_COMPONENT,
        OUTGOING_BASELINE,
        INCOMING_BASELINE,
        UNRESOLVED,
        OUTGOING,
        INCOMING,
        SUSPENDED,
        OUTGOING_CHANGESET,
        INCOMING_CHANGESET,
        SUSPENDED_CHANGESET,
        RELATED_CHANGESET,
        UNRESOLVED_FOLDER,
        OUTGOING_FOLDER,
        INCOMING_FOLDER,
        SUSPENDED_FOLDER,
        LOCALCHANGE,
        CONFLICT,
        LOCAL_CONFLICT,
        CHANGE_OUTGOING,
        CHANGE_INCOMING,
        CHANGE_SUSPENDED,
        WORKITEM,
        CHANGE_REQUEST,

        /// <summary>
        /// A new Outgoing group that lists active changes withpout delies
        /// </summary>
        OUTGOING_GROUP_DIS,
        /// <summary>
        /// The port node kinds continue the count directly after OUTGOING_GROUP_DIS.
        /// </summary>
        CURRENT_PORT_FOLDER,
        PENDING_PORT_FOLDER,
        PORT_CHANGESET,
        PENDING_PORT,
        CURRENT_PORT,
        PORT_CHANGE_ITEM,
        PORT_CHANGE_PARENT,
        PORT_CHANGE_DETAIL,

        /// <summary>
        /// pre-current port changes bucket
        /// </summary>
        PORTED_CHANGES_FOLDER,

        /// <summary>
        /// post-current port changes bucket
        /// </summary>
        UNPORTED_CHANGES_FOLDER,

        /// <summary>
        /// Pending changes and complete change set bucket
        /// </summary>
        ALL_PORT_CHANGES_FOLDER,

        PORT_FOLDER,

        NO_ASSOC_WORKITEM_BUCKET,

        UNEXPANDED_BASELINES_BUCKET,

        /// <summary>
        /// Both names are declared on one line, and each still takes its own next value.
        /// </summary>
        CURRENTBASELINES, FLOWTARGETBASELINES,

        /// <summary>
        /// Node kinds the Visual Studio pending changes menus and the Explorer desk band name.
        /// </summary>
        BaseComponent, BaseContainer, BasePortedChangeSet, BaseProject, ChangeRequestOutgoing, ChangeSetItem,
        /// <summary>
        /// These mixed-case names are new values, not aliases, unlike the initialized names further
        /// down.
        /// </summary>
        CompletedChangeSet, CompletedChangeSetItem, Configurations, Conflicts, FileContent, IncomingComponent,
        IncomingCompress, IncomingCompressContent, IncomingCompressContentFile, IncomingCompressContentFolder, IncomingPatch,
        IncomingPortedChangeSet, IncomingProject, IncomingRepositoryWorkitemContainer, LoadFailures, LoadRulesRoot, MergeConflict,
        MergeConflictRoot, OutgoingComponent, OutgoingCompress, OutgoingCompressContent, OutgoingCompressContentFile,
        OutgoingCompressContentFolder, OutgoingPatch, OutgoingPortedChangeSet, OutgoingProject, OutgoingRepositoryWorkitemContainer,
        PortedChangeSetItem, PortedChangeSets, Ports, Projects, SharingComponent, SharingConfigation, SharingFileToChild,
        SharingFolderOrFileToComponentRoot, SharingFolderOrFileToParent, SharingOptions, SharingOptionsToComponentRoot, SharingProject,
        SuspendedChangeSets, WorkspaceContainer, WorkspaceRoot, WorkspaceSharing,
        /// <summary>
        /// Upper-case names in this run are also new values even where they resemble earlier ones,
        /// so INCOMING_COMPONENT is a different value from INCOMING_SUB_COMPONENT.
        /// </summary>
        ANY_COMPONENT_PORT_PROXY, BASELINE, COMPONENT_CONTEXT, COMPONENT_CONTEXT_CONFIGURATIONS, COMPONENT_CONTEXT_PORT_PROXY,
        COMPONENT_CONTEXT_PROXY, COMPONENT_PORT_PROXY, CONFIGURATION, DEPENDENCY_PORT_PROXY, HIERARCHY_TYPE_PORT_PROXY,
        INCOMING_BASELINE_SET, INCOMING_COMPARE_RESULT, INCOMING_COMPONENT, INCOMING_COMPONENT_CHANGES,
        INCOMING_PATCH, OUTGOING_BASELINE_SET, OUTGOING_COMPONENT, OUTGOING_COMPONENT_CHANGES, OUTGOING_PATCH,
        PORTS, PORT_PROXY, REPOSITORY, SANDBOX_CHANGE_SET, SANDBOX_COMPARE_RESULT, SANDBOX_COMPONENT_CHANGES, SNAPSHOT, SNAPSHOTS,
        SUSPENDED_COMPONENT_CHANGES, TARGETED_COMPONENTS, UNRESOLVED_CHANGE_SET, UNRESOLVED_COMPARE_RESULT,
        UNRESOLVED_SYMBOLIC_LINK_RESULT,

        /// <summary>
        /// Names the Visual Studio pending changes view uses for the node kinds above.
        /// </summary>
        Component = COMPONENT,
        /// <summary>
        /// CHANGE, FileChange and OUTGOING_CHANGE aliasing aside, CHANGE and FileChange both equal
        /// CHANGE_OUTGOING, so code comparing against either also matches the other.
        /// </summary>
        CHANGE = CHANGE_OUTGOING,
        Folder = UNRESOLVED_FOLDER,
        File = LOCALCHANGE,
        FileChange = CHANGE_OUTGOING,
        /// <summary>
        /// IncomingFile, IncomingFileChange and IncomingFileMove are all CHANGE_INCOMING, so the
        /// value alone cannot tell them apart.
        /// </summary>
        IncomingFile = CHANGE_INCOMING,
        IncomingFileChange = CHANGE_INCOMING,
        IncomingFileMove = CHANGE_INCOMING,
        /// <summary>
        /// These four conflict names all equal CONFLICT, so comparisons cannot separate a text
        /// conflict from a rename or update conflict.
        /// </summary>
        IncomingFileTextConflict = CONFLICT,
        IncomingNameConflictRenameRenameFile = CONFLICT,
        IncomingNameConflictRenameUpdateFile = CONFLICT,
        IncomingNameConflictUpdateUpdateFile = CONFLICT,
        /// <summary>
        /// CHANGESET, InWorkspaceChangeSet, OutgoingChangeSet, OUTGOING_CHANGE_SET and Changeset
        /// all equal OUTGOING_CHANGESET.
        /// </summary>
        CHANGESET = OUTGOING_CHANGESET,
        InWorkspaceChangeSet = OUTGOING_CHANGESET,
        SuspendedChangeSet = SUSPENDED_CHANGESET,
        OutgoingChangeSet = OUTGOING_CHANGESET,
        IncomingChangeSet = INCOMING_CHANGESET,
        ChangeRequest = CHANGE_REQUEST,
        Workitems = WORKITEM,
        SUSPENDED_CHANGE_SET = SUSPENDED_CHANGESET,
        INCOMING_CHANGE_SET = INCOMING_CHANGESET,
        OUTGOING_CHANGE_SET = OUTGOING_CHANGESET,

        /// <summary>
        /// Names the Explorer desk band uses: its message rows are the tree's placeholder rows.
        /// </summary>
        Message = UNKNOWN,
        /// <summary>
        /// Task equals WORKITEM and Workitems, so all three names select the same nodes.
        /// </summary>
        Task = WORKITEM,
        Changeset = OUTGOING_CHANGESET,
        Workspace = WORKSPACE
    }
}
