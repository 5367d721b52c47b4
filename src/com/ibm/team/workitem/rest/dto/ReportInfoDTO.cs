/*
 * One detail of an operation report: an int severity, a summary, a description and an int cause
 * status code. Both report contracts hold arrays of these.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ReportInfoDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="severity", Order=1)]  
		public int Severity { get; set; }

		[DataMember(Name="summary", Order=2)]  
		public string Summary { get; set; }

		[DataMember(Name="description", Order=3)]  
		public string Description { get; set; }

		[DataMember(Name="causeStatusCode", Order=4)]  
		public int CauseStatusCode { get; set; }


	} //EOC 
} //EONS 
