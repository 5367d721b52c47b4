/*
 * One section of a page: a slot string, Property pairs and the PresentationDTO entries placed in
 * it. It sits between PagePresentationDTO and PresentationDTO in the editor layout tree.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  SectionPresentationDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="slot", Order=1)]  
		public string Slot { get; set; }

		[DataMember(Name="properties", Order=2)]  
		public com.ibm.team.workitem.rest.dto.Property[] Properties { get; set; }

		[DataMember(Name="presentations", Order=3)]  
		public com.ibm.team.workitem.rest.dto.PresentationDTO[] Presentations { get; set; }


	} //EOC 
} //EONS 
