/*
 * Maps an attribute's description to and from a DataContract: text identifiers, boolean capability
 * flags, value providers, dependent attribute ids and a null value. The DataMember names are the
 * keys on the wire, and the Order values fix the sequence in which the serializer writes them, so
 * renaming a property keeps the format but changing a Name or Order alters it.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class AttributeDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "label", Order=1)]
			public string  Label {
				get; set; } 
			
			[DataMember(Name = "id", Order=2)]
			public string  Id {
				get; set; } 
			
			[DataMember(Name = "externalId", Order=3)]
			public string  ExternalId {
				get; set; } 
			
			[DataMember(Name = "attributeTypeId", Order=4)]
			public string  AttributeTypeId {
				get; set; } 
			
			/// <summary>
			/// These bool flags are not nullable, so a member missing from the input reads as
			/// false, the same as an explicit false.
			/// </summary>
			[DataMember(Name = "isQueryable", Order=5)]
			public bool  IsQueryable {
				get; set; } 
			
			[DataMember(Name = "isSortable", Order=6)]
			public bool  IsSortable {
				get; set; } 
			
			[DataMember(Name = "isColumn", Order=7)]
			public bool  IsColumn {
				get; set; } 
			
			[DataMember(Name = "isBulkEditable", Order=8)]
			public bool  IsBulkEditable {
				get; set; } 
			
			[DataMember(Name = "isMultiValued", Order=9)]
			public bool  IsMultiValued {
				get; set; } 
			
			[DataMember(Name = "isEnumeration", Order=10)]
			public bool  IsEnumeration {
				get; set; } 
			
			[DataMember(Name = "valueProvider", Order=11)]
			public ValueProviderDTO[]  ValueProvider {
				get; set; } 
			
			[DataMember(Name = "dependentAttributes", Order=12)]
			public string[]  DependentAttributes {
				get; set; } 
			
			[DataMember(Name = "isArchived", Order=13)]
			public bool  IsArchived {
				get; set; } 
			
			[DataMember(Name = "isLink", Order=14)]
			public bool  IsLink {
				get; set; } 
			
			[DataMember(Name = "imageURL", Order=15)]
			public string  ImageURL {
				get; set; } 
			
			[DataMember(Name = "hasValueSet", Order=16)]
			public bool  HasValueSet {
				get; set; } 
			
			/// <summary>
			/// Kept apart from the HasNullValue flag; nothing here links the two.
			/// </summary>
			[DataMember(Name = "nullValue", Order=17)]
			public object  NullValue {
				get; set; } 
			
			[DataMember(Name = "hasNullValue", Order=18)]
			public bool  HasNullValue {
				get; set; } 
			
				}

}
