namespace com.ibm.team.scm.ui.operationparms
{
    /// <summary>
    /// Options for checking in a change set that the user sets in the change set check in dialog
    /// </summary>
    public sealed class ChangeSetCheckinParms
    {
        /// <summary>
        /// Set once; true means the check-in dialog asks for a comment.
        /// </summary>
        public readonly bool AskForCheckinComment;

        public ChangeSetCheckinParms(bool askForCheckinComment)
        {
            AskForCheckinComment = askForCheckinComment;

        }
    }
}
