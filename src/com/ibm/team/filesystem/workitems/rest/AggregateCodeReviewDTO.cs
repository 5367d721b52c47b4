/*
 * Summary counts for one code review: resolved and unresolved issues, the same two counts for
 * must-fix issues, and change-set and file totals.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class AggregateCodeReviewDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// Each count is an int that reads as 0 when absent, so a zero cannot be told apart from a
		/// missing value.
		/// </summary>
		[DataMember(Name="numResolvedIssues",Order=1)]
		public int NumResolvedIssues { get; set; }
		[DataMember(Name="numUnresolvedIssues",Order=2)]
		public int NumUnresolvedIssues { get; set; }
		[DataMember(Name="numResolvedMustFixIssues",Order=3)]
		public int NumResolvedMustFixIssues { get; set; }
		[DataMember(Name="numUnresolvedMustFixIssues",Order=4)]
		public int NumUnresolvedMustFixIssues { get; set; }
		[DataMember(Name="numChangeSets",Order=5)]
		public int NumChangeSets { get; set; }
		[DataMember(Name="numFiles",Order=6)]
		public int NumFiles { get; set; }
	}
}
