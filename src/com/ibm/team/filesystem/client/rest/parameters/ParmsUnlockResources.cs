/*
 * Collects an array of ParmsUnlock entries under one lock dilemma handler, so one request can
 * cover many locks.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUnlockResources")]
	public class ParmsUnlockResources : IValidatingParameterWrapper
	{
		public ParmsUnlock[] locks;
		public ParmsLockDilemmaHandler lockDilemmaHandler;
	}
}
