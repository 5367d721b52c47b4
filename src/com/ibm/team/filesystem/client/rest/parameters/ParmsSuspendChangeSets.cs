/*
 * Mirrors ParmsResumeChangeSets for suspending, with a workspace, change set item ids, the shared
 * handler objects and a preoperation refresh, but no resume handler, external tool or autoResolve.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSuspendChangeSets")]
    public class ParmsSuspendChangeSets : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string[] changeSetItemIds = null;
		public ParmsOutOfSyncInstructions outOfSyncInstructions = null;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler = null;
		public ParmsPreOperationRefresh preoperationRefresh = null;
		/// <summary>
		/// Nullable, so null differs from an explicit false.
		/// </summary>
		public bool? autoReleaseLocks = null;
    }
}
