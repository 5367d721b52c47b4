/*
 * Parameters to discard the listed change sets from one workspace, with the same out-of-sync,
 * pending-change, sandbox-update, update and refresh types that ParmsDeliver carries.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDiscardChangeSets")]
	public class ParmsDiscardChangeSets : IValidatingParameterWrapper
	{
		public ParmsWorkspace workspace;
		public string[] changeSetItemIds;
		public ParmsOutOfSyncInstructions outOfSyncInstructions;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler;
		public ParmsPreOperationRefresh preoperationRefresh;
		/// <summary>
		/// Both flags are Nullable&lt;bool&gt;, so null stays apart from an explicit true or false.
		/// </summary>
		public System.Nullable<bool> removeWorkItemLinks;
		public System.Nullable<bool> autoReleaseLocks;
	}
}
