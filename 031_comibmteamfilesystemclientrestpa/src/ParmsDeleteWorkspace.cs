/*
 * Names the workspace to delete, with a second, peer workspace wrapper carried beside it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeleteWorkspace")]
public class ParmsDeleteWorkspace : IValidatingParameterWrapper 
{
	public ParmsWorkspace workspace;
	public ParmsWorkspace peerWorkspace;

}
}
