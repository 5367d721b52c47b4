/*
 * One page of an editor presentation: a layout string, Property key/value pairs and an array of
 * SectionPresentationDTO sections.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  PagePresentationDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="layout", Order=1)]  
		public string Layout { get; set; }

		/// <summary>
		/// Properties are string-only pairs, unlike AttributeEntry, whose value is an object.
		/// </summary>
		[DataMember(Name="properties", Order=2)]  
		public com.ibm.team.workitem.rest.dto.Property[] Properties { get; set; }

		[DataMember(Name="sections", Order=3)]  
		public com.ibm.team.workitem.rest.dto.SectionPresentationDTO[] Sections { get; set; }


	} //EOC 
} //EONS 
