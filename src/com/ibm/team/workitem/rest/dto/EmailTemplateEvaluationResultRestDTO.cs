/*
 * Pairs a template string with an exceptions string; both are single strings, so several
 * exceptions would have to share one value.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  EmailTemplateEvaluationResultRestDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="template", Order=1)]  
		public string Template { get; set; }

		[DataMember(Name="exceptions", Order=2)]  
		public string Exceptions { get; set; }


	} //EOC 
} //EONS 
