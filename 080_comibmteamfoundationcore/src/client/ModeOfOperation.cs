namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Enum for various modes of operations
    /// </summary>
    public enum ModeOfOperation
    {
        Advanced,
        Basic,

        // Other spellings the callers use for the same two modes.
        EXPERIENCED = Advanced,
        BASIC = Basic,
        BasicMode = Basic,
        ModeBasic = Basic,
        Connected = Advanced,
        GUI = Advanced
    }
}
