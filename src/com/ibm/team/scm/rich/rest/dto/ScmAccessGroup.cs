/*
 * Names an access group with a description and a group context id, all plain strings serialized in
 * the order name, description, groupContextId.
 */
using System.ComponentModel;
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmAccessGroup : Value {
		[DataMember(Name="name", Order=1)]
		public string Name { get; set; }
		
		[DataMember(Name="description", Order=2)]
		public string Description { get; set; }
		
		[DataMember(Name="groupContextId", Order=3)]
		public string GroupContextId { get; set; }
	}
}
