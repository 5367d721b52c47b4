/*
 * Adds a configuration state id to UIItemDTO; the serializer writes it after all inherited
 * UIItemDTO members.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class ProjectAreaDTO : UIItemDTO {
	
		
			[DataMember(Name = "configurationStateId", Order=1)]
			public string  ConfigurationStateId {
				get; set; } 
			
				}

}
