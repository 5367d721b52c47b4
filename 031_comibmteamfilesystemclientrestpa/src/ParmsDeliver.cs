/*
 * Gathers a whole deliver operation in one request. Three arrays name what flows: whole
 * workspaces, chosen components, or individual change sets and baselines. Each entry in these
 * arrays has its own source and target workspace. The other fields hold handlers, instructions,
 * result options and a pre-operation refresh, and any of them left unset stays null.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliver")]
public class ParmsDeliver : IValidatingParameterWrapper 
{
	public ParmsDeliverWorkspace[] deliverWorkspaces;
	public ParmsDeliverComponents[] deliverComponents;
	public ParmsDeliverChangeSetsOrBaselines[] deliverChangeSetsOrBaselines;
	public ParmsDeliverDilemmaHandler deliverDilemmaHandler;
	public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
	public ParmsOutOfSyncInstructions outOfSyncInstructions;
	public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
	public ParmsUpdateDilemmaHandler updateDilemmaHandler;
	public ParmsStructuredResultOptions structuredResultOptions;
	public ParmsPreOperationRefresh preoperationRefresh;
	public ParmsDeliveryRequiresHistoryReorderingDilemmaHandler deliveryRequiresHistoryReorderingDilemmaHandler;

}
}
