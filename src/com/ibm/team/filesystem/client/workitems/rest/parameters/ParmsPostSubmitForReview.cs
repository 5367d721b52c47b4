/*
 * Resembles ParmsPostDeliverAndResolve but takes ParmsChangeSetsToSource entries instead of change
 * set ids and workspaces, and swaps the deliver handler and resolve flag for a suspend flag and a
 * code review target stream id.
 */
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsPostSubmitForReview")]
    public class ParmsPostSubmitForReview : IValidatingParameterWrapper
    {
		public ParmsContributorList reviewers = null;
		public ParmsChangeSetsToSource[] changeSetsToReview = null;
		public ParmsWorkItem[] workItemIds = null;
		public bool? suspendChangeSets = null;
		public string workItemComment = null;
		public string approvalSubject = null;
		public ParmsPreOperationRefresh preOpRefresh = null;
		/// <summary>
		/// Named outOfSyncInstructions here but outOfSyncHandler in ParmsPostDeliverAndResolve, for
		/// the same type.
		/// </summary>
		public ParmsOutOfSyncInstructions outOfSyncInstructions = null;
		public ParmsPendingChangesDilemmaHandler pendingChangesHandler = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler = null;
		public ParmsWorkItemDilemmaHandler workItemHandler = null;
		public long? dueDate = null;
		public string codeReviewTargetStreamId = null;
    }
}
