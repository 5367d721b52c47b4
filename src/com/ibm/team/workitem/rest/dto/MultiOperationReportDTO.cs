/*
 * Reports one operation over several work items. It carries an int severity, an operation name, a
 * message and ReportInfoDTO details, then a problem code, the problemWorkItems strings and the
 * WorkItemDTO results.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  MultiOperationReportDTO : com.ibm.team.repository.dtos.Value  { 


		/// <summary>
		/// Severity is a raw int with no range defined here, the same as the field in
		/// OperationReportDTO and ReportInfoDTO.
		/// </summary>
		[DataMember(Name="severity", Order=1)]  
		public int Severity { get; set; }

		[DataMember(Name="operationName", Order=2)]  
		public string OperationName { get; set; }

		[DataMember(Name="message", Order=3)]  
		public string Message { get; set; }

		[DataMember(Name="infos", Order=4)]  
		public com.ibm.team.workitem.rest.dto.ReportInfoDTO[] Infos { get; set; }

		[DataMember(Name="problemCode", Order=5)]  
		public string ProblemCode { get; set; }

		[DataMember(Name="problemWorkItems", Order=6)]  
		public string[] ProblemWorkItems { get; set; }

		[DataMember(Name="workItems", Order=7)]  
		public com.ibm.team.workitem.rest.dto.WorkItemDTO[] WorkItems { get; set; }


	} //EOC 
} //EONS 
