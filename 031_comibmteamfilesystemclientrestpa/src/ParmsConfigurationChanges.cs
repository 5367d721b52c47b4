/*
 * Batches an array of component changes with the wrappers used while applying them:
 * pending-changes, out-of-sync, sandbox-update and update handlers plus a pre-operation refresh.
 * Each is a nested wrapper that stays null when unset.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsConfigurationChanges")]
public class ParmsConfigurationChanges : IParameterWrapper 
{
	public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
	public ParmsOutOfSyncInstructions outOfSyncInstructions;
	public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
	public ParmsUpdateDilemmaHandler updateDilemmaHandler;
	public ParmsPreOperationRefresh preoperationRefresh;
	public ParmsComponentChange[] components;

}
}
