/*
 * Extends ContentDTO with a modifying ContributorDTO and a modification date kept as a string;
 * both come after the inherited content, links and isHTML members on the wire.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ChangeDTO : com.ibm.team.workitem.rest.dto.ContentDTO  { 


		[DataMember(Name="modifiedBy", Order=1)]  
		public ContributorDTO ModifiedBy { get; set; }

		[DataMember(Name="modifiedDate", Order=2)]  
		public string ModifiedDate { get; set; }


	} //EOC 
} //EONS 
