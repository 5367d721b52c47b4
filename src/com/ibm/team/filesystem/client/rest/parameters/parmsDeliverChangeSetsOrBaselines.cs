/*
 * Describes one deliver from sourceWorkspace to targetWorkspace, naming the change sets and the
 * baselines to move by their item ID strings.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverChangeSetsOrBaselines")]
	public class ParmsDeliverChangeSetsOrBaselines : IParameterWrapper
	{
		public ParmsWorkspace sourceWorkspace;
		public ParmsWorkspace targetWorkspace;
		public string[] changeSetItemIds;
		public string[] baselineItemIds;
	}
}
