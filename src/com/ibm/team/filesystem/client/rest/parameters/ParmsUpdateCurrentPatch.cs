/*
 * Targets one component in a workspace and lists change ids with an action string. Flags, a parent
 * id, dilemma handlers, refresh settings and external tool settings travel with the request.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateCurrentPatch")]
	public class ParmsUpdateCurrentPatch : IValidatingParameterWrapper
	{
		public ParmsWorkspace workspace;
		public string componentItemId;
		public string[] changeIds;
		public string action;
		/// <summary>
		/// force and bestEffort are nullable, so null means unset rather than false.
		/// </summary>
		public bool? force;
		public bool? bestEffort;
		public string newParenId;
		public ParmsOutOfSyncInstructions outOfSyncInstructions;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler;
		public ParmsPreOperationRefresh preoperationRefresh;
		public ParmsExternalTool externalTool;
	}
}
