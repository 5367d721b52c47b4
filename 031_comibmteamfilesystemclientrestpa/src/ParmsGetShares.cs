/*
 * Asks for shares by sandbox path, workspace and component item id.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetShares")]
public class ParmsGetShares : IValidatingParameterWrapper 
{
	public string sandboxPath;
	public ParmsWorkspace workspace;
	public string componentItemId;

}
}
