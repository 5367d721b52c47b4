/*
 * Identifies a workspace by repository URL and item id; most parameter types in this document
 * embed it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace")]
	public class ParmsWorkspace : IValidatingParameterWrapper
	{
		public string repositoryUrl;
		public string workspaceItemId;
	}
}
