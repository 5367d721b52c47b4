/*
 * Bundles everything one deliver request sends: three arrays of deliver targets (whole workspaces,
 * chosen components, or chosen change sets and baselines), several dilemma handler objects,
 * refresh and structured result options, and a lock flag. Every member is a public field with no
 * logic. A caller fills only the fields it needs and leaves the rest at their default of null.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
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
		/// <summary>
		/// Nullable, so leaving it null stays distinct from an explicit false.
		/// </summary>
		public System.Nullable<bool> autoReleaseLocks;
	}
}
