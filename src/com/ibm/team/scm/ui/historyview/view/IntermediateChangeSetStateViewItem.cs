using System;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.historyview.view
{
    /// <summary>
    /// One state of a file inside a change set, as the lower list of the history view shows it:
    /// what happened to the file at that point, when, and whether its content still exists.
    /// </summary>
    public class IntermediateChangeSetStateViewItem
    {
        // The node types of an intermediate history, as the service numbers them.
        public const int INITIAL_TYPE = 0;
        public const int ADDITION_TYPE = 1;
        public const int MODIFIED_TYPE = 2;
        public const int HISTORY_ENTRY_TYPE = 3;
        public const int DELETE_TYPE = 4;
        public const int MOVE_TYPE = 5;
        public const int RENAME_TYPE = 6;
        public const int UNDO_TYPE = 7;

        private readonly ScmIntermediateChangeNode node;

        /// <param name="node">the state in the intermediate history</param>
        /// <param name="index">its position in the history as the service sent it</param>
        public IntermediateChangeSetStateViewItem(ScmIntermediateChangeNode node, int index)
        {
            this.node = node;
            Index = index;
        }

        /// <summary>
        /// The position of the state in the history as the service sent it: a lower index is an
        /// older state.
        /// </summary>
        public int Index { get; private set; }

        public string ChangeSetId
        {
            get { return node.ChangeSetId; }
        }

        public string ChangeSetStateId
        {
            get { return node.StateId; }
        }

        public string Date
        {
            get { return node.Date; }
        }

        /// <summary>
        /// The label of what happened to the file at this state; the deleted-state label when its
        /// content has been deleted.
        /// </summary>
        public string Type
        {
            get
            {
                if (IsContentDeleted)
                {
                    return ScmUIHistoryViewResources.DeletedStateLabel;
                }
                switch (node.Type)
                {
                    case INITIAL_TYPE:
                        return ScmUIHistoryViewResources.ChangeSetState_Initial;
                    case ADDITION_TYPE:
                        return ScmUIHistoryViewResources.ChangeSetState_Addition;
                    case MODIFIED_TYPE:
                        return ScmUIHistoryViewResources.ChangeSetState_Modified;
                    case HISTORY_ENTRY_TYPE:
                        return ScmUIHistoryViewResources.ChangeSetState_Proposed;
                    case DELETE_TYPE:
                        return ScmUIHistoryViewResources.ChangeSetState_Delete;
                    case MOVE_TYPE:
                        return ScmUIHistoryViewResources.ChangeSetState_Move;
                    case RENAME_TYPE:
                        return ScmUIHistoryViewResources.ChangeSetState_Rename;
                    case UNDO_TYPE:
                        return ScmUIHistoryViewResources.ChangeSetState_Undo;
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// The version identifier of the state, or null.
        /// </summary>
        public ScmVersionableIdentifier VersionDto { get; set; }

        public bool IsContentDeleted { get; set; }

        /// <summary>
        /// Who deleted the content of the state, when it is deleted.
        /// </summary>
        public string DeletedByContributorName { get; set; }

        /// <summary>
        /// When the content was deleted (milliseconds since 1970), when it is deleted.
        /// </summary>
        public long DeletedOnDateTimeStamp { get; set; }

        /// <summary>
        /// Whether the state is the undoing of a change: it has no content to open, load or
        /// compare.
        /// </summary>
        public bool IsAnUndoState()
        {
            return node.Type == UNDO_TYPE;
        }
    }
}
