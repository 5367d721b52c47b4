/*
 * One page of code reviews, together with the work-item query string and a next-page token, both
 * kept as strings.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class CodeReviewReportDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="codeReviews",Order=1)]
		public CodeReviewDTO[] CodeReviews { get; set; }
		[DataMember(Name="workItemQuery",Order=2)]
		public string WorkItemQuery { get; set; }
		[DataMember(Name="nextPageToken",Order=3)]
		public string NextPageToken { get; set; }
	}
}
