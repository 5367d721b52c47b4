/*
 * Describes a contributor through several identifiers, display strings and URIs, all plain strings
 * written in Order 1 to 9. Sibling contracts use it for creators, approvers and modifiers.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ContributorDTO : com.ibm.team.repository.dtos.Value  { 


		/// <summary>
		/// Id, ItemId and UserId are independent strings, and nothing here keeps them consistent
		/// with each other.
		/// </summary>
		[DataMember(Name="id", Order=1)]  
		public string Id { get; set; }

		[DataMember(Name="itemId", Order=2)]  
		public string ItemId { get; set; }

		[DataMember(Name="userId", Order=3)]  
		public string UserId { get; set; }

		[DataMember(Name="name", Order=4)]  
		public string Name { get; set; }

		[DataMember(Name="label", Order=5)]  
		public string Label { get; set; }

		[DataMember(Name="emailAddress", Order=6)]  
		public string EmailAddress { get; set; }

		[DataMember(Name="locationUri", Order=7)]  
		public string LocationUri { get; set; }

		[DataMember(Name="imageUrl", Order=8)]  
		public string ImageUrl { get; set; }

		[DataMember(Name="webUri", Order=9)]  
		public string WebUri { get; set; }


	} //EOC 
} //EONS 
