/*
 * Describes one result column: the attribute it shows, its label, display settings given as
 * strings (alignment, width, color) or flags (orderable, icon only, label only), and an untyped
 * info value.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class ColumnHeaderDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "attributeId", Order=1)]
			public string  AttributeId {
				get; set; } 
			
			[DataMember(Name = "attributeType", Order=2)]
			public string  AttributeType {
				get; set; } 
			
			[DataMember(Name = "label", Order=3)]
			public string  Label {
				get; set; } 
			
			[DataMember(Name = "isOrderable", Order=4)]
			public bool  IsOrderable {
				get; set; } 
			
			[DataMember(Name = "alignment", Order=5)]
			public string  Alignment {
				get; set; } 
			
			/// <summary>
			/// Width and alignment are plain strings, so no unit or allowed value is checked here.
			/// </summary>
			[DataMember(Name = "width", Order=6)]
			public string  Width {
				get; set; } 
			
			/// <summary>
			/// IconOnly and LabelOnly are separate flags; nothing here stops both from being true.
			/// </summary>
			[DataMember(Name = "iconOnly", Order=7)]
			public bool  IconOnly {
				get; set; } 
			
			[DataMember(Name = "labelOnly", Order=8)]
			public bool  LabelOnly {
				get; set; } 
			
			[DataMember(Name = "color", Order=9)]
			public string  Color {
				get; set; } 
			
			[DataMember(Name = "info", Order=10)]
			public object  Info {
				get; set; } 
			
				}

}
