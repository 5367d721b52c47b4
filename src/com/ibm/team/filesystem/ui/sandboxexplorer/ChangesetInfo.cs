/*
 * Read-only snapshot of a change set's id, comment and linked work-item descriptions, plus its
 * active, current and empty flags.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    public sealed class ChangesetInfo
    {
        public readonly string ChangeSetId;
        public readonly string ChangesetComment;
        public readonly string[] WorkItemDescription;

        public readonly bool IsCurrent;
        public readonly bool IsActive;
        public readonly bool IsEmpty;

        public ChangesetInfo(string changeSetId, string changesetComment, string[] workItemDescription, bool isActive, bool isCurrent, bool isEmpty)
        {
            ChangeSetId = changeSetId;
            ChangesetComment = changesetComment;
            WorkItemDescription = workItemDescription;

            IsActive = isActive;
            IsCurrent = isCurrent;
            IsEmpty = isEmpty;
        }

        /// <summary>
        /// Returns a new instance with the same values; the WorkItemDescription array is passed by
        /// reference, so both instances share it, and a null info throws.
        /// </summary>
        public static ChangesetInfo GetChangeSetInfo(ChangesetInfo info)
        {
            return new ChangesetInfo(info.ChangeSetId, info.ChangesetComment, info.WorkItemDescription, info.IsActive, info.IsCurrent, info.IsEmpty);
        }
    }
}
