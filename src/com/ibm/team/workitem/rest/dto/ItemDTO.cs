/*
 * Refers to an item by id and carries a comment, URL, web URI and an object-typed target. Its
 * members and wire order match LinkDTO exactly.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ItemDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="itemId", Order=1)]  
		public string ItemId { get; set; }

		[DataMember(Name="comment", Order=2)]  
		public string Comment { get; set; }

		[DataMember(Name="url", Order=3)]  
		public string Url { get; set; }

		/// <summary>
		/// Typed as object, so any non-primitive target must be a type the serializer can resolve.
		/// </summary>
		[DataMember(Name="target", Order=4)]  
		public object Target { get; set; }

		[DataMember(Name="weburi", Order=5)]  
		public string Weburi { get; set; }


	} //EOC 
} //EONS 
