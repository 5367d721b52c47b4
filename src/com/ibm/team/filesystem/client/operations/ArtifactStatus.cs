using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Which side of a sync an artifact is on, or whether it is set aside as suspended; UNKNOWN
    /// when the side is not known. The upper-case names and SuspendedPending are other names the
    /// callers use.
    /// </summary>
    public enum ArtifactStatus
    {
        Outgoing,
        Incoming,
        Suspended,
        UNKNOWN,
        OUTGOING = Outgoing,
        INCOMING = Incoming,
        SUSPENDED = Suspended,
        SuspendedPending = Suspended,
    }
}
