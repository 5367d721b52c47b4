/*
 * Extends AttributeDTO with an Ascending flag that is written after every inherited member and
 * reads as false when absent.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class SortOrderDTO : AttributeDTO {
	
		
			[DataMember(Name = "ascending", Order=1)]
			public bool  Ascending {
				get; set; } 
			
				}

}
