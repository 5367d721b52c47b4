/*
 * Holds one string key and one string value; nothing here checks that keys within an array are
 * unique.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class Property : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "key", Order=1)]
			public string  Key {
				get; set; } 
			
			[DataMember(Name = "value", Order=2)]
			public string  Value {
				get; set; } 
			
				}

}
