/*
 * Has the same five members and wire order as ItemDTO, and is the element type of
 * LinkTypeDTO.linkDTOs.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  LinkDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="itemId", Order=1)]  
		public string ItemId { get; set; }

		[DataMember(Name="comment", Order=2)]  
		public string Comment { get; set; }

		[DataMember(Name="url", Order=3)]  
		public string Url { get; set; }

		/// <summary>
		/// Typed as object, so what gets written depends on the runtime value assigned.
		/// </summary>
		[DataMember(Name="target", Order=4)]  
		public object Target { get; set; }

		[DataMember(Name="weburi", Order=5)]  
		public string Weburi { get; set; }


	} //EOC 
} //EONS 
