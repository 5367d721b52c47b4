/*
 * Holds three long time values and a contributor handle, serialized as pendingTime, lockTime,
 * suspendTime and then contributor.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ContributorRefreshParameter : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// When incoming data omits a time, it stays zero, so a zero cannot be told apart from a
		/// missing value.
		/// </summary>
		[DataMember(Name = "pendingTime", Order = 1)]
		public long PendingTime
		{
			get;
			set;
		}

		[DataMember(Name = "lockTime", Order = 2)]
		public long LockTime
		{
			get;
			set;
		}

		[DataMember(Name = "suspendTime", Order = 3)]
		public long SuspendTime
		{
			get;
			set;
		}

		[DataMember(Name = "contributor", Order = 4)]
		public IContributorHandle Contributor
		{
			get;
			set;
		}
	}
}
