/*
 * Groups folder moves within one component, moves across components and folder renames, with the
 * same handler and refresh types that ParmsDeliver and ParmsDiscardChangeSets carry.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveFoldersInWorkspace")]
	public class ParmsMoveFoldersInWorkspace : IValidatingParameterWrapper
	{		
		/// <summary>
		/// ParmsMoveVersionablesInWorkspace has the same layout but moves ParmsVersionable objects
		/// instead of folder item IDs.
		/// </summary>
		public ParmsMoveWithinComponentRequest[] moveWithinComponentRequests;
		public ParmsMoveAcrossComponentRequest[] moveAcrossComponentRequests;
		public ParmsRenameFolderRequest[] renameFolderRequests;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
		public ParmsOutOfSyncInstructions outOfSyncInstructions;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler;
		public ParmsPreOperationRefresh preoperationRefresh;
	}
}
