namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Possible dynamic contexts
    /// </summary>
    public enum ClientContext
    {
        /// <summary>
        /// Visual Studio
        /// </summary>
        VS,

        /// <summary>
        /// Stand alone shell
        /// </summary>
        SHELL,
        
        /// <summary>
        /// Team Explorer
        /// </summary>
        MSSCCI,

        // Spellings the shared source-control code uses for the stand-alone shell (the Windows
        // Explorer integration, the only context that runs in basic mode).
        Standalone = SHELL,
        LoggedIn = SHELL,
        MINGLE_PLUGIN = SHELL
    };
}
