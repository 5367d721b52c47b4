namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// VisualStudioFeatureManager
    /// </summary>
    public class VisualStudioFeatureManager : IFeatureManager
    {
        #region IFeatureManager Members

        /// <summary>
        /// The Visual Studio client shows multi-flow targets; there is no setting that turns it off.
        /// </summary>
        public bool IsMultiFlowTargetEnabled()
        {
            return true;
        }

        #endregion
    }
}
