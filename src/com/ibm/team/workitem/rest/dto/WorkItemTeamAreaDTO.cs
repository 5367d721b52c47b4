/*
 * Describes a team area by name and item id, linking it to a timeline and a parent only through
 * string ids; an omitted parentItemId reads as null.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "WorkItemTeamAreaDTO",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class WorkItemTeamAreaDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "name", Order = 1)]
		public string Name    { get; set; }
		[DataMember(Name = "itemId", Order = 2)]
		public string ItemId    { get; set; }
		[DataMember(Name = "timelineId", Order = 3)]
		public string TimelineId    { get; set; }
		[DataMember(Name = "parentItemId", Order = 4)]
		public string ParentItemId    { get; set; }
	}
}
