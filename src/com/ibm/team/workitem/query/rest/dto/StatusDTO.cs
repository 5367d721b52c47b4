/*
 * Holds a message, an array of detail strings and an int severity; HistogramDTO and ResultSetDTO
 * report problems as arrays of these.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class StatusDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "message", Order=1)]
			public string  Message {
				get; set; } 
			
			[DataMember(Name = "details", Order=2)]
			public string[]  Details {
				get; set; } 
			
			[DataMember(Name = "severity", Order=3)]
			public int  Severity {
				get; set; } 
			
				}

}
