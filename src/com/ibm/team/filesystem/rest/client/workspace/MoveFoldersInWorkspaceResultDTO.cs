/*
 * Reports the outcome of moving folders as a cancelled flag, out-of-sync shares, configurations
 * with unchecked-in changes and three dilemma objects. The unchecked-in changes array takes Order
 * 3, so the sandbox update dilemma sits at Order 4, one place later than in
 * DeleteFoldersInWorkspaceResultDTO.
 */
namespace com.ibm.team.filesystem.rest.client.workspace {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class MoveFoldersInWorkspaceResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="cancelled", Order=1)]
		public bool Cancelled { get; set; }
		[DataMember(Name="outOfSyncShares", Order=2)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		[DataMember(Name="configurationsWithUncheckedInChanges", Order=3)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
		[DataMember(Name="sandboxUpdateDilemma", Order=4)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
		/// <summary>
		/// The commit and update dilemmas follow at Orders 5 and 6, and each is null when it is not
		/// sent.
		/// </summary>
		[DataMember(Name="commitDilemma", Order=5)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
		[DataMember(Name="updateDilemma", Order=6)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
	}
}
