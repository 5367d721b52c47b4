/*
 * Carries a single input id string, the same lone field that ParmsDeallocateCE has.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsInputNameCE")]
public class ParmsInputNameCE : IValidatingParameterWrapper 
{
	public string inputID;

}
}
