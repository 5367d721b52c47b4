/*
 * Carries a full work item as a data contract of 32 members serialized by ascending Order, from
 * itemId through locationUri. Most choice-like fields, such as state, owner and priority, reuse
 * UIItemDTO, while comments, subscriptions, links, attributes, approvals and changes arrive as
 * arrays of their own DTO types. No member is marked required, so any one may be absent and then
 * keeps its default.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "WorkItemDTO",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class WorkItemDTO : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Order values must stay unique and ascending in the intended sequence; renumbering
		/// changes element order on the wire.
		/// </summary>
		[DataMember(Name = "itemId", Order = 1)]
		public string ItemId    { get; set; }
		[DataMember(Name = "stateId", Order = 2)]
		public string StateId    { get; set; }
		/// <summary>
		/// Id is an int apart from the string ItemId; when absent it stays 0.
		/// </summary>
		[DataMember(Name = "id", Order = 3)]
		public int Id    { get; set; }
		[DataMember(Name = "summary", Order = 4)]
		public string Summary    { get; set; }
		[DataMember(Name = "state", Order = 5)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO State    { get; set; }
		[DataMember(Name = "resolution", Order = 6)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO Resolution    { get; set; }
		[DataMember(Name = "description", Order = 7)]
		public string Description    { get; set; }
		[DataMember(Name = "workItemType", Order = 8)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO WorkItemType    { get; set; }
		[DataMember(Name = "severity", Order = 9)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO Severity    { get; set; }
		[DataMember(Name = "foundIn", Order = 10)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO FoundIn    { get; set; }
		/// <summary>
		/// Creation, due and resolution dates stay as strings, so any parsing or time zone handling
		/// falls to callers.
		/// </summary>
		[DataMember(Name = "creationDate", Order = 11)]
		public string CreationDate    { get; set; }
		[DataMember(Name = "creator", Order = 12)]
		public ContributorDTO Creator    { get; set; }
		[DataMember(Name = "category", Order = 13)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO Category    { get; set; }
		/// <summary>
		/// Tags is a single string here, while WorkItemSummaryDTO.Tags is a string array; code
		/// copying between the two must split or join.
		/// </summary>
		[DataMember(Name = "tags", Order = 14)]
		public string Tags    { get; set; }
		[DataMember(Name = "owner", Order = 15)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO Owner    { get; set; }
		[DataMember(Name = "projectArea", Order = 16)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO ProjectArea    { get; set; }
		[DataMember(Name = "priority", Order = 17)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO Priority    { get; set; }
		[DataMember(Name = "target", Order = 18)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO Target    { get; set; }
		/// <summary>
		/// Duration, corrected estimate and time spent are longs that read 0 when missing, which
		/// cannot be told apart from a sent zero.
		/// </summary>
		[DataMember(Name = "duration", Order = 19)]
		public long Duration    { get; set; }
		[DataMember(Name = "correctedEstimate", Order = 20)]
		public long CorrectedEstimate    { get; set; }
		[DataMember(Name = "timeSpent", Order = 21)]
		public long TimeSpent    { get; set; }
		[DataMember(Name = "dueDate", Order = 22)]
		public string DueDate    { get; set; }
		[DataMember(Name = "resolver", Order = 23)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO Resolver    { get; set; }
		[DataMember(Name = "resolutionDate", Order = 24)]
		public string ResolutionDate    { get; set; }
		[DataMember(Name = "comments", Order = 25)]
		public CommentDTO[] Comments    { get; set; }
		[DataMember(Name = "subscriptions", Order = 26)]
		public ContributorDTO[] Subscriptions    { get; set; }
		[DataMember(Name = "attachments", Order = 27)]
		public com.ibm.team.workitem.query.rest.dto.UIItemDTO[] Attachments    { get; set; }
		[DataMember(Name = "linkTypes", Order = 28)]
		public LinkTypeDTO[] LinkTypes    { get; set; }
		/// <summary>
		/// Arrays such as attributes and approvals are null, not empty, when the payload leaves
		/// them out.
		/// </summary>
		[DataMember(Name = "attributes", Order = 29)]
		public AttributeEntry[] Attributes    { get; set; }
		[DataMember(Name = "approvals", Order = 30)]
		public ApprovalDescriptorDTO[] Approvals    { get; set; }
		[DataMember(Name = "changes", Order = 31)]
		public ChangeDTO[] Changes    { get; set; }
		[DataMember(Name = "locationUri", Order = 32)]
		public string LocationUri    { get; set; }
	}
}
