/*
 * Holds one localChangeDirection string; ParmsLoadFiles carries this handler for local changes met
 * while loading.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLocalChangeDilemmaHandler")]
	public class ParmsLocalChangeDilemmaHandler : IValidatingParameterWrapper
	{		
		public string localChangeDirection;
	}
}
