/*
 * Pairs a target workspace and a source workspace with component item ids; ParmsWorkspaceUpdate
 * holds arrays of these in workspaceReplaceWithWorkspace.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceReplaceWithWorkspace")]
	public class ParmsWorkspaceReplaceWithWorkspace : IParameterWrapper
	{
		public ParmsWorkspace workspace;
		public ParmsWorkspace sourceWorkspace;
		public string[] componentItemIds;
	}
}
