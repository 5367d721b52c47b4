/*
 * Binds a widget class name to an AttributeDTO, with string key and value Property pairs,
 * VariableDTO variables and OperatorDTO operators; absent arrays stay null rather than empty.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class PresentationDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "widgetClass", Order=1)]
			public string  WidgetClass {
				get; set; } 
			
			[DataMember(Name = "attribute", Order=2)]
			public AttributeDTO  Attribute {
				get; set; } 
			
			[DataMember(Name = "properties", Order=3)]
			public Property[]  Properties {
				get; set; } 
			
			[DataMember(Name = "variables", Order=4)]
			public VariableDTO[]  Variables {
				get; set; } 
			
			[DataMember(Name = "operators", Order=5)]
			public OperatorDTO[]  Operators {
				get; set; } 
			
				}

}
