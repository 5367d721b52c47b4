/*
 * Lists the workspaces to deactivate as an array of workspace wrappers.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeactivate")]
public class ParmsDeactivate : IValidatingParameterWrapper 
{
	public ParmsWorkspace[] workspaces;

}
}
