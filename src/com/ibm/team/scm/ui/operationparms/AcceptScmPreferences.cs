/*
 * Immutable options for accepting incoming changes. They cover how pending local changes are
 * handled, whether extra files warn, whether conflict checks run for existing and new files, and
 * what to do about unresolved changes in each case.
 */
using com.ibm.team.scm.ui.dilemmas;



namespace com.ibm.team.scm.ui.operationparms
{
    /// <summary>
    /// Options for accepting changes from repo that the user's preference of how to solve the dilemmas
    /// </summary>
    public sealed class AcceptScmPreferences
    {
        public readonly bool WarnForExtraFiles;

        public readonly PendingChangesOption Option;

        public readonly bool CheckForConflictWithExistingFiles;

        public readonly bool CheckForConflictWithNewFiles;

        public readonly AskOnUnresolvedChanges ExistingUnresolvedChangesAction;

        public readonly AskOnUnresolvedChanges NewUnresolvedChangesAction;

        /// <summary>
        /// The short form turns both conflict checks off and leaves both unresolved-change actions
        /// null.
        /// </summary>
        public AcceptScmPreferences(bool warnForExtraFiles, PendingChangesOption option)
            : this(warnForExtraFiles, option, false, false, null, null)
        {

        }

        public AcceptScmPreferences(bool warnForExtraFiles, PendingChangesOption option,
            bool checkForConflictWithExistingFiles, bool checkForConflitWithNewFiles,
            AskOnUnresolvedChanges existingUnresolvedChangesAction,
            AskOnUnresolvedChanges newUnresolvedChangesAction)
        {
            WarnForExtraFiles = warnForExtraFiles;
            Option = option;
            CheckForConflictWithExistingFiles = checkForConflictWithExistingFiles;
            CheckForConflictWithNewFiles = checkForConflitWithNewFiles;
            ExistingUnresolvedChangesAction = existingUnresolvedChangesAction;
            NewUnresolvedChangesAction = newUnresolvedChangesAction;

        }

        /// <summary>
        /// Several names are aliases sharing one value, for example KEEP_PENDING_CHANGES equals
        /// DontCheckin and NoThanks equals NO. They compare equal, a switch cannot list both, and
        /// ToString on such a value may return any of its names.
        /// </summary>
        public enum PendingChangesOption
        {
            CheckinBeforeAccept, DontCheckin, UseDefault,
            CONTINUE, NO,
            Continue = CONTINUE, CONTINUE_AFTER_STASH = CONTINUE,
            NoThanks = NO, FAIL_FOR_UNSAVED_CHANGES = NO,
            CheckInPendingChanges = CheckinBeforeAccept,
            PreserveChanges = DontCheckin, KEEP_PENDING_CHANGES = DontCheckin
        }
    }
}
