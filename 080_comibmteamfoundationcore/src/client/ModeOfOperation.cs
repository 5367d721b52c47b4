namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Enum for various modes of operations
    /// </summary>
    public enum ModeOfOperation
    {
        Advanced,
        Basic
    }
}
