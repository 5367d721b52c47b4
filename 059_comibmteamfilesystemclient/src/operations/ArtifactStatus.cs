using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Which side of a sync an artifact is on, or whether it is set aside as suspended.
    /// </summary>
    public enum ArtifactStatus
    {
        Outgoing,
        Incoming,
        Suspended,
    }
}
