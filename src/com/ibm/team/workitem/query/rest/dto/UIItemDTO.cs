/*
 * Describes a generic item: label, icon URL, id, state id, item type, a validation pattern string,
 * null-value and archived flags, arguments as one string, and a name. Other DTOs here use it for
 * owners, values and operators, and ProjectAreaDTO extends it.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class UIItemDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "label", Order=1)]
			public string  Label {
				get; set; } 
			
			[DataMember(Name = "iconUrl", Order=2)]
			public string  IconUrl {
				get; set; } 
			
			[DataMember(Name = "id", Order=3)]
			public string  Id {
				get; set; } 
			
			[DataMember(Name = "stateId", Order=4)]
			public string  StateId {
				get; set; } 
			
			[DataMember(Name = "itemType", Order=5)]
			public string  ItemType {
				get; set; } 
			
			/// <summary>
			/// Carried as text only; nothing here compiles or applies it.
			/// </summary>
			[DataMember(Name = "validationRegex", Order=6)]
			public string  ValidationRegex {
				get; set; } 
			
			[DataMember(Name = "isNullValue", Order=7)]
			public bool  IsNullValue {
				get; set; } 
			
			[DataMember(Name = "arguments", Order=8)]
			public string  Arguments {
				get; set; } 
			
			[DataMember(Name = "isArchived", Order=9)]
			public bool  IsArchived {
				get; set; } 
			
			[DataMember(Name = "name", Order=10)]
			public string  Name {
				get; set; } 
			
				}

}
