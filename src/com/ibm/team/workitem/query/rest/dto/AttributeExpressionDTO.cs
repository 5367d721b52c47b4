/*
 * Groups one AttributeDTO, one OperatorDTO and the lists of UIItemDTO values and VariableDTO
 * variables used with them, serialized in that order under the listed keys.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class AttributeExpressionDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "attribute", Order=1)]
			public AttributeDTO  Attribute {
				get; set; } 
			
			[DataMember(Name = "operator", Order=2)]
			public OperatorDTO  Operator {
				get; set; } 
			
			[DataMember(Name = "values", Order=3)]
			public UIItemDTO[]  Values {
				get; set; } 
			
			[DataMember(Name = "variables", Order=4)]
			public VariableDTO[]  Variables {
				get; set; } 
			
				}

}
