/*
 * Holds a single general instruction string for invalid MIME type cases, with no per-file entries.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsInvalidMimeTypeDilemmaHandler")]
	public class ParmsInvalidMimeTypeDilemmaHandler : IValidatingParameterWrapper
	{		
		public string generalInstruction;
	}
}
