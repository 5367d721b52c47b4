using System;

namespace com.ibm.team.foundation.core
{
    /// <summary>
    /// Identifiers of the messages shown with details, as MessageDetails gives them to the user.
    /// </summary>
    public static class MessageId
    {
        /// <summary>
        /// A file that the user may not read can't be compared.
        /// </summary>
        public const String CRRTC8539E = "CRRTC8539E";

        /// <summary>
        /// The changes shown could not all be aggregated.
        /// </summary>
        public const String CRRTC8542W = "CRRTC8542W";
    }
}
