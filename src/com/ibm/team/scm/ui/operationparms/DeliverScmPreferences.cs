/*
 * Holds the options a deliver runs with: whether to warn about extra files, how to treat pending
 * changes, whether to check existing and new unresolved changes, and what to ask for each. Every
 * field except PickChangeSetsCallback is readonly and set once by a constructor. The callback is
 * assigned afterwards and, when set, lets DeliverWithDilemmas narrow the change sets before
 * delivering.
 */
using com.ibm.team.scm.ui.dilemmas;

namespace com.ibm.team.scm.ui.operationparms
{
    public sealed class DeliverScmPreferences
    {
        public readonly bool WarnForExtraFiles;
        public readonly PendingChangesOption DeliverPendingChangesOption;

        public readonly bool CheckForExistingUnresolvedChanges;
        public readonly bool CheckForNewUnresolvedChanges;

        public readonly AskOnUnresolvedChanges ExistingUnresolvedChangesAction;
        public readonly AskOnUnresolvedChanges NewUnresolvedChangesAction;

        /// <summary>
        /// Not readonly and set by neither constructor, so it stays null unless assigned; a
        /// callback that returns null cancels the deliver.
        /// </summary>
        public ChangeSetsPicker PickChangeSetsCallback;

        /// <summary>
        /// Turns both unresolved-change checks off and leaves both actions null.
        /// </summary>
        public DeliverScmPreferences(bool warnForExtraFiles, PendingChangesOption deliverPendingChangesOption) :
            this(warnForExtraFiles, deliverPendingChangesOption, false, false, null, null)
        {
        }

        public DeliverScmPreferences(bool warnForExtraFiles, PendingChangesOption deliverPendingChangesOption,
            bool checkForExistingUnresolvedChanges, bool checkForNewUnresolvedChanges,
            AskOnUnresolvedChanges existingUnresolveChangesAction, AskOnUnresolvedChanges newUnresolvedChangesAction)
        {
            this.WarnForExtraFiles = warnForExtraFiles;
            DeliverPendingChangesOption = deliverPendingChangesOption;
            this.CheckForExistingUnresolvedChanges = checkForExistingUnresolvedChanges;
            this.CheckForNewUnresolvedChanges = checkForNewUnresolvedChanges;
            this.ExistingUnresolvedChangesAction = existingUnresolveChangesAction;
            this.NewUnresolvedChangesAction = newUnresolvedChangesAction;
        }


        public enum PendingChangesOption
        {
            CheckinBeforeDeliver,
            DontCheckin,
            UseDefault,
            NEVER_CONTINUE,
            ALWAYS_CONTINUE,
            WARNING,
            DeliverNothingAndFail,
            DeliverWithTwoWaySync,
            PERFORM_OUTOFSYNC_OPERATION_NO_DELIVERED_CHANGES,
            /// <summary>
            /// NEW_CHECKIN has the value of CheckinBeforeDeliver (0) and KEEP_PENDING_CHANGES that
            /// of DontCheckin (1), so each pair compares equal and a switch cannot list both names
            /// of a pair as cases.
            /// </summary>
            NEW_CHECKIN = CheckinBeforeDeliver,
            KEEP_PENDING_CHANGES = DontCheckin
        }
    }
}
