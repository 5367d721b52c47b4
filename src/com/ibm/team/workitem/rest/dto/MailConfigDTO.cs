/*
 * Groups mail settings as SimpleMementoDTO trees: two arrays, for relationships and changes, plus
 * one configuration node.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  MailConfigDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="workItemRelationships", Order=1)]  
		public com.ibm.team.workitem.rest.dto.SimpleMementoDTO[] WorkItemRelationships { get; set; }

		[DataMember(Name="workItemChanges", Order=2)]  
		public com.ibm.team.workitem.rest.dto.SimpleMementoDTO[] WorkItemChanges { get; set; }

		/// <summary>
		/// A single node rather than an array, unlike the two members above.
		/// </summary>
		[DataMember(Name="configuration", Order=3)]  
		public com.ibm.team.workitem.rest.dto.SimpleMementoDTO Configuration { get; set; }


	} //EOC 
} //EONS 
