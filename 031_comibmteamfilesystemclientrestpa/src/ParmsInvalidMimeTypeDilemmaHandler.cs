/*
 * Holds one general instruction string for the invalid MIME type case.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsInvalidMimeTypeDilemmaHandler")]
public class ParmsInvalidMimeTypeDilemmaHandler : IValidatingParameterWrapper 
{
	public string generalInstruction;

}
}
