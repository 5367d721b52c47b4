/*
 * Takes change set ids and source and target workspaces, work items, reviewers, a comment and an
 * approval subject, a preoperation refresh, handler objects for out-of-sync, deliver, pending
 * changes, sandbox update, update and work items, a resolve flag and a due date.
 */
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsPostDeliverAndResolve")]
    public class ParmsPostDeliverAndResolve : IValidatingParameterWrapper
    {
		public string[] changeSets = null;
		public ParmsWorkspace source = null;
		public ParmsWorkspace target = null;
		/// <summary>
		/// Holds ParmsWorkItem objects rather than id strings.
		/// </summary>
		public ParmsWorkItem[] workItemIds = null;
		public ParmsContributorList reviewers = null;
		public string workItemComment = null;
		public string approvalSubject = null;
		public ParmsPreOperationRefresh preOpRefresh = null;
		public ParmsOutOfSyncInstructions outOfSyncHandler = null;
		public ParmsDeliverDilemmaHandler deliverHandler = null;
		public ParmsPendingChangesDilemmaHandler pendingChangesHandler = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler = null;
		public ParmsWorkItemDilemmaHandler workItemHandler = null;
		public bool? shouldResolve = null;
		/// <summary>
		/// A nullable long, so null differs from zero.
		/// </summary>
		public long? dueDate = null;
    }
}
