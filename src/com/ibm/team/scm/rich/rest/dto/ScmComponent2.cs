/*
 * Extends ScmComponent with a read scope string and a ReadDefersTo handle; both serialize after
 * the six inherited members.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponent2 : ScmComponent {
		[DataMember(Name="readScope", Order=1)]
		public string ReadScope { get; set; }
		
		[DataMember(Name="readDefersTo", Order=2)]
		public ScmHandle ReadDefersTo { get; set; }
	}
}
