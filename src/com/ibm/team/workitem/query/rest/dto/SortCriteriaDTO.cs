/*
 * Names one sort key by attribute id and label, with an IsAscending flag that reads as false when
 * absent; QueryDTO uses these, while EditableQueryDTO uses SortOrderDTO.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class SortCriteriaDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "attributeId", Order=1)]
			public string  AttributeId {
				get; set; } 
			
			[DataMember(Name = "attributeLabel", Order=2)]
			public string  AttributeLabel {
				get; set; } 
			
			[DataMember(Name = "isAscending", Order=3)]
			public bool  IsAscending {
				get; set; } 
			
				}

}
