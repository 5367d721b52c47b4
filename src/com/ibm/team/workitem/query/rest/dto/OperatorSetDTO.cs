/*
 * Lists the operators for one attribute id, each as a generic UIItemDTO rather than an
 * OperatorDTO, so no arity is carried.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class OperatorSetDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "attributeId", Order=1)]
			public string  AttributeId {
				get; set; } 
			
			[DataMember(Name = "operators", Order=2)]
			public UIItemDTO[]  Operators {
				get; set; } 
			
				}

}
