/*
 * Data contract combining a cancelled flag, out-of-sync shares, two ConflictedChangeDTO arrays,
 * configurations with unchecked-in changes, and all three dilemma objects.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.conflict {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.conflict")]
	public class ResolveAsMergedResultDTO : Value {
		[DataMember(Name="cancelled", Order=1)]
		public bool Cancelled { get; set; }

		[DataMember(Name="outOfSyncShares", Order=2)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }

		/// <summary>
		/// missingRequiredChanges and unmergedChanges share the ConflictedChangeDTO type and are
		/// told apart only by key, so a changed Name would leave that list null on read.
		/// </summary>
		[DataMember(Name="missingRequiredChanges", Order=3)]
		public ConflictedChangeDTO[] MissingRequiredChanges { get; set; }

		[DataMember(Name="unmergedChanges", Order=4)]
		public ConflictedChangeDTO[] UnmergedChanges { get; set; }

		[DataMember(Name="configurationsWithUncheckedInChanges", Order=5)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
		
		/// <summary>
		/// Here the dilemma objects sit at Orders 6 to 8, after all the arrays.
		/// </summary>
		[DataMember(Name="sandboxUpdateDilemma", Order=6)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
		
		[DataMember(Name="commitDilemma", Order=7)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }

		[DataMember(Name="updateDilemma", Order=8)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
	}
}
