/*
 * Holds two workspace references, activeWorkspace and targetWorkspace, each a ParmsWorkspace with
 * a repository URL and an item id.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceTarget")]
	public class ParmsWorkspaceTarget : IValidatingParameterWrapper
	{
		public ParmsWorkspace activeWorkspace;
		public ParmsWorkspace targetWorkspace;
	}
}
