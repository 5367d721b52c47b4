/*
 * Names a workspace and an array of component item ids within it, with out-of-sync instructions
 * and a sandbox update dilemma handler.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsVerifyInSync")]
	public class ParmsVerifyInSync : IValidatingParameterWrapper
	{
		public ParmsWorkspace workspace;
		public string[] componentItemIds;
		public ParmsOutOfSyncInstructions outOfSyncInstructions;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
	}
}
