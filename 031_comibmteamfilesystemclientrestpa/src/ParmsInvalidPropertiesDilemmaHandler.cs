/*
 * Holds one general instruction string for invalid properties, shaped exactly like the MIME type
 * handler.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsInvalidPropertiesDilemmaHandler")]
public class ParmsInvalidPropertiesDilemmaHandler : IValidatingParameterWrapper 
{
	public string generalInstruction;

}
}
