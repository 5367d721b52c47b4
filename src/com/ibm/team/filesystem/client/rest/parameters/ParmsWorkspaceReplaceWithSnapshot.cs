/*
 * Groups a target workspace, a baseline set, an array of component item ids and a source workspace
 * for workspaceReplaceWithSnapshot in ParmsWorkspaceUpdate.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceReplaceWithSnapshot")]
	public class ParmsWorkspaceReplaceWithSnapshot : IParameterWrapper
	{
		public ParmsWorkspace workspace;
		public ParmsBaselineSet baselineSet;
		public string[] componentItemIds;
		public ParmsWorkspace sourceWorkspace;
	}
}
