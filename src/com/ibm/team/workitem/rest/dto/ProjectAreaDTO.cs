/*
 * Adds a summary, a description and an archived flag to ProcessAreaDTO. Order numbering restarts
 * in each class, so these three follow all five inherited members on the wire.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ProjectAreaDTO : com.ibm.team.workitem.rest.dto.ProcessAreaDTO  { 


		[DataMember(Name="summary", Order=1)]  
		public string Summary { get; set; }

		[DataMember(Name="description", Order=2)]  
		public string Description { get; set; }

		[DataMember(Name="archived", Order=3)]  
		public bool Archived { get; set; }


	} //EOC 
} //EONS 
