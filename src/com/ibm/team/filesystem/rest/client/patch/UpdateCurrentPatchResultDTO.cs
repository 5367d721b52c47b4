/*
 * Result of updating the current patch: the patch, the ids of the versionables and change details
 * that were resolved, and the cancel flag, out-of-sync, unchecked-in and dilemma reports also
 * found in the complete and abort results. A plain list of versionable ids comes last.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class UpdateCurrentPatchResultDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "currentPatch", Order = 1)]
		public CurrentPatchDTO CurrentPatch { get; set; }
	
		/// <summary>
		/// ResolvedVersionableIds and ResolvedChangeDetailIds are plain string arrays rather than
		/// DTOs. Each is null, not empty, when its key is absent.
		/// </summary>
		[DataMemberAttribute(Name = "resolvedVersionableIds", Order = 2)]
		public string[] ResolvedVersionableIds { get; set; }
	
		[DataMemberAttribute(Name = "resolvedChangeDetailIds", Order = 3)]
		public string[] ResolvedChangeDetailIds { get; set; }
	
		/// <summary>
		/// Cancelled sits at Order 4, after the resolved-id arrays, so the member sequence differs
		/// from the abort result even where the members match.
		/// </summary>
		[DataMemberAttribute(Name = "cancelled", Order = 4)]
		public bool Cancelled { get; set; }
	
		[DataMemberAttribute(Name = "outOfSyncShares", Order = 5)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
	
		[DataMemberAttribute(Name = "configurationsWithUncheckedInChanges", Order = 6)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
	
		[DataMemberAttribute(Name = "sandboxUpdateDilemma", Order = 7)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
	
		[DataMemberAttribute(Name = "commitDilemma", Order = 8)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
	
		[DataMemberAttribute(Name = "updateDilemma", Order = 9)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
	
		/// <summary>
		/// VersionableIds has Order 10, the last position, so it is written after every report
		/// member.
		/// </summary>
		[DataMemberAttribute(Name = "versionableIds", Order = 10)]
		public string[] VersionableIds { get; set; }
	}
}
