/*
 * Names a workspace and the change set item ids to resume, and carries the shared handler objects,
 * a resume handler, a preoperation refresh, an external tool and two nullable flags.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsResumeChangeSets")]
    public class ParmsResumeChangeSets : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string[] changeSetItemIds = null;
		public ParmsOutOfSyncInstructions outOfSyncInstructions = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler = null;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler = null;
		public ParmsResumeDilemmaHandler resumeDilemmaHandler = null;
		public ParmsPreOperationRefresh preoperationRefresh = null;
		/// <summary>
		/// Nullable, like autoResolve below, so null differs from an explicit false.
		/// </summary>
		public bool? autoAcquireLocks = null;
		public ParmsExternalTool externalTool = null;
		public bool? autoResolve = null;
    }
}
