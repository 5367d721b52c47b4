/*
 * Carries the result of a workspace put: the updated workspace details, arrays of shares,
 * configurations and components that the operation touched or flagged, a component hierarchy
 * result, and three dilemma objects. Members are written by their Order values after any members
 * of the Value base, so inserting or renumbering a member changes the wire order. Any array or
 * object missing from the input stays null, and Cancelled stays false.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.rest.client.workspace {
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.workspace")]
	public class PutWorkspaceResultDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="cancelled",Order=1)]
		public bool Cancelled { get; set; }
		[DataMember(Name="workspace",Order=2)]
		public com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO Workspace { get; set; }
		[DataMember(Name="outOfSyncShares",Order=3)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
		[DataMember(Name="configurationsWithUncheckedInChanges",Order=4)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
		[DataMember(Name="componentsAdded",Order=5)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO[] ComponentsAdded { get; set; }
		[DataMember(Name="componentsCreated",Order=6)]
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] ComponentsCreated { get; set; }
		/// <summary>
		/// This type has no namespace prefix, so it resolves within the workspace namespace of this
		/// file.
		/// </summary>
		[DataMember(Name="componentHierarchyUpdateResult",Order=7)]
		public ComponentHierarchyUpdateResultDTO ComponentHierarchyUpdateResult { get; set; }
		/// <summary>
		/// The three dilemma members have distinct types and are set independently, so any of them
		/// may be null whatever the others hold.
		/// </summary>
		[DataMember(Name="sandboxUpdateDilemma",Order=8)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
		[DataMember(Name="commitDilemma",Order=9)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
		[DataMember(Name="updateDilemma",Order=10)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
		/// <summary>
		/// Several members share the ComponentDTO array type and differ only by wire name, so each
		/// Name must stay exactly as written to keep the lists apart.
		/// </summary>
		[DataMember(Name="noBackupBaselinesComponents",Order=11)]
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] NoBackupBaselinesComponents { get; set; }
		[DataMember(Name="selectedComponentsWithMultipleParticipants",Order=12)]
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] SelectedComponentsWithMultipleParticipants { get; set; }
		[DataMember(Name="subcomponentsWithMultipleParticipants",Order=13)]
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] SubcomponentsWithMultipleParticipants { get; set; }
		[DataMember(Name="componentsRemoved",Order=14)]
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] ComponentsRemoved { get; set; }
		[DataMember(Name="inaccessibleComponentsNotInSeed",Order=15)]
		public com.ibm.team.filesystem.rest.client.core.ComponentDTO[] InaccessibleComponentsNotInSeed { get; set; }
	}
}
