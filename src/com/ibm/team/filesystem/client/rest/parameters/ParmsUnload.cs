/*
 * Names what to unload both as share paths and as workspace-component pairs. It also carries
 * deletion flags and the dilemma handlers, out-of-sync instructions and pre-operation refresh
 * settings.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUnload")]
	public class ParmsUnload : IValidatingParameterWrapper
	{
		public ParmsPath[] fullSharePaths;
		public ParmsWorkspaceComponent[] unloadRequests;
		/// <summary>
		/// Both delete flags are nullable, so null is distinct from an explicit false.
		/// </summary>
		public bool? deleteContent;
		public bool? deleteEmptySandboxes;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
		public ParmsOutOfSyncInstructions outOfSyncInstructions;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler;
		public ParmsPreOperationRefresh preoperationRefresh;
	}
}
