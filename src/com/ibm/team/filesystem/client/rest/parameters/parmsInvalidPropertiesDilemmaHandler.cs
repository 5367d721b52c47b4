/*
 * Same single generalInstruction string as ParmsInvalidMimeTypeDilemmaHandler, here set to null
 * explicitly.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsInvalidPropertiesDilemmaHandler")]
	public class ParmsInvalidPropertiesDilemmaHandler : IValidatingParameterWrapper
	{
		public string generalInstruction = null;
	}
}
