/*
 * The full code-review record for one work item: the item's identity, owner and state; the
 * review's URI, target stream and creation date; then its issues, approvals, files and change
 * sets, plus a block of counts. Valid and invalid issues and files sit in separate arrays of the
 * same element types, so a reader must choose the array by member.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class CodeReviewDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="workItemUUID",Order=1)]
		public string WorkItemUUID { get; set; }
		/// <summary>
		/// The int WorkItemId and the WorkItemUUID string are carried as two separate members.
		/// </summary>
		[DataMember(Name="workItemId",Order=2)]
		public int WorkItemId { get; set; }
		[DataMember(Name="workItemSummary",Order=3)]
		public string WorkItemSummary { get; set; }
		[DataMember(Name="workItemOwner",Order=4)]
		public ContributorDTO WorkItemOwner { get; set; }
		[DataMember(Name="workItemState",Order=5)]
		public string WorkItemState { get; set; }
		[DataMember(Name="codeReviewURI",Order=6)]
		public string CodeReviewURI { get; set; }
		[DataMember(Name="codeReviewTargetStreamName",Order=7)]
		public string CodeReviewTargetStreamName { get; set; }
		[DataMember(Name="codeReviewTargetStreamUUID",Order=8)]
		public string CodeReviewTargetStreamUUID { get; set; }
		[DataMember(Name="codeReviewCreationDate",Order=9)]
		public string CodeReviewCreationDate { get; set; }
		[DataMember(Name="issues",Order=10)]
		public IssueCodeReviewDTO[] Issues { get; set; }
		[DataMember(Name="approvals",Order=11)]
		public ApprovalDTO[] Approvals { get; set; }
		[DataMember(Name="files",Order=12)]
		public FileDTO[] Files { get; set; }
		[DataMember(Name="changeSets",Order=13)]
		public ChangeSetDTO[] ChangeSets { get; set; }
		/// <summary>
		/// Aggregates is kept exactly as received and is not computed from the arrays here, so its
		/// counts can differ from their lengths.
		/// </summary>
		[DataMember(Name="aggregates",Order=14)]
		public AggregateCodeReviewDTO Aggregates { get; set; }
		[DataMember(Name="invalidIssues",Order=15)]
		public IssueCodeReviewDTO[] InvalidIssues { get; set; }
		[DataMember(Name="invalidFiles",Order=16)]
		public FileDTO[] InvalidFiles { get; set; }
	}
}
