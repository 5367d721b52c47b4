/*
 * Carries a text body, an array of InlineLinkDTO entries and an HTML flag; ChangeDTO and
 * CommentDTO inherit these three members.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ContentDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="content", Order=1)]  
		public string Content { get; set; }

		[DataMember(Name="links", Order=2)]  
		public com.ibm.team.workitem.rest.dto.InlineLinkDTO[] Links { get; set; }

		/// <summary>
		/// A bool with default emit settings, so false is written even when the flag was never set.
		/// </summary>
		[DataMember(Name="isHTML", Order=3)]  
		public bool IsHTML { get; set; }


	} //EOC 
} //EONS 
