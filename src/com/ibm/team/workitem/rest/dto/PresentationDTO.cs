/*
 * Describes how one attribute is shown. It holds a nested AttributeDTO, a widget string, Property
 * pairs and a built-in flag, followed by flat strings for part, attribute and presentation data.
 */
using System; 
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 

	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  PresentationDTO : com.ibm.team.repository.dtos.Value  { 


		/// <summary>
		/// The nested attribute and the flat attributeId, attributeLabel and attributeType strings
		/// are set independently, and nothing here keeps them in step.
		/// </summary>
		[DataMember(Name="attribute", Order=1)]  
		public com.ibm.team.workitem.query.rest.dto.AttributeDTO Attribute { get; set; }

		[DataMember(Name="widget", Order=2)]  
		public string Widget { get; set; }

		[DataMember(Name="properties", Order=3)]  
		public com.ibm.team.workitem.rest.dto.Property[] Properties { get; set; }

		/// <summary>
		/// Written as false when unset, like every bool in these contracts.
		/// </summary>
		[DataMember(Name="isBuiltInAttribute", Order=4)]  
		public bool IsBuiltInAttribute { get; set; }

		[DataMember(Name="partId", Order=5)]  
		public string PartId { get; set; }

		[DataMember(Name="attributeId", Order=6)]  
		public string AttributeId { get; set; }

		[DataMember(Name="attributeLabel", Order=7)]  
		public string AttributeLabel { get; set; }

		[DataMember(Name="attributeType", Order=8)]  
		public string AttributeType { get; set; }

		[DataMember(Name="presentationId", Order=9)]  
		public string PresentationId { get; set; }

		[DataMember(Name="presentationDescription", Order=10)]  
		public string PresentationDescription { get; set; }


	} //EOC 
} //EONS 
