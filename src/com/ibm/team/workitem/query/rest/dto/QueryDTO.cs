/*
 * Summarizes a stored query: item id, name, owner, description, tags as one string, its conditions
 * as a flat ExpressionDTO array, export links, project area id and sort criteria.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class QueryDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "itemId", Order=1)]
			public string  ItemId {
				get; set; } 
			
			[DataMember(Name = "name", Order=2)]
			public string  Name {
				get; set; } 
			
			[DataMember(Name = "owner", Order=3)]
			public UIItemDTO  Owner {
				get; set; } 
			
			[DataMember(Name = "description", Order=4)]
			public string  Description {
				get; set; } 
			
			/// <summary>
			/// Tags is a single string; no separator is defined here.
			/// </summary>
			[DataMember(Name = "tags", Order=5)]
			public string  Tags {
				get; set; } 
			
			[DataMember(Name = "expression", Order=6)]
			public ExpressionDTO[]  Expression {
				get; set; } 
			
			/// <summary>
			/// IsEditable, CurrentCount and HasParameters are nullable, so a member that is absent
			/// stays null and can be told apart from false or 0, unlike the plain flags elsewhere.
			/// </summary>
			[DataMember(Name = "isEditable", Order=7)]
			public bool?  IsEditable {
				get; set; } 
			
			[DataMember(Name = "currentCount", Order=8)]
			public int?  CurrentCount {
				get; set; } 
			
			[DataMember(Name = "csvExportLink", Order=9)]
			public string  CsvExportLink {
				get; set; } 
			
			[DataMember(Name = "htmlExportLink", Order=10)]
			public string  HtmlExportLink {
				get; set; } 
			
			[DataMember(Name = "hasParameters", Order=11)]
			public bool?  HasParameters {
				get; set; } 
			
			[DataMember(Name = "projectAreaItemId", Order=12)]
			public string  ProjectAreaItemId {
				get; set; } 
			
			[DataMember(Name = "sortCriterias", Order=13)]
			public SortCriteriaDTO[]  SortCriterias {
				get; set; } 
			
				}

}
