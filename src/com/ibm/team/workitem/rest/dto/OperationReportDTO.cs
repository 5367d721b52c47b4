/*
 * The single-item counterpart of MultiOperationReportDTO: the same first four members, then one
 * WorkItemDTO instead of an array, with no problem fields.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  OperationReportDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="severity", Order=1)]  
		public int Severity { get; set; }

		[DataMember(Name="operationName", Order=2)]  
		public string OperationName { get; set; }

		[DataMember(Name="message", Order=3)]  
		public string Message { get; set; }

		[DataMember(Name="infos", Order=4)]  
		public com.ibm.team.workitem.rest.dto.ReportInfoDTO[] Infos { get; set; }

		/// <summary>
		/// If left null, the default emit settings still write this member as a nil value.
		/// </summary>
		[DataMember(Name="workItem", Order=5)]  
		public com.ibm.team.workitem.rest.dto.WorkItemDTO WorkItem { get; set; }


	} //EOC 
} //EONS 
