/*
 * Snapshot of lock state that groups locked shareables, their owners, and per-stream team and user
 * lock reports, each held as an array of nested DTOs.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.locks
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
	public class LockedResourcesDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "lockedShareables", Order = 1)]
		public LockedShareableDTO[] LockedShareables { get; set; }
	
		[DataMemberAttribute(Name = "owners", Order = 2)]
		public ContributorNameDTO[] Owners { get; set; }
	
		/// <summary>
		/// TeamLocks and UserLocks have the same StreamLockReportDTO shape; only the key name tells
		/// them apart on the wire.
		/// </summary>
		[DataMemberAttribute(Name = "teamLocks", Order = 3)]
		public StreamLockReportDTO[] TeamLocks { get; set; }
	
		[DataMemberAttribute(Name = "userLocks", Order = 4)]
		public StreamLockReportDTO[] UserLocks { get; set; }
	}
}
