/*
 * Batches several workspace lookups, each a full ParmsGetWorkspace carrying its own flags.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetWorkspaceDetails")]
public class ParmsGetWorkspaceDetails : IValidatingParameterWrapper 
{
	public ParmsGetWorkspace[] workspaces;

}
}
