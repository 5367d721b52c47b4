/*
 * Result of processing the accept queue: the current patch, a cancel flag, the out-of-sync,
 * unchecked-in and dilemma reports shared with the patch result types, and the accept-queue size.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class ProcessAcceptQueueResultDTO : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// CurrentPatch is null when its key is absent, so a caller must handle that case before
		/// reading its Changes.
		/// </summary>
		[DataMemberAttribute(Name = "currentPatch", Order = 1)]
		public CurrentPatchDTO CurrentPatch { get; set; }
	
		[DataMemberAttribute(Name = "cancelled", Order = 2)]
		public bool Cancelled { get; set; }
	
		[DataMemberAttribute(Name = "outOfSyncShares", Order = 3)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
	
		[DataMemberAttribute(Name = "configurationsWithUncheckedInChanges", Order = 4)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
	
		[DataMemberAttribute(Name = "sandboxUpdateDilemma", Order = 5)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
	
		[DataMemberAttribute(Name = "commitDilemma", Order = 6)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
	
		[DataMemberAttribute(Name = "updateDilemma", Order = 7)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
	
		/// <summary>
		/// AcceptQueueSize is a long that reads as 0 when absent, which is the same value as an
		/// empty queue.
		/// </summary>
		[DataMemberAttribute(Name = "acceptQueueSize", Order = 8)]
		public long AcceptQueueSize { get; set; }
	}
}
