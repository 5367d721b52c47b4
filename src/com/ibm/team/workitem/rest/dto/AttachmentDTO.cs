/*
 * Describes one attachment as a serializable value: identifiers, name, creator, creation time,
 * content type and size. The members are written under camel-case wire names in Order 1 to 7.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  AttachmentDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="itemId", Order=1)]  
		public string ItemId { get; set; }

		[DataMember(Name="id", Order=2)]  
		public int Id { get; set; }

		[DataMember(Name="name", Order=3)]  
		public string Name { get; set; }

		[DataMember(Name="creator", Order=4)]  
		public ContributorDTO Creator { get; set; }

		/// <summary>
		/// The creation date stays a string, so the serializer does no date parsing or checking
		/// when reading or writing it.
		/// </summary>
		[DataMember(Name="creationDate", Order=5)]  
		public string CreationDate { get; set; }

		[DataMember(Name="contentType", Order=6)]  
		public string ContentType { get; set; }

		[DataMember(Name="contentLength", Order=7)]  
		public long ContentLength { get; set; }


	} //EOC 
} //EONS 
