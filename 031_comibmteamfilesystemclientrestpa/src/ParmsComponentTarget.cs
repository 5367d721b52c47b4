/*
 * Pairs an active workspace and the ids of its active components with a separate target workspace.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsComponentTarget")]
public class ParmsComponentTarget : IValidatingParameterWrapper 
{
	public ParmsWorkspace activeWorkspace;
	public string[] activeComponentItemIds;
	public ParmsWorkspace targetWorkspace;
}
}
