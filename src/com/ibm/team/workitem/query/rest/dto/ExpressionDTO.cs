/*
 * Holds an attribute, an operator and values, all three as UIItemDTO items, unlike
 * AttributeExpressionDTO, which uses typed attribute and operator DTOs.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class ExpressionDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "attribute", Order=1)]
			public UIItemDTO  Attribute {
				get; set; } 
			
			[DataMember(Name = "operator", Order=2)]
			public UIItemDTO  Operator {
				get; set; } 
			
			[DataMember(Name = "values", Order=3)]
			public UIItemDTO[]  Values {
				get; set; } 
			
				}

}
