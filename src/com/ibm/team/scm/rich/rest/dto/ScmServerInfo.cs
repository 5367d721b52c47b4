/*
 * Reports one server flag, componentHierarchiesEnabled, which deserializes as false whenever the
 * key is missing.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmServerInfo : Value {
		[DataMember(Name="componentHierarchiesEnabled", Order=1)]
		public bool ComponentHierarchiesEnabled { get; set; }
	}
}
