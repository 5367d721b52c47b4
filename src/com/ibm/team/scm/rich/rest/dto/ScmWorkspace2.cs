/*
 * Adds a read scope, a ReadDefersTo handle and a lock owner string to ScmWorkspace; these
 * serialize after the six inherited members, despite their Orders of 1 to 3.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmWorkspace2 : ScmWorkspace {
		[DataMember(Name="readScope", Order=1)]
		public string ReadScope { get; set; }
		
		[DataMember(Name="readDefersTo", Order=2)]
		public ScmHandle ReadDefersTo { get; set; }
		
		[DataMember(Name="lockOwner", Order=3)]
		public string LockOwner { get; set; }
	}
}
