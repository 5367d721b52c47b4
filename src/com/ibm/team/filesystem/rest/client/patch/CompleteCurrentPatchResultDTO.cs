/*
 * Result of completing the current patch. It has the cancel flag, out-of-sync shares, unchecked-in
 * configurations and three dilemma reports found in the abort and update results, and adds the
 * unresolved changes and an accept-queue size.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class CompleteCurrentPatchResultDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "cancelled", Order = 1)]
		public bool Cancelled { get; set; }
	
		[DataMemberAttribute(Name = "outOfSyncShares", Order = 2)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
	
		[DataMemberAttribute(Name = "configurationsWithUncheckedInChanges", Order = 3)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
	
		[DataMemberAttribute(Name = "sandboxUpdateDilemma", Order = 4)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
	
		[DataMemberAttribute(Name = "commitDilemma", Order = 5)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
	
		[DataMemberAttribute(Name = "updateDilemma", Order = 6)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
	
		/// <summary>
		/// UnresolvedChanges reuses VersionableChangeDTO, so each entry carries its own Resolved
		/// flag and change details.
		/// </summary>
		[DataMemberAttribute(Name = "unresolvedChanges", Order = 7)]
		public VersionableChangeDTO[] UnresolvedChanges { get; set; }
	
		/// <summary>
		/// AcceptQueueSize is a long and reads as 0 when the key is absent, which cannot be told
		/// apart from an empty queue.
		/// </summary>
		[DataMemberAttribute(Name = "acceptQueueSize", Order = 8)]
		public long AcceptQueueSize { get; set; }
	}
}
