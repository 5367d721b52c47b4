using System;

namespace com.ibm.team.process.ui.events
{
    /// <summary>
    /// Status of the accept-invite page: what the invitation lacks, or that accepting it is done,
    /// with the text to show the user.
    /// </summary>
    public class AcceptTeamInvitePageEventArgs : EventArgs
    {
        /// <summary>
        /// The outcome; ERROR_NONE means the invitation can be accepted.
        /// </summary>
        public readonly AcceptTeamInvitePageErrorID id;

        /// <summary>
        /// The text for the user; empty for ERROR_NONE.
        /// </summary>
        public readonly String message;

        public AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID id, String message)
        {
            this.id = id;
            this.message = message;
        }
    }
}
