/*
 * Reports an operation's outcome: an int severity, the operation name and message, ReportInfoDTO
 * entries with their own severities, and the EditableQueryDTO involved.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class OperationReportDTO : com.ibm.team.repository.dtos.Value {
	
		
			/// <summary>
			/// A plain int; no range or meaning is enforced here.
			/// </summary>
			[DataMember(Name = "severity", Order=1)]
			public int  Severity {
				get; set; } 
			
			[DataMember(Name = "operationName", Order=2)]
			public string  OperationName {
				get; set; } 
			
			[DataMember(Name = "message", Order=3)]
			public string  Message {
				get; set; } 
			
			[DataMember(Name = "infos", Order=4)]
			public ReportInfoDTO[]  Infos {
				get; set; } 
			
			[DataMember(Name = "query", Order=5)]
			public EditableQueryDTO  Query {
				get; set; } 
			
				}

}
