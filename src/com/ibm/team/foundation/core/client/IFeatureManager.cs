namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Checks whether certain features should be displayed for compatibility with plug-in consumers.
    /// </summary>
    public interface IFeatureManager
    {
        /// <summary>
        /// Checks whether multi-flow target support should be displayed, since it is a feature that shouldn't appear in some
        /// plug-in consumers that do not support multi-flow.
        /// </summary>
        /// <returns>Indicates whether multi-flow support should be displayed.</returns>
        bool IsMultiFlowTargetEnabled();
    }
}
