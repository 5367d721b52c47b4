/*
 * Two answer strings, both null by default, for the lock cases named by its fields.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLockDilemmaHandler")]
	public class ParmsLockDilemmaHandler: IParameterWrapper
	{
		public string currentUserDoesntOwnLock = null;
		public string incomingChangeAffectsFileToLock = null;
	}
}
