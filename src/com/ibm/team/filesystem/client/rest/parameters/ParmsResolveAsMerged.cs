/*
 * Names a workspace and an array of ParmsConflictsToResolve, and carries optional handler objects
 * and a preoperation refresh setting that other requests here also use.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsResolveAsMerged")]
    public class ParmsResolveAsMerged : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public ParmsConflictsToResolve[] conflictsToResolve = null;
		public ParmsOutOfSyncInstructions outOfSyncInstructions = null;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler = null;
		/// <summary>
		/// These two handlers are plain strings, unlike the object-typed handlers above them.
		/// </summary>
		public string missingRequiredChangesDilemmaHandler = null;
		public string unmergedChangesDilemmaHandler = null;
		public ParmsPreOperationRefresh preoperationRefresh = null;
    }
}
