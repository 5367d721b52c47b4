/*
 * Gathers several kinds of workspace update requests into one object. Each kind is an array of its
 * own parameter type, and they share dilemma handlers, result options and flags. The arrays cover
 * accept entries and replace entries by workspace, history, snapshot or baseline. As reference
 * fields, any of them may be left null.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceUpdate")]
	public class ParmsWorkspaceUpdate : IValidatingParameterWrapper
	{
		public ParmsWorkspaceAcceptDetailed[] workspaceAcceptDetailed;
		public ParmsAcceptChangeSets[] acceptChangeSets;
		public ParmsWorkspaceAccept[] workspaceAccept;
		public ParmsWorkspaceReplaceWithWorkspace[] workspaceReplaceWithWorkspace;
		public ParmsWorkspaceReplaceWithHistory[] workspaceReplaceWithHistory;
		public ParmsWorkspaceReplaceWithSnapshot[] workspaceReplaceWithSnapshot;
		public ParmsWorkspaceComponentReplaceWithBaseline[] workspaceReplaceWithBaseline;
		/// <summary>
		/// The nullable flags here and below can stay null, which keeps them distinct from an
		/// explicit false.
		/// </summary>
		public bool? evaluateRequestOnly;
		public ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemmaHandler;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler;
		public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
		public ParmsOutOfSyncInstructions outOfSyncInstructions;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
		public ParmsStructuredResultOptions structuredResultOptions;
		public ParmsPreOperationRefresh preoperationRefresh;
		public bool? autoAcquireLocks;
		public bool? autoResolve;
		/// <summary>
		/// These two plain bools default to false when not set, unlike the nullable flags above.
		/// </summary>
		public bool hierarchicalOperation;
		public bool reportDeleteDeleteConflicts;
	}
}
