/*
 * One review issue: its identity and link, who raised it and when, the file and change set it was
 * raised on, must-fix and resolved flags, an iteration count, a category, linked work items and
 * its event history.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class IssueCodeReviewDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="uuid",Order=1)]
		public string Uuid { get; set; }
		/// <summary>
		/// IssueNumber is an int kept separately from the Uuid string.
		/// </summary>
		[DataMember(Name="issueNumber",Order=2)]
		public int IssueNumber { get; set; }
		[DataMember(Name="issueUri",Order=3)]
		public string IssueUri { get; set; }
		[DataMember(Name="summary",Order=4)]
		public string Summary { get; set; }
		[DataMember(Name="raisedBy",Order=5)]
		public ContributorDTO RaisedBy { get; set; }
		[DataMember(Name="creationDate",Order=6)]
		public string CreationDate { get; set; }
		[DataMember(Name="fileId",Order=7)]
		public string FileId { get; set; }
		[DataMember(Name="isMustFix",Order=8)]
		public bool IsMustFix { get; set; }
		[DataMember(Name="isResolved",Order=9)]
		public bool IsResolved { get; set; }
		[DataMember(Name="numIterations",Order=10)]
		public int NumIterations { get; set; }
		[DataMember(Name="issueChanges",Order=11)]
		public IssueEventDTO[] IssueChanges { get; set; }
		[DataMember(Name="category",Order=12)]
		public IssueCategoryDTO Category { get; set; }
		[DataMember(Name="raisedOnChangeSetId",Order=13)]
		public string RaisedOnChangeSetId { get; set; }
		/// <summary>
		/// Associated work items are held as plain strings, not as WorkItemDTO objects.
		/// </summary>
		[DataMember(Name="associatedWorkItems",Order=14)]
		public string[] AssociatedWorkItems { get; set; }
	}
}
