/*
 * Wraps an array of ScmChangeSet records under the key changeSets, left null when the key is
 * absent.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmChangeSetList : Value {
		[DataMember(Name="changeSets", Order=1)]
		public ScmChangeSet[] ChangeSets { get; set; }
	}
}
