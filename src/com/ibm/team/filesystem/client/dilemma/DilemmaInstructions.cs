using System;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// The answers a dilemma handler gives the filesystem service. CANCEL stops the operation and
    /// lets the result report the dilemma, so that the caller can ask the user and run it again
    /// with CONTINUE (go on) or NO (go on without the optional step, e.g. without checking in).
    /// </summary>
    public static class DilemmaInstructions
    {
        public const String CONTINUE = "continue";
        public const String CANCEL = "cancel";
        public const String NO = "no";
    }
}
