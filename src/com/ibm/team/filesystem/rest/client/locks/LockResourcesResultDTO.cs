/*
 * Result of a lock request: a cancel flag plus two arrays of LockEntryDTO entries, each read from
 * the key named in its attribute.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.locks
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
	public class LockResourcesResultDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "cancelled", Order = 1)]
		public bool Cancelled { get; set; }
	
		/// <summary>
		/// An absent key deserializes as null rather than as an empty array, so check for null
		/// before iterating.
		/// </summary>
		[DataMemberAttribute(Name = "currentUserDoesntOwnLocks", Order = 2)]
		public LockEntryDTO[] CurrentUserDoesntOwnLocks { get; set; }
	
		[DataMemberAttribute(Name = "incomingChangesToLockedFiles", Order = 3)]
		public LockEntryDTO[] IncomingChangesToLockedFiles { get; set; }
	}
}
