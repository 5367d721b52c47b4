/*
 * Wraps an untyped object array under the key "item"; ResultRowDTO.Info holds arrays of these.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class ListDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "item", Order=1)]
			public object[]  Item {
				get; set; } 
			
				}

}
