/*
 * Batches several baseline requests with the wrappers used around them: a pre-operation refresh,
 * the pending-changes, out-of-sync, sandbox-update and update handlers, and a baseline dilemma
 * handler holding the conflicted-configurations direction. Any wrapper left unset stays null.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselines")]
public class ParmsCreateBaselines : IValidatingParameterWrapper 
{
	public ParmsPreOperationRefresh preoperationRefresh;
	public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
	public ParmsOutOfSyncInstructions outOfSyncInstructions;
	public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
	public ParmsUpdateDilemmaHandler updateDilemmaHandler;
	public ParmsCreateBaselineDilemmaHandler createBaselineDilemmaHandler;
	public ParmsCreateBaselineRequest[] requests;

}
}
