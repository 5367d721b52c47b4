/*
 * Result of aborting the current patch: a cancel flag plus optional reports, namely commit,
 * sandbox-update and update dilemma objects, shares out of sync, and configurations with
 * unchecked-in changes. The same report members appear in the complete, process and update result
 * types, so code that reads one can be shared.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class AbortCurrentPatchResultDTO : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Cancelled is a plain bool, so a payload without the key reads as false, not as an
		/// unknown state.
		/// </summary>
		[DataMemberAttribute(Name = "cancelled", Order = 1)]
		public bool Cancelled { get; set; }
	
		[DataMemberAttribute(Name = "commitDilemma", Order = 2)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
	
		[DataMemberAttribute(Name = "configurationsWithUncheckedInChanges", Order = 3)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
	
		[DataMemberAttribute(Name = "outOfSyncShares", Order = 4)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
	
		[DataMemberAttribute(Name = "sandboxUpdateDilemma", Order = 5)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
	
		[DataMemberAttribute(Name = "updateDilemma", Order = 6)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
	}
}
