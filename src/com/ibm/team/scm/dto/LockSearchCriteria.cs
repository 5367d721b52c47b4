/*
 * Narrows a lock search by components, streams, one owner and versionables.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class LockSearchCriteria : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Owner is a single handle while the other three fields are arrays, so only one
		/// contributor can be named in each search.
		/// </summary>
		[DataMember(Name = "components", Order = 1)]
		public IComponentHandle[] Components
		{
			get;
			set;
		}

		[DataMember(Name = "streams", Order = 2)]
		public IWorkspaceHandle[] Streams
		{
			get;
			set;
		}

		[DataMember(Name = "owner", Order = 3)]
		public IContributorHandle Owner
		{
			get;
			set;
		}

		[DataMember(Name = "versionables", Order = 4)]
		public IVersionableHandle[] Versionables
		{
			get;
			set;
		}
	}
}
