/*
 * Carries a single input id string; ParmsInputNameCE has the same lone field.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeallocateCE")]
public class ParmsDeallocateCE : IValidatingParameterWrapper 
{
	public string inputID;

}
}
