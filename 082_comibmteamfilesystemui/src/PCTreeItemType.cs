using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Kinds of nodes in the pending-changes tree. Members have implicit values in declaration
    /// order, so inserting or reordering changes the numbers of all later members and breaks any
    /// stored or compared integer values.
    /// </summary>
    public enum PCTreeItemType {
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
        /// Port-related node kinds follow; keep new members appended at the end.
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
        /// Names the Visual Studio pending changes view uses for the node kinds above.
        /// </summary>
        Component = COMPONENT,
        Folder = UNRESOLVED_FOLDER,
        File = LOCALCHANGE,
        FileChange = CHANGE_OUTGOING,
        IncomingFile = CHANGE_INCOMING,
        IncomingFileChange = CHANGE_INCOMING,
        IncomingFileMove = CHANGE_INCOMING,
        IncomingFileTextConflict = CONFLICT,
        IncomingNameConflictRenameRenameFile = CONFLICT,
        IncomingNameConflictRenameUpdateFile = CONFLICT,
        IncomingNameConflictUpdateUpdateFile = CONFLICT
    }
}
