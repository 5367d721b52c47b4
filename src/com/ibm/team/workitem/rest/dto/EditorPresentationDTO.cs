/*
 * Root of an editor layout: an id, PagePresentationDTO pages, and one LinkDetectionConfigDTO. Each
 * page holds SectionPresentationDTO sections, and those hold PresentationDTO entries.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  EditorPresentationDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="id", Order=1)]  
		public string Id { get; set; }

		[DataMember(Name="pages", Order=2)]  
		public com.ibm.team.workitem.rest.dto.PagePresentationDTO[] Pages { get; set; }

		[DataMember(Name="linkDetectionConfig", Order=3)]  
		public com.ibm.team.workitem.rest.dto.LinkDetectionConfigDTO LinkDetectionConfig { get; set; }


	} //EOC 
} //EONS 
