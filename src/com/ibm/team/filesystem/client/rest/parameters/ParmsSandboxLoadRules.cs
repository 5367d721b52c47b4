/*
 * Combines a sandbox path, a workspace and a component id with
 * ParmsLoadRuleSerializationInstructions, plus optional out-of-sync instructions and a sandbox
 * update handler.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxLoadRules")]
    public class ParmsSandboxLoadRules : IValidatingParameterWrapper
    {
		public string sandboxPath = null;
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public ParmsLoadRuleSerializationInstructions serializationInstructions = null;
		public ParmsOutOfSyncInstructions outOfSyncInstructions = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
    }
}
