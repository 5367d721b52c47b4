/*
 * Holds one report entry with an int severity, a summary and a description; OperationReportDTO
 * lists these under "infos", and a missing severity reads as 0.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class ReportInfoDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "severity", Order=1)]
			public int  Severity {
				get; set; } 
			
			[DataMember(Name = "summary", Order=2)]
			public string  Summary {
				get; set; } 
			
			[DataMember(Name = "description", Order=3)]
			public string  Description {
				get; set; } 
			
				}

}
