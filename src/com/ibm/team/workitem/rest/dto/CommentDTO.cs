/*
 * Extends ContentDTO with a creator and a string creation date, which the serializer writes after
 * the inherited content members.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  CommentDTO : com.ibm.team.workitem.rest.dto.ContentDTO  { 


		[DataMember(Name="creator", Order=1)]  
		public ContributorDTO Creator { get; set; }

		[DataMember(Name="creationDate", Order=2)]  
		public string CreationDate { get; set; }


	} //EOC 
} //EONS 
