/*
 * Data contract gathering every outcome of an update into one object: flags and a conflict count,
 * arrays of problem change sets, configuration descriptors, components, component sync entries,
 * lock reports and stale data, the dilemma objects, and the nested structured reports. A payload
 * that omits a key leaves its array or object null and its flag false. Order runs from 1 to 31
 * without gaps and fixes where each key sits when serialized, so a new member needs a new number;
 * members sharing a number fall back to alphabetical order.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.rest.client.changeset {
	using ConfigurationDescriptorDTO = com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO;
	using ComponentDTO = com.ibm.team.filesystem.rest.client.core.ComponentDTO;

	//
	// This top-level DTO class is a compilation of all that the server
	// returns as the results of UPDATE
	//
	
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class WorkspaceUpdateResultDTO : Value {
		
		[DataMember(Name="acceptedSuspendedChanges", Order=1)]
		public bool AcceptedSuspendedChanges { get; set; }

		/// <summary>
		/// Three ProblemChangeSetsDTO arrays follow, distinguished only by their keys
		/// activeChangeSets, activeChangeSetsOverlap and activeChangeSetsInComponent.
		/// </summary>
		[DataMember(Name="activeChangeSets", Order=2)]
		public ProblemChangeSetsDTO[] ActiveChangeSets { get; set; }

		[DataMember(Name="activeChangeSetsOverlap", Order=3)]
		public ProblemChangeSetsDTO[] ActiveChangeSetsOverlap { get; set; }

		[DataMember(Name="activeChangeSetsInComponent", Order=4)]
		public ProblemChangeSetsDTO[] ActiveChangeSetsInComponent { get; set; }

		[DataMember(Name="cancelled", Order=5)]
		public bool Cancelled { get; set; }

		/// <summary>
		/// This is a bool, unlike the neighbouring members that are arrays, so it carries no item
		/// ids.
		/// </summary>
		[DataMember(Name="changeSetsAlreadyInHistory", Order=6)]
		public bool ChangeSetsAlreadyInHistory { get; set; }

		[DataMember(Name="changeSetsBlockedByPortInProgress", Order=7)]
		public ProblemChangeSetsDTO[] ChangeSetsBlockedByPortInProgress  { get; set; }

		[DataMember(Name="commitDilemma", Order=8)]
		public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }

		/// <summary>
		/// Five ConfigurationDescriptorDTO arrays share one type, from here to
		/// disconnectedComponents, and differ only by key; changing one's Order keeps its key but
		/// moves its serialized position.
		/// </summary>
		[DataMember(Name="componentFlowAdditions", Order=9)]
		public ConfigurationDescriptorDTO[] ComponentFlowAdditions { get; set; }

		[DataMember(Name="componentFlowDeletions", Order=10)]
		public ConfigurationDescriptorDTO[] ComponentFlowDeletions { get; set; }

		[DataMember(Name="componentReplacementCandidates", Order=11)]
		public ConfigurationDescriptorDTO[] ComponentReplacementCandidates { get; set; }

		[DataMember(Name="componentsAdded", Order=12)]
		public ConfigurationDescriptorDTO[] ComponentsAdded { get; set; }

		[DataMember(Name="configurationsWithUncheckedInChanges", Order=13)]
		public com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }

		[DataMember(Name="disconnectedComponents", Order=14)]
		public ConfigurationDescriptorDTO[] DisconnectedComponents { get; set; }
		
		[DataMember(Name="gap", Order=15)]
		public GapChangeSetsDTO[] Gap { get; set; }
	
		[DataMember(Name="outOfSyncShares", Order=16)]
		public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }

		[DataMember(Name="sandboxUpdateDilemma", Order=17)]
		public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }

		[DataMember(Name="staleData", Order=18)]
		public StaleDataDTO[] StaleData { get; set; }

		/// <summary>
		/// Each StructuredUpdateReportDTO holds its own component reports, which in turn hold
		/// baseline entries, so this data is nested three levels deep.
		/// </summary>
		[DataMember(Name="structuredResult", Order=19)]
		public StructuredUpdateReportDTO[] StructuredResult { get; set; }

		[DataMember(Name="updateDilemma", Order=20)]
		public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }

		/// <summary>
		/// This is a string array despite the singular key eclipseReadFailureMessage, so it may
		/// hold several messages or be null.
		/// </summary>
		[DataMember(Name="eclipseReadFailureMessage", Order=21)]
		public string[] EclipseReadFailureMessage { get; set; }

		[DataMember(Name="locksWereHeld", Order=22)]
		public StreamLockReportDTO[] LocksWereHeld { get; set; }

		[DataMember(Name="locksToAcquire", Order=23)]
		public StreamLockReportDTO[] LocksToAcquire { get; set; }

		/// <summary>
		/// Components appear both as ComponentDTO arrays and, for conflicting targets and multiple
		/// participants, as ComponentSyncDTO arrays.
		/// </summary>
		[DataMember(Name="componentsWithNWayConflicts", Order=24)]
		public ComponentDTO[] ComponentsWithNWayConflicts { get; set; }

		[DataMember(Name="componentsWithConflictingTargets", Order=25)]
		public ComponentSyncDTO[] ComponentsWithConflictingTargets { get; set; }

		[DataMember(Name="componentsWithMultipleParticipants", Order=26)]
		public ComponentSyncDTO[] ComponentsWithMultipleParticipants { get; set; }

		[DataMember(Name="noBackupBaselinesComponents", Order=27)]
		public ComponentDTO[] NoBackupBaselinesComponents { get; set; }

		[DataMember(Name="selectedComponentsInMultipleHierarchies", Order=28)]
		public ComponentDTO[] SelectedComponentsInMultipleHierarchies { get; set; }

		[DataMember(Name="subcomponentsInMultipleHierarchies", Order=29)]
		public ComponentDTO[] SubcomponentsInMultipleHierarchies { get; set; }

		[DataMember(Name="inaccessibleComponentsNotInSeed", Order=30)]
		public ComponentDTO[] InaccessibleComponentsNotInSeed { get; set; }

		/// <summary>
		/// This int reads as 0 when absent, so a missing value looks the same as no conflicts
		/// resolved.
		/// </summary>
		[DataMember(Name="numberConflictsResolved", Order=31)]
		public int NumberConflictsResolved { get; set; }
	}
}
