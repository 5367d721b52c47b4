/*
 * Pairs a target workspace with a source workspace; ParmsWorkspaceUpdate holds arrays of these in
 * workspaceAccept.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceAccept")]
	public class ParmsWorkspaceAccept : IParameterWrapper
	{
		public ParmsWorkspace workspace;
		public ParmsWorkspace sourceWorkspace;
	}
}
