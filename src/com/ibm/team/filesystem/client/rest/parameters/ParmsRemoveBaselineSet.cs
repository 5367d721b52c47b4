/*
 * Pairs a ParmsBaselineSet with a ParmsWorkspace, and both references start null.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRemoveBaselineSet")]
    public class ParmsRemoveBaselineSet : IValidatingParameterWrapper
    {
		public ParmsBaselineSet baselineSet = null;
		public ParmsWorkspace workspace = null;
    }
}
