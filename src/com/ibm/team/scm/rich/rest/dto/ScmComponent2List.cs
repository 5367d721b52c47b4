/*
 * Wraps an array of ScmComponent2 records, so each entry also carries readScope and readDefersTo.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponent2List : Value {
		[DataMember(Name="components", Order=1)]
		public ScmComponent2[] Components { get; set; }
	}
}
