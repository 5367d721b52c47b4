/*
 * Extends AttributeDTO with three boolean flags; the serializer writes inherited members first, so
 * these come after all base members despite their low Order values.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class AttributeTypeDTO : AttributeDTO {
	
		
			[DataMember(Name = "isBuiltIn", Order=1)]
			public bool  IsBuiltIn {
				get; set; } 
			
			[DataMember(Name = "isInternal", Order=2)]
			public bool  IsInternal {
				get; set; } 
			
			[DataMember(Name = "isReadOnly", Order=3)]
			public bool  IsReadOnly {
				get; set; } 
			
				}

}
