/*
 * Describes a work item category as a data contract with ten members, written in the Order shown
 * from itemId to isDefault. Identifiers and team areas are plain strings, so no lookup or
 * validation happens here.
 */
using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace com.ibm.team.workitem.rest.dto
{
	#pragma warning disable 1591
	[DataContract(Name = "WorkItemCategoryDTO",Namespace = "com.ibm.team.workitem.rest.dto")]
	public class WorkItemCategoryDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "itemId", Order = 1)]
		public string ItemId    { get; set; }
		[DataMember(Name = "name", Order = 2)]
		public string Name    { get; set; }
		/// <summary>
		/// The four bool members default to false, so a payload that omits one reads the same as
		/// one that sends false.
		/// </summary>
		[DataMember(Name = "isFiltered", Order = 3)]
		public bool IsFiltered    { get; set; }
		[DataMember(Name = "isArchived", Order = 4)]
		public bool IsArchived    { get; set; }
		[DataMember(Name = "isReadAccessEnabled", Order = 5)]
		public bool IsReadAccessEnabled    { get; set; }
		[DataMember(Name = "description", Order = 6)]
		public string Description    { get; set; }
		[DataMember(Name = "categoryId", Order = 7)]
		public string CategoryId    { get; set; }
		[DataMember(Name = "associatedTeamAreas", Order = 8)]
		public string[] AssociatedTeamAreas    { get; set; }
		[DataMember(Name = "defaultTeamArea", Order = 9)]
		public string DefaultTeamArea    { get; set; }
		[DataMember(Name = "isDefault", Order = 10)]
		public bool IsDefault    { get; set; }
	}
}
