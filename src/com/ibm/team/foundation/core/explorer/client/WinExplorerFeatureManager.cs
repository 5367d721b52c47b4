/*
 * Answers the multi-flow target feature query with a constant true, so callers always treat that
 * feature as enabled.
 */
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.foundation.core.explorer.client
{
    /// <summary>
    /// WinExplorerFeatureManager
    /// </summary>
    public class WinExplorerFeatureManager : IFeatureManager
    {   
        #region IFeatureManager Members

        public bool IsMultiFlowTargetEnabled()
        {
            return true;
        }

        #endregion
    }
}
