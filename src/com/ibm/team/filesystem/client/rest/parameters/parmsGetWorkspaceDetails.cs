/*
 * Batches several ParmsGetWorkspace requests into one array so many workspaces go out in a single
 * request.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetWorkspaceDetails")]
	public class ParmsGetWorkspaceDetails : IValidatingParameterWrapper
	{
		public ParmsGetWorkspace[] workspaces = null;
	}
}
