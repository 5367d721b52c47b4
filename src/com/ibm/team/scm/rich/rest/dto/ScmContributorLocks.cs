/*
 * Serializable record pairing one lock holder with their locked versionables; arrays of it fill
 * ScmComponentLocks.ContributorLocks within a lock search result.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	/// <summary>
	/// The versionables one contributor holds locked.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmContributorLocks : Value {
		[DataMember(Name="contributor", Order=1)]
		public IContributorHandle Contributor { get; set; }

		/// <summary>
		/// Order values make the serialized contributor come before this array.
		/// </summary>
		[DataMember(Name="versionables", Order=2)]
		public IVersionableHandle[] Versionables { get; set; }
	}
}
