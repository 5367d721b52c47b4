/*
 * Adds a replication skeleton to the root id and version inherited from the replication parameter.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ReplicateSkeletonParameter : ReplicationParameter
	{
		[DataMember(Name = "skeleton", Order = 1)]
		public ReplicationSkeleton Skeleton
		{
			get;
			set;
		}
	}
}
