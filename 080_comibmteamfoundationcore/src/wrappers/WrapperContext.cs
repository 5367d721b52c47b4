namespace com.ibm.team.foundation.core.wrappers
{
    /// <summary>
    /// Where a change or change set sits relative to the sandbox and the stream.
    /// </summary>
    public enum WrapperContext
    {
        CHANGE_LOCAL,
        CHANGE_CONFLICT,
        CHANGE_LOCAL_CONFLICT,
        CHANGE_OUTGOING,
        CHANGE_INCOMING,
        CHANGE_SUSPENDED,
        CHANGESET_INCOMING,
        CHANGESET_OUTGOING,
        CHANGESET_SUSPENDED,
        CHANGESET_CONTENT,
        UNDEFINED
    }
}
