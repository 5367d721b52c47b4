/*
 * Carries a full query definition: item and state ids, name and description, a TermDTO expression,
 * creator and team or user associations as UIItemDTO items, columns and sort order as
 * attribute-based DTOs, export links and the project area's item id.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class EditableQueryDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "itemId", Order=1)]
			public string  ItemId {
				get; set; } 
			
			[DataMember(Name = "stateId", Order=2)]
			public string  StateId {
				get; set; } 
			
			[DataMember(Name = "name", Order=3)]
			public string  Name {
				get; set; } 
			
			/// <summary>
			/// A single TermDTO, whereas QueryDTO carries its expression as a flat ExpressionDTO
			/// array.
			/// </summary>
			[DataMember(Name = "expression", Order=4)]
			public TermDTO  Expression {
				get; set; } 
			
			[DataMember(Name = "description", Order=5)]
			public string  Description {
				get; set; } 
			
			[DataMember(Name = "creator", Order=6)]
			public UIItemDTO  Creator {
				get; set; } 
			
			[DataMember(Name = "teamAreaAssociations", Order=7)]
			public UIItemDTO[]  TeamAreaAssociations {
				get; set; } 
			
			[DataMember(Name = "userAssociations", Order=8)]
			public UIItemDTO[]  UserAssociations {
				get; set; } 
			
			[DataMember(Name = "columns", Order=9)]
			public AttributeDTO[]  Columns {
				get; set; } 
			
			/// <summary>
			/// SortOrderDTO extends AttributeDTO, so each sort entry carries the full attribute
			/// plus its ascending flag.
			/// </summary>
			[DataMember(Name = "sorting", Order=10)]
			public SortOrderDTO[]  Sorting {
				get; set; } 
			
			[DataMember(Name = "csvExportLink", Order=11)]
			public string  CsvExportLink {
				get; set; } 
			
			[DataMember(Name = "htmlExportLink", Order=12)]
			public string  HtmlExportLink {
				get; set; } 
			
			[DataMember(Name = "projectAreaItemId", Order=13)]
			public string  ProjectAreaItemId {
				get; set; } 
			
				}

}
