/*
 * Declares data-contract classes for change-log trees and for the results of change-set operations
 * exchanged with a REST service; on each property the DataMember Name, not the C# property name,
 * is the serialized key. Change-log entries form a tree: the base entry holds child entries, and
 * each specialised entry kind extends it with its own fields. The change-set result classes repeat
 * a common group of members (a cancelled flag, dilemma objects, out-of-sync shares) and nest
 * smaller reports, such as update reports holding component reports holding baseline reports. The
 * classes contain no logic, and every property is a plain auto-property.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.changelog {
		/// <summary>
		/// Node of a change-log tree; the eight entry classes below derive from it, so each entry
		/// also carries a type string, an item id, a name and its own children.
		/// </summary>
		[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
	public class ChangeLogEntryDTO : Value {
		
		/// <summary>
		/// A free string rather than an enum, so any kind value read from the wire is kept as text;
		/// nothing shown here uses it to choose the C# subclass.
		/// </summary>
		[DataMember(Name = "entryType", Order=1)]
		public string EntryType {get;set;}
		
		[DataMember(Name = "itemId", Order=2)]
		public string ItemId {get;set;}
		
		/// <summary>
		/// Recursive: elements are typed as the base class, so reaching a subclass field such as
		/// Segments needs a type test on each element. The data-contract serializer does not run
		/// constructors, so the array stays null when the key is absent.
		/// </summary>
		[DataMember(Name = "childEntries", Order=3)]
		public ChangeLogEntryDTO[] ChildEntries {get;set;}
		
		[DataMember(Name = "entryName", Order=4)]
		public string EntryName {get;set;}
	}

	/// <summary>
	/// Baseline node in the change log, adding a numeric id, a creation time and a creator to the
	/// base entry fields.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
	public class ChangeLogBaselineEntryDTO : ChangeLogEntryDTO {
		
		/// <summary>
		/// Order restarts at 1 in each subclass because the serializer writes inherited members
		/// first, so baselineId comes after the base keys. This id is an int, while
		/// StructuredBaselineUpdateReportDTO.BaselineId is a long; each must match what the server
		/// sends for its own contract.
		/// </summary>
		[DataMember(Name = "baselineId", Order=1)]
		public int BaselineId {get;set;}
		
		/// <summary>
		/// A raw long with no conversion here; callers interpret it.
		/// </summary>
		[DataMember(Name = "creationDate", Order=2)]
		public long CreationDate {get;set;}
		
		[DataMember(Name = "creator", Order=3)]
		public ContributorDTO Creator {get;set;}
	}

	/// <summary>
	/// Change-set node in the change log; its creationDate and creator keys match those of the
	/// baseline entry.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
	public class ChangeLogChangeSetEntryDTO : ChangeLogEntryDTO {
		
		/// <summary>
		/// Typed as the work-item subclass rather than the base, so work-item number and resolver
		/// are reachable directly, unlike elements of ChildEntries.
		/// </summary>
		[DataMember(Name = "workItems", Order=1)]
		public ChangeLogWorkItemEntryDTO[] WorkItems {get;set;}
		
		[DataMember(Name = "creationDate", Order=2)]
		public long CreationDate {get;set;}
		
		[DataMember(Name = "creator", Order=3)]
		public ContributorDTO Creator {get;set;}
	}

	/// <summary>
	/// Component node in the change log, whose only addition is a change-type string.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
	public class ChangeLogComponentEntryDTO : ChangeLogEntryDTO {
		
		[DataMember(Name = "changeType", Order=1)]
		public string ChangeType {get;set;}
	}

	/// <summary>
	/// Node carrying a flow-direction string, kept as raw text.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
	public class ChangeLogDirectionEntryDTO : ChangeLogEntryDTO {
		
		[DataMember(Name = "flowDirection", Order=1)]
		public string FlowDirection {get;set;}
	}

	/// <summary>
	/// Root node identifying a repository by both an id string and a URI string.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
	public class ChangeLogRootEntryDTO : ChangeLogEntryDTO {
		
		[DataMember(Name = "repositoryId", Order=1)]
		public string RepositoryId {get;set;}
		
		[DataMember(Name = "repositoryUri", Order=2)]
		public string RepositoryUri {get;set;}
	}

	/// <summary>
	/// Versionable node whose path is split into segments.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
	public class ChangeLogVersionableEntryDTO : ChangeLogEntryDTO {
		
		/// <summary>
		/// Holds the path as separate strings in array order; joining them into a path is left to
		/// callers.
		/// </summary>
		[DataMember(Name = "segments", Order=1)]
		public string[] Segments {get;set;}
		
		/// <summary>
		/// Defaults to false when the key is missing, because a bool member cannot be null.
		/// </summary>
		[DataMember(Name = "resolved", Order=2)]
		public bool Resolved {get;set;}
	}

	/// <summary>
	/// Work-item node, reachable both as a change-log child and through
	/// ChangeLogChangeSetEntryDTO.WorkItems.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
	public class ChangeLogWorkItemEntryDTO : ChangeLogEntryDTO {
		
		/// <summary>
		/// A long, so large work-item numbers are held without truncation.
		/// </summary>
		[DataMember(Name = "workItemNumber", Order=1)]
		public long WorkItemNumber {get;set;}
		
		[DataMember(Name = "resolver", Order=2)]
		public ContributorDTO Resolver {get;set;}
	}

}

	namespace com.ibm.team.filesystem.rest.client.changeset {
	
		/// <summary>
		/// Reports two separate outcomes, the forward link and the back link, so either can be true
		/// without the other.
		/// </summary>
		[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class AddChangeRequestDTO : Value {
		
		[DataMember(Name = "linkAdded", Order=1)]
		public bool LinkAdded {get;set;}
		
		[DataMember(Name = "backLinkAdded", Order=2)]
		public bool BackLinkAdded {get;set;}
	}

	/// <summary>
	/// Describes a project link by type, label and target service URL, all as strings.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class AssociateChangeRequestInfoDTO : Value {
		
		[DataMember(Name = "projectLinkType", Order=1)]
		public string ProjectLinkType {get;set;}
		
		[DataMember(Name = "projectLinkLabel", Order=2)]
		public string ProjectLinkLabel {get;set;}
		
		[DataMember(Name = "projectLinkTargetServiceUrl", Order=3)]
		public string ProjectLinkTargetServiceUrl {get;set;}
	}

	/// <summary>
	/// Pairs a shareable with a location string.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class BackupInShedDTO : Value {
		
		[DataMember(Name = "shareable", Order=1)]
		public ShareableDTO Shareable {get;set;}
		
		[DataMember(Name = "shedLocation", Order=2)]
		public string ShedLocation {get;set;}
	}

	/// <summary>
	/// Outcome of a check-in, with the cancelled flag and dilemma members that the other result
	/// classes also carry.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class CheckInResultDTO : Value {
		
		[DataMember(Name = "cancelled", Order=1)]
		public bool Cancelled {get;set;}
		
		/// <summary>
		/// A plain string array, not change-set objects; empty or null both mean nothing is listed.
		/// </summary>
		[DataMember(Name = "changeSetsCommitted", Order=2)]
		public string[] ChangeSetsCommitted {get;set;}
		
		/// <summary>
		/// The partial name rest.client.dilemma is resolved by C# through the enclosing namespaces
		/// to com.ibm.team.filesystem.rest.client.dilemma; the result classes below use the same
		/// form.
		/// </summary>
		[DataMember(Name = "commitDilemma", Order=3)]
		public rest.client.dilemma.CommitDilemmaDTO CommitDilemma {get;set;}
		
		[DataMember(Name = "outOfSyncShares", Order=4)]
		public ShareDTO[] OutOfSyncShares {get;set;}
		
		[DataMember(Name = "sandboxUpdateDilemma", Order=5)]
		public rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma {get;set;}
		
		[DataMember(Name = "updateDilemma", Order=6)]
		public rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma {get;set;}
	}

}

	namespace com.ibm.team.filesystem.rest.client.core {
	
		/// <summary>
		/// Sits in the core namespace but is used by the changeset result classes, which reach it
		/// through the using directive at the top of the file.
		/// </summary>
		[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
	public class ConfigurationWithUncheckedInChangesDTO : Value {
		
		/// <summary>
		/// An int; a missing key reads as 0.
		/// </summary>
		[DataMember(Name = "changeCount", Order=1)]
		public int ChangeCount {get;set;}
		
		[DataMember(Name = "configuration", Order=2)]
		public ConfigurationDescriptorDTO Configuration {get;set;}
	}

}

	namespace com.ibm.team.filesystem.rest.client.changeset {
	
		/// <summary>
		/// The only member is the item id string of the change set.
		/// </summary>
		[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class CreateResultDTO : Value {
		
		[DataMember(Name = "changeSetItemId", Order=1)]
		public string ChangeSetItemId {get;set;}
	}

	/// <summary>
	/// The largest result class: besides the common cancelled, dilemma and share members, it
	/// reports history reordering, locks and structured per-workspace reports.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class DeliverResultDTO : Value {
		
		[DataMember(Name = "cancelled", Order=1)]
		public bool Cancelled {get;set;}
		
		[DataMember(Name = "commitDilemma", Order=2)]
		public rest.client.dilemma.CommitDilemmaDTO CommitDilemma {get;set;}
		
		/// <summary>
		/// Booleans such as this default to false when absent, so a missing key reads the same as
		/// an explicit false.
		/// </summary>
		[DataMember(Name = "componentsToFlow", Order=3)]
		public bool ComponentsToFlow {get;set;}
		
		[DataMember(Name = "configurationsWithUncheckedInChanges", Order=4)]
		public ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges {get;set;}
		
		[DataMember(Name = "deliveryRequiresHistoryReordering", Order=5)]
		public DeliveryRequiresHistoryReorderingDTO[] DeliveryRequiresHistoryReordering {get;set;}
		
		[DataMember(Name = "flowToNonDefaultTarget", Order=6)]
		public bool FlowToNonDefaultTarget {get;set;}
		
		[DataMember(Name = "outOfSyncShares", Order=7)]
		public ShareDTO[] OutOfSyncShares {get;set;}
		
		/// <summary>
		/// Lock reports appear under two keys, locksToRelease and locksWereHeld, with the same
		/// element type; only the key tells the two lists apart.
		/// </summary>
		[DataMember(Name = "locksToRelease", Order=8)]
		public rest.client.locks.StreamLockReportDTO[] LocksToRelease {get;set;}
		
		[DataMember(Name = "locksWereHeld", Order=9)]
		public rest.client.locks.StreamLockReportDTO[] LocksWereHeld {get;set;}
		
		/// <summary>
		/// Three levels deep: each report lists components, and each component lists baselines.
		/// </summary>
		[DataMember(Name = "structuredResult", Order=10)]
		public StructuredUpdateReportDTO[] StructuredResult {get;set;}
		
		[DataMember(Name = "sandboxUpdateDilemma", Order=11)]
		public rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma {get;set;}
		
		[DataMember(Name = "updateDilemma", Order=12)]
		public rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma {get;set;}
	}

	/// <summary>
	/// Names the workspace, target workspace and component as three item id strings.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class DeliveryRequiresHistoryReorderingDTO : Value {
		
		[DataMember(Name = "workspaceItemId", Order=1)]
		public string WorkspaceItemId {get;set;}
		
		[DataMember(Name = "targetWorkspaceItemId", Order=2)]
		public string TargetWorkspaceItemId {get;set;}
		
		[DataMember(Name = "componentItemId", Order=3)]
		public string ComponentItemId {get;set;}
	}

	/// <summary>
	/// Same members and Order values as SuspendResultDTO, so the two serialize with the same key
	/// sequence.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class DiscardResultDTO : Value {
		
		[DataMember(Name = "cancelled", Order=1)]
		public bool Cancelled {get;set;}
		
		[DataMember(Name = "commitDilemma", Order=2)]
		public rest.client.dilemma.CommitDilemmaDTO CommitDilemma {get;set;}
		
		[DataMember(Name = "configurationsWithUncheckedInChanges", Order=3)]
		public ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges {get;set;}
		
		[DataMember(Name = "outOfSyncShares", Order=4)]
		public ShareDTO[] OutOfSyncShares {get;set;}
		
		[DataMember(Name = "sandboxUpdateDilemma", Order=5)]
		public rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma {get;set;}
		
		[DataMember(Name = "updateDilemma", Order=6)]
		public rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma {get;set;}
	}

	/// <summary>
	/// Same fields as ProblemChangeSetsDTO plus handlingSuspended, which is placed second and
	/// shifts the later Order values by one.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class GapChangeSetsDTO : Value {
		
		[DataMember(Name = "changeSetItemIds", Order=1)]
		public string[] ChangeSetItemIds {get;set;}
		
		[DataMember(Name = "handlingSuspended", Order=2)]
		public bool HandlingSuspended {get;set;}
		
		[DataMember(Name = "repositoryId", Order=3)]
		public string RepositoryId {get;set;}
		
		[DataMember(Name = "repositoryURL", Order=4)]
		public string RepositoryURL {get;set;}
		
		[DataMember(Name = "workspaceItemId", Order=5)]
		public string WorkspaceItemId {get;set;}
	}

	/// <summary>
	/// Carries the repository, the workspace and two int counts, of changes and of uploads.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class NonAtomicCheckInDTO : Value {
		
		[DataMember(Name = "repositoryURL", Order=1)]
		public string RepositoryURL {get;set;}
		
		[DataMember(Name = "workspaceItemId", Order=2)]
		public string WorkspaceItemId {get;set;}
		
		[DataMember(Name = "numChanges", Order=3)]
		public int NumChanges {get;set;}
		
		[DataMember(Name = "numUploads", Order=4)]
		public int NumUploads {get;set;}
	}

	/// <summary>
	/// Used by ResumeResultDTO.ActiveChangeSetsOverlap to list change sets per workspace and
	/// repository.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class ProblemChangeSetsDTO : Value {
		
		[DataMember(Name = "changeSetItemIds", Order=1)]
		public string[] ChangeSetItemIds {get;set;}
		
		[DataMember(Name = "repositoryId", Order=2)]
		public string RepositoryId {get;set;}
		
		[DataMember(Name = "repositoryURL", Order=3)]
		public string RepositoryURL {get;set;}
		
		[DataMember(Name = "workspaceItemId", Order=4)]
		public string WorkspaceItemId {get;set;}
	}

	/// <summary>
	/// Mirror of AddChangeRequestDTO, but the back-link flag is written first here.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class RemoveChangeRequestDTO : Value {
		
		[DataMember(Name = "backLinkRemoved", Order=1)]
		public bool BackLinkRemoved {get;set;}
		
		[DataMember(Name = "linkRemoved", Order=2)]
		public bool LinkRemoved {get;set;}
	}

	/// <summary>
	/// Same members as SuspendResultDTO with activeChangeSetsOverlap placed first, which raises
	/// each later Order value by one.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class ResumeResultDTO : Value {
		
		[DataMember(Name = "activeChangeSetsOverlap", Order=1)]
		public ProblemChangeSetsDTO[] ActiveChangeSetsOverlap {get;set;}
		
		[DataMember(Name = "cancelled", Order=2)]
		public bool Cancelled {get;set;}
		
		[DataMember(Name = "commitDilemma", Order=3)]
		public rest.client.dilemma.CommitDilemmaDTO CommitDilemma {get;set;}
		
		[DataMember(Name = "configurationsWithUncheckedInChanges", Order=4)]
		public ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges {get;set;}
		
		[DataMember(Name = "outOfSyncShares", Order=5)]
		public ShareDTO[] OutOfSyncShares {get;set;}
		
		[DataMember(Name = "sandboxUpdateDilemma", Order=6)]
		public rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma {get;set;}
		
		[DataMember(Name = "updateDilemma", Order=7)]
		public rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma {get;set;}
	}

	/// <summary>
	/// Two parallel sets of repository id, URL and workspace id; the source-prefixed set is kept
	/// separate from the unprefixed one.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class StaleDataDTO : Value {
		
		[DataMember(Name = "repositoryId", Order=1)]
		public string RepositoryId {get;set;}
		
		[DataMember(Name = "repositoryURL", Order=2)]
		public string RepositoryURL {get;set;}
		
		[DataMember(Name = "sourceRepositoryId", Order=3)]
		public string SourceRepositoryId {get;set;}
		
		[DataMember(Name = "sourceRepositoryURL", Order=4)]
		public string SourceRepositoryURL {get;set;}
		
		[DataMember(Name = "sourceWorkspaceItemId", Order=5)]
		public string SourceWorkspaceItemId {get;set;}
		
		[DataMember(Name = "workspaceItemId", Order=6)]
		public string WorkspaceItemId {get;set;}
	}

	/// <summary>
	/// Innermost level of the structured update report.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class StructuredBaselineUpdateReportDTO : Value {
		
		[DataMember(Name = "baselineId", Order=1)]
		public long BaselineId {get;set;}
		
		[DataMember(Name = "baselineItemId", Order=2)]
		public string BaselineItemId {get;set;}
		
		[DataMember(Name = "baselineName", Order=3)]
		public string BaselineName {get;set;}
	}

	/// <summary>
	/// Middle level: a component with its baselines and two lists of item id strings.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class StructuredComponentUpdateReportDTO : Value {
		
		[DataMember(Name = "baselines", Order=1)]
		public StructuredBaselineUpdateReportDTO[] Baselines {get;set;}
		
		[DataMember(Name = "changeSetItemIds", Order=2)]
		public string[] ChangeSetItemIds {get;set;}
		
		[DataMember(Name = "conflictedItemIds", Order=3)]
		public string[] ConflictedItemIds {get;set;}
		
		[DataMember(Name = "componentItemId", Order=4)]
		public string ComponentItemId {get;set;}
		
		[DataMember(Name = "componentName", Order=5)]
		public string ComponentName {get;set;}
	}

	/// <summary>
	/// Top level of the structured report, one per workspace.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class StructuredUpdateReportDTO : Value {
		
		[DataMember(Name = "components", Order=1)]
		public StructuredComponentUpdateReportDTO[] Components {get;set;}
		
		[DataMember(Name = "hasConflicts", Order=2)]
		public bool HasConflicts {get;set;}
		
		[DataMember(Name = "repositoryId", Order=3)]
		public string RepositoryId {get;set;}
		
		/// <summary>
		/// The key is repositoryUrl, while the other classes in this namespace use repositoryURL;
		/// keys are case-sensitive, so the two spellings cannot be swapped.
		/// </summary>
		[DataMember(Name = "repositoryUrl", Order=4)]
		public string RepositoryUrl {get;set;}
		
		[DataMember(Name = "workspaceItemId", Order=5)]
		public string WorkspaceItemId {get;set;}
		
		[DataMember(Name = "workspaceName", Order=6)]
		public string WorkspaceName {get;set;}
	}

	/// <summary>
	/// Same members and Order values as DiscardResultDTO.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class SuspendResultDTO : Value {
		
		[DataMember(Name = "cancelled", Order=1)]
		public bool Cancelled {get;set;}
		
		[DataMember(Name = "commitDilemma", Order=2)]
		public rest.client.dilemma.CommitDilemmaDTO CommitDilemma {get;set;}
		
		[DataMember(Name = "configurationsWithUncheckedInChanges", Order=3)]
		public ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges {get;set;}
		
		[DataMember(Name = "outOfSyncShares", Order=4)]
		public ShareDTO[] OutOfSyncShares {get;set;}
		
		[DataMember(Name = "sandboxUpdateDilemma", Order=5)]
		public rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma {get;set;}
		
		[DataMember(Name = "updateDilemma", Order=6)]
		public rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma {get;set;}
	}

	/// <summary>
	/// Carries only the four members shared with UndoLocalChangesResultDTO, with neither
	/// commitDilemma nor configurationsWithUncheckedInChanges.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class UndoCheckedInChangesResultDTO : Value {
		
		[DataMember(Name = "cancelled", Order=1)]
		public bool Cancelled {get;set;}
		
		[DataMember(Name = "outOfSyncShares", Order=2)]
		public ShareDTO[] OutOfSyncShares {get;set;}
		
		[DataMember(Name = "sandboxUpdateDilemma", Order=3)]
		public rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma {get;set;}
		
		[DataMember(Name = "updateDilemma", Order=4)]
		public rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma {get;set;}
	}

	/// <summary>
	/// Identical in keys and Order to UndoCheckedInChangesResultDTO, so the two serialize the same
	/// way.
	/// </summary>
	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
	public class UndoLocalChangesResultDTO : Value {
		
		[DataMember(Name = "cancelled", Order=1)]
		public bool Cancelled {get;set;}
		
		[DataMember(Name = "outOfSyncShares", Order=2)]
		public ShareDTO[] OutOfSyncShares {get;set;}
		
		[DataMember(Name = "sandboxUpdateDilemma", Order=3)]
		public rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma {get;set;}
		
		[DataMember(Name = "updateDilemma", Order=4)]
		public rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma {get;set;}
	}

}
