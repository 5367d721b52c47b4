/*
 * Batches lock requests into six arrays of workspace locks: acquire, release, destroy, transfer,
 * subtree acquire and subtree release.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class LockParameter : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Nothing here stops one lock from appearing in several arrays, and any of the arrays can
		/// be null.
		/// </summary>
		[DataMember(Name = "toAcquire", Order = 1)]
		public WorkspaceLocks[] ToAcquire
		{
			get;
			set;
		}

		[DataMember(Name = "toRelease", Order = 2)]
		public WorkspaceLocks[] ToRelease
		{
			get;
			set;
		}

		[DataMember(Name = "toDestroy", Order = 3)]
		public WorkspaceLocks[] ToDestroy
		{
			get;
			set;
		}

		[DataMember(Name = "toTransfer", Order = 4)]
		public WorkspaceLocks[] ToTransfer
		{
			get;
			set;
		}

		[DataMember(Name = "toAcquireSubtree", Order = 5)]
		public WorkspaceLocks[] ToAcquireSubtree
		{
			get;
			set;
		}

		[DataMember(Name = "toReleaseSubtree", Order = 6)]
		public WorkspaceLocks[] ToReleaseSubtree
		{
			get;
			set;
		}
	}
}
