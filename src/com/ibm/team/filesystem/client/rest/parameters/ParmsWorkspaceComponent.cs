/*
 * Names one component in one workspace; ParmsUnload holds arrays of these in unloadRequests.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceComponent")]
	public class ParmsWorkspaceComponent : IParameterWrapper
	{
		public ParmsWorkspace workspace;
		public string componentItemId;
	}
}
