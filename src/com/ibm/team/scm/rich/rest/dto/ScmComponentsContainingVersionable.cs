/*
 * Maps one versionable handle to an array of component item ids under componentItemIds.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;


namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponentsContainingVersionable : Value {
		[DataMember(Name="versionable", Order=1)]
		public ScmHandle Versionable { get; set; }
		
		[DataMember(Name="componentItemIds", Order=2)]
		public string[] ComponentItemIds { get; set; }
	}
}
