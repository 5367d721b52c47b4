/*
 * Reports the outcome of creating a baseline set as a single BaselineSetDTO, plus the same
 * cancelled flag, three dilemmas and problem arrays that CreateBaselineResultDTO has at Orders 2
 * to 13. Orders 14 and 15 add two lists not found there: configurations whose whole hierarchy is
 * not in the snapshot, and active change sets in configurations as well as in subcomponents. None
 * of the members sets IsRequired, so absent objects and arrays read as null and the flag reads as
 * false.
 */
namespace com.ibm.team.filesystem.rest.client.workspace {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class CreateBaselineSetResultDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// A single BaselineSetDTO object rather than an array, null when the key is absent.
		/// </summary>
		[DataMember(Name="baselineSet", Order=1)]
		public com.ibm.team.filesystem.rest.client.core.BaselineSetDTO BaselineSet { get; set; }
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
		[DataMember(Name="activeChangeSetsInSubcomponents", Order=9)]
		public com.ibm.team.filesystem.rest.client.changeset.ProblemChangeSetsDTO[] ActiveChangeSetsInSubcomponents { get; set; }
		[DataMember(Name="inaccessibleConfigurationsInSubcomponents", Order=10)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] InaccessibleConfigurationsInSubcomponents { get; set; }
		[DataMember(Name="notFoundConfigurationsInSubcomponents", Order=11)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] NotFoundConfigurationsInSubcomponents { get; set; }
		[DataMember(Name="configurationsWithUncheckedInChangesInSubcomponents", Order=12)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChangesInSubcomponents { get; set; }
		[DataMember(Name="configurationsWithConflictsInSubcomponents", Order=13)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] ConfigurationsWithConflictsInSubcomponents { get; set; }
		/// <summary>
		/// New at Order 14, after all the shared members, so the shared members keep the same
		/// positions they have in CreateBaselineResultDTO.
		/// </summary>
		[DataMember(Name="entireHierarchyNotIncludedInSnapshot", Order=14)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] EntireHierarchyNotIncludedInSnapshot { get; set; }
		/// <summary>
		/// Uses the same ProblemChangeSetsDTO element type as ActiveChangeSetsInSubcomponents at
		/// Order 9, but under a separate key for configurations.
		/// </summary>
		[DataMember(Name="activeChangeSetsInConfigurations", Order=15)]
		public com.ibm.team.filesystem.rest.client.changeset.ProblemChangeSetsDTO[] ActiveChangeSetsInConfigurations { get; set; }
	}
}
