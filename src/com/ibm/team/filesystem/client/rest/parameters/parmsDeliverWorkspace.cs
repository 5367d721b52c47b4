/*
 * Names the source and target workspaces for delivering one whole workspace into another.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverWorkspace")]
	public class ParmsDeliverWorkspace : IParameterWrapper
	{
		public ParmsWorkspace sourceWorkspace;
		public ParmsWorkspace targetWorkspace;
	}
}
