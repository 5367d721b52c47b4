/*
 * Pairs a time code id with its label, both strings, written as "timeCodeId" and then
 * "timeCodeLabel".
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  TimeCodeDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="timeCodeId", Order=1)]  
		public string TimeCodeId { get; set; }

		[DataMember(Name="timeCodeLabel", Order=2)]  
		public string TimeCodeLabel { get; set; }


	} //EOC 
} //EONS 
