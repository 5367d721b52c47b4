namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Enum for various modes of operations
    /// </summary>
    public enum ModeOfOperation
    {
        Advanced,
        Basic,

        // Other spellings the callers use for the same two modes (Connected and GUI are read only on
        // the share and check-in deliver paths, which the advanced mode alone offers).
        EXPERIENCED = Advanced,
        BASIC = Basic,
        BasicMode = Basic,
        ModeBasic = Basic,
        Connected = Advanced,
        GUI = Advanced
    }
}
