/*
 * Describes one operator by id and label, with Arity as an int that reads as 0 when absent;
 * OperatorSetDTO lists operators as UIItemDTO instead.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class OperatorDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "id", Order=1)]
			public string  Id {
				get; set; } 
			
			[DataMember(Name = "label", Order=2)]
			public string  Label {
				get; set; } 
			
			[DataMember(Name = "arity", Order=3)]
			public int  Arity {
				get; set; } 
			
				}

}
