/*
 * Pairs one contributor handle with an array of versionable handles; the contributor element is
 * written before the versionables array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ContributorLocks : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "contributor", Order = 1)]
		public IContributorHandle Contributor
		{
			get;
			set;
		}

		[DataMember(Name = "versionables", Order = 2)]
		public IVersionableHandle[] Versionables
		{
			get;
			set;
		}
	}
}
