/*
 * Flattens a work item for list views into 28 string, int and string array members serialized by
 * ascending Order. State, priority, severity, type and resolution each come as a value, a display
 * name and an icon URL, with owner, creator and category as item id and name pairs, so no nested
 * DTOs are needed.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "WorkItemSummaryDTO",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class WorkItemSummaryDTO : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// WorkItemItemId is the string item id, while Id is an int that stays 0 when the payload
		/// omits it.
		/// </summary>
		[DataMember(Name = "workItemItemId", Order = 1)]
		public string WorkItemItemId    { get; set; }
		[DataMember(Name = "id", Order = 2)]
		public int Id    { get; set; }
		[DataMember(Name = "state", Order = 3)]
		public string State    { get; set; }
		[DataMember(Name = "stateName", Order = 4)]
		public string StateName    { get; set; }
		/// <summary>
		/// Icon URLs stay as strings and are not parsed or checked here.
		/// </summary>
		[DataMember(Name = "stateIconURL", Order = 5)]
		public string StateIconURL    { get; set; }
		[DataMember(Name = "priorityValue", Order = 6)]
		public string PriorityValue    { get; set; }
		[DataMember(Name = "priorityName", Order = 7)]
		public string PriorityName    { get; set; }
		[DataMember(Name = "priorityIconURL", Order = 8)]
		public string PriorityIconURL    { get; set; }
		[DataMember(Name = "severityValue", Order = 9)]
		public string SeverityValue    { get; set; }
		[DataMember(Name = "severityName", Order = 10)]
		public string SeverityName    { get; set; }
		[DataMember(Name = "severityIconURL", Order = 11)]
		public string SeverityIconURL    { get; set; }
		[DataMember(Name = "summary", Order = 12)]
		public string Summary    { get; set; }
		[DataMember(Name = "ownerItemId", Order = 13)]
		public string OwnerItemId    { get; set; }
		[DataMember(Name = "ownerName", Order = 14)]
		public string OwnerName    { get; set; }
		[DataMember(Name = "creatorItemId", Order = 15)]
		public string CreatorItemId    { get; set; }
		[DataMember(Name = "creatorName", Order = 16)]
		public string CreatorName    { get; set; }
		/// <summary>
		/// Modified is a string, so any date parsing is up to callers.
		/// </summary>
		[DataMember(Name = "modified", Order = 17)]
		public string Modified    { get; set; }
		/// <summary>
		/// The type value's wire name is type2, while its display name and icon travel as typeName
		/// and typeIconURL.
		/// </summary>
		[DataMember(Name = "type2", Order = 18)]
		public string Type2    { get; set; }
		[DataMember(Name = "typeName", Order = 19)]
		public string TypeName    { get; set; }
		[DataMember(Name = "typeIconURL", Order = 20)]
		public string TypeIconURL    { get; set; }
		[DataMember(Name = "resolution", Order = 21)]
		public string Resolution    { get; set; }
		[DataMember(Name = "resolutionName", Order = 22)]
		public string ResolutionName    { get; set; }
		[DataMember(Name = "resolutionIconURL", Order = 23)]
		public string ResolutionIconURL    { get; set; }
		[DataMember(Name = "description", Order = 24)]
		public string Description    { get; set; }
		[DataMember(Name = "categoryItemId", Order = 25)]
		public string CategoryItemId    { get; set; }
		[DataMember(Name = "categoryName", Order = 26)]
		public string CategoryName    { get; set; }
		/// <summary>
		/// Tags is a string array here but a single string in WorkItemDTO.
		/// </summary>
		[DataMember(Name = "tags", Order = 27)]
		public string[] Tags    { get; set; }
		[DataMember(Name = "locationUri", Order = 28)]
		public string LocationUri    { get; set; }
	}
}
