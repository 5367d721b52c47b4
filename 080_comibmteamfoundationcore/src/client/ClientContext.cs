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
        MSSCCI
    };
}
