/*
 * Counts the work items an operation covered and how many of them were unreachable.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class WorkItemResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="numberOfUnreachableWorkItems",Order=1)]
		public int NumberOfUnreachableWorkItems { get; set; }
		[DataMember(Name="totalWorkItems",Order=2)]
		public int TotalWorkItems { get; set; }
	}
}
