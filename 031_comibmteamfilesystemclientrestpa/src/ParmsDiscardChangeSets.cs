/*
 * Discards the listed change sets from one workspace. Its out-of-sync, pending-changes,
 * sandbox-update and update handlers and its pre-operation refresh match those in ParmsDeliver and
 * ParmsCreateBaselines. The nullable removeWorkItemLinks flag stays null unless it is set.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDiscardChangeSets")]
public class ParmsDiscardChangeSets : IValidatingParameterWrapper 
{
	public ParmsWorkspace workspace;
	public String[] changeSetItemIds;
	public ParmsOutOfSyncInstructions outOfSyncInstructions;
	public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
	public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
	public ParmsUpdateDilemmaHandler updateDilemmaHandler;
	public ParmsPreOperationRefresh preoperationRefresh;
	public Boolean? removeWorkItemLinks;

}
}
