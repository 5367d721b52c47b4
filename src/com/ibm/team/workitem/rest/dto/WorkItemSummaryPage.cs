/*
 * Carries one page of work item query results: the summaries, the start index, the total result
 * count, a result token and any problem statuses. Nothing here checks that StartIndex plus the
 * page length stays within TotalQueryResultCount; callers do that arithmetic.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "WorkItemSummaryPage",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class WorkItemSummaryPage : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "startIndex", Order = 1)]
		public int StartIndex    { get; set; }
		[DataMember(Name = "totalQueryResultCount", Order = 2)]
		public int TotalQueryResultCount    { get; set; }
		[DataMember(Name = "workItemSummaryDTOs", Order = 3)]
		public WorkItemSummaryDTO[] WorkItemSummaryDTOs    { get; set; }
		[DataMember(Name = "resultToken", Order = 4)]
		public string ResultToken    { get; set; }
		[DataMember(Name = "problems", Order = 5)]
		public com.ibm.team.workitem.query.rest.dto.StatusDTO[] Problems    { get; set; }
	}
}
