/*
 * Sends several ParmsLock entries in one request along with one ParmsLockDilemmaHandler shared by
 * all of them.
 */
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.client.rest.parameters;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLockResources")]
	public class ParmsLockResources : IValidatingParameterWrapper
	{
		public ParmsLock[] locks;
		public ParmsLockDilemmaHandler lockDilemmaHandler;
	}
}
