/*
 * A node in a string tree: an id, a string value and child SimpleMementoDTO nodes, used by
 * MailConfigDTO; the type sets no limit on nesting depth.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  SimpleMementoDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="id", Order=1)]  
		public string Id { get; set; }

		[DataMember(Name="value", Order=2)]  
		public string Value { get; set; }

		[DataMember(Name="children", Order=3)]  
		public com.ibm.team.workitem.rest.dto.SimpleMementoDTO[] Children { get; set; }


	} //EOC 
} //EONS 
