/*
 * Describes one link type: identity, display name and icon, several boolean flags, item type,
 * endpoint id and project link type. It also carries its LinkDTO instances and service providers,
 * all written in Order 1 to 14.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  LinkTypeDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="id", Order=1)]  
		public string Id { get; set; }

		[DataMember(Name="displayName", Order=2)]  
		public string DisplayName { get; set; }

		[DataMember(Name="iconUrl", Order=3)]  
		public string IconUrl { get; set; }

		[DataMember(Name="isSingleValued", Order=4)]  
		public bool IsSingleValued { get; set; }

		[DataMember(Name="isSource", Order=5)]  
		public bool IsSource { get; set; }

		[DataMember(Name="isSymmetric", Order=6)]  
		public bool IsSymmetric { get; set; }

		[DataMember(Name="itemType", Order=7)]  
		public string ItemType { get; set; }

		/// <summary>
		/// The nested LinkDTO entries are written inside this value, so a link type and its links
		/// travel in one payload.
		/// </summary>
		[DataMember(Name="linkDTOs", Order=8)]  
		public com.ibm.team.workitem.rest.dto.LinkDTO[] LinkDTOs { get; set; }

		/// <summary>
		/// Like every bool here, this is written as false when unset, so a reader cannot tell
		/// "never set" from false.
		/// </summary>
		[DataMember(Name="isUserDeleteable", Order=9)]  
		public bool IsUserDeleteable { get; set; }

		[DataMember(Name="isUserWriteable", Order=10)]  
		public bool IsUserWriteable { get; set; }

		[DataMember(Name="endpointId", Order=11)]  
		public string EndpointId { get; set; }

		/// <summary>
		/// The element type comes from the calm foundation DTO namespace, so a change to that
		/// contract changes this one's wire shape.
		/// </summary>
		[DataMember(Name="calmServiceProviders", Order=12)]  
		public com.ibm.team.calm.foundation.rest.dto.ServiceProviderDTO[] CalmServiceProviders { get; set; }

		[DataMember(Name="isInternal", Order=13)]  
		public bool IsInternal { get; set; }

		[DataMember(Name="projectLinkType", Order=14)]  
		public string ProjectLinkType { get; set; }


	} //EOC 
} //EONS 
