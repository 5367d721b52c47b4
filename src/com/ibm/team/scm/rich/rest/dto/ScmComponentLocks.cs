using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	/// <summary>
	/// The locks in one component of a workspace or stream, per contributor holding them.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponentLocks : Value {
		[DataMember(Name="component", Order=1)]
		public IComponentHandle Component { get; set; }

		[DataMember(Name="contributorLocks", Order=2)]
		public ScmContributorLocks[] ContributorLocks { get; set; }
	}
}
