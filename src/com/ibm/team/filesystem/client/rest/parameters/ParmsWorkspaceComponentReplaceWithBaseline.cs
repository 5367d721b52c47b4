/*
 * Groups a target workspace, a baseline and a source workspace; ParmsWorkspaceUpdate holds arrays
 * of these in workspaceReplaceWithBaseline.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceComponentReplaceWithBaseline")]
	public class ParmsWorkspaceComponentReplaceWithBaseline : IParameterWrapper
	{
		public ParmsWorkspace workspace;
		public ParmsBaseline baseline;
		public ParmsWorkspace sourceWorkspace;
	}
}
