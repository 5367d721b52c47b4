/*
 * Targets one component of a workspace with an action string, and carries optional handler objects
 * that overlap with those in ParmsResolveAsMerged and ParmsSuspendChangeSets.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsProcessAcceptQueue")]
    public class ParmsProcessAcceptQueue : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public string action = null;
		public ParmsOutOfSyncInstructions outOfSyncInstructions = null;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler = null;
		/// <summary>
		/// This field is spelled preoperationRefresh here, while ParmsResourcePropertyUpdates uses
		/// preOpRefresh for the same type.
		/// </summary>
		public ParmsPreOperationRefresh preoperationRefresh = null;
		public ParmsExternalTool externalTool = null;
    }
}
