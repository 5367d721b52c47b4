/*
 * Wraps plain ScmComponent records under components; unlike ScmComponent2List, its entries carry
 * no read scope members.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponentList : Value {
		[DataMember(Name="components", Order=1)]
		public ScmComponent[] Components { get; set; }
	}
}
