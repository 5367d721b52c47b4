/*
 * Reports the outcome of creating baselines as the created BaselineDTO array, a cancelled flag and
 * members for each kind of problem. The problems fall into three dilemma objects for commit,
 * sandbox update and update, and into arrays of configurations or change sets, split between
 * top-level configurations and those found in subcomponents. CreateBaselineSetResultDTO repeats
 * Orders 2 to 13 with the same keys and types.
 */
namespace com.ibm.team.filesystem.rest.client.workspace {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class CreateBaselineResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="baselines", Order=1)]
		public com.ibm.team.filesystem.rest.client.core.BaselineDTO[] Baselines { get; set; }
		/// <summary>
		/// A plain bool, and nothing here clears Baselines or the problem arrays when it is true,
		/// so read each member on its own.
		/// </summary>
		[DataMember(Name="cancelled", Order=2)]
		public bool Cancelled { get; set; }
		[DataMember(Name="commitDilemma", Order=3)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
		[DataMember(Name="configurationsWithConflicts", Order=4)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] ConfigurationsWithConflicts { get; set; }
		[DataMember(Name="configurationsWithUncheckedInChanges", Order=5)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
		[DataMember(Name="outOfSyncShares", Order=6)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		[DataMember(Name="sandboxUpdateDilemma", Order=7)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
		[DataMember(Name="updateDilemma", Order=8)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
		/// <summary>
		/// Orders 9 to 13 cover subcomponents, and the unchecked-in and conflict lists use the same
		/// element types as their top-level counterparts at Orders 4 and 5.
		/// </summary>
		[DataMember(Name="activeChangeSetsInSubcomponents", Order=9)]
		public com.ibm.team.filesystem.rest.client.changeset.ProblemChangeSetsDTO[] ActiveChangeSetsInSubcomponents { get; set; }
		/// <summary>
		/// Inaccessible and not-found configurations appear only for subcomponents, with no
		/// top-level member for them in this type.
		/// </summary>
		[DataMember(Name="inaccessibleConfigurationsInSubcomponents", Order=10)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] InaccessibleConfigurationsInSubcomponents { get; set; }
		[DataMember(Name="notFoundConfigurationsInSubcomponents", Order=11)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] NotFoundConfigurationsInSubcomponents { get; set; }
		[DataMember(Name="configurationsWithUncheckedInChangesInSubcomponents", Order=12)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChangesInSubcomponents { get; set; }
		[DataMember(Name="configurationsWithConflictsInSubcomponents", Order=13)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] ConfigurationsWithConflictsInSubcomponents { get; set; }
	}
}
