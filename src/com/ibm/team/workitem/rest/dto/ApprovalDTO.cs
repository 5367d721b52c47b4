/*
 * Pairs a ContributorDTO approver with a state string as a data-contract value, written on the
 * wire as "approver" and then "state" because of their Order settings.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ApprovalDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="approver", Order=1)]  
		public ContributorDTO Approver { get; set; }

		[DataMember(Name="state", Order=2)]  
		public string State { get; set; }


	} //EOC 
} //EONS 
