/*
 * Groups versionable moves within and across components and renames, with the handler and refresh
 * types also used by ParmsMoveFoldersInWorkspace.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveVersionablesInWorkspace")]
	public class ParmsMoveVersionablesInWorkspace : IValidatingParameterWrapper
	{		
		public ParmsMoveVersionablesWithinComponentRequest[] moveWithinComponentRequests;
		public ParmsMoveVersionablesAcrossComponentRequest[] moveAcrossComponentRequests;
		/// <summary>
		/// renameFolderRequests keeps the field name used in ParmsMoveFoldersInWorkspace but holds
		/// ParmsRenameVersionableRequest entries.
		/// </summary>
		public ParmsRenameVersionableRequest[] renameFolderRequests;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
		public ParmsOutOfSyncInstructions outOfSyncInstructions;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler;
		public ParmsPreOperationRefresh preoperationRefresh;
	}
}
