/*
 * Result of an unlock request: a cancel flag and the LockEntryDTO entries under
 * currentUserDoesntOwnLocks. It has the same shape as LockResourcesResultDTO, minus the
 * incoming-changes list.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.locks
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
	public class UnlockResourcesResultDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "cancelled", Order = 1)]
		public bool Cancelled { get; set; }
	
		[DataMemberAttribute(Name = "currentUserDoesntOwnLocks", Order = 2)]
		public LockEntryDTO[] CurrentUserDoesntOwnLocks { get; set; }
	}
}
