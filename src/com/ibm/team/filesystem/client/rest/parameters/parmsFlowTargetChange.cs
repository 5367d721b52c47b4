/*
 * Describes a flow target change for one workspace: a direction string and the component item IDs
 * it is scoped to.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsFlowTargetChange")]
	public class ParmsFlowTargetChange: IParameterWrapper
	{
		public ParmsWorkspace workspace = null;
		public string flowDirection = null;
		public string[] scopedComponentItemIds = null;
	}
}
