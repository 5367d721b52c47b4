/*
 * Describes one workspace in a sync view by its own repository and identity, its ComponentSyncDTO
 * array, and two parallel groups of members for an incoming and an outgoing target. Each target
 * group carries a logged-in flag, repository id and URL, and workspace item id, name and type, and
 * the outgoing group adds a lock holder. SyncViewDTO holds arrays of these records.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class WorkspaceSyncDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="components", Order=1)]
		public ComponentSyncDTO[] Components { get; set; }
		[DataMember(Name="id", Order=2)]
		public int Id { get; set; }
		[DataMember(Name="repositoryId", Order=3)]
		public string RepositoryId { get; set; }
		[DataMember(Name="repositoryUrl", Order=4)]
		public string RepositoryUrl { get; set; }
		/// <summary>
		/// Booleans default to false, so an omitted logged-in flag reads the same as one sent as
		/// false.
		/// </summary>
		[DataMember(Name="repositoryLoggedIn", Order=5)]
		public bool RepositoryLoggedIn { get; set; }
		/// <summary>
		/// The target members are independent, so nothing checks that a target's id, URL and name
		/// arrive together, and any of them may be null.
		/// </summary>
		[DataMember(Name="targetIncomingRepositoryLoggedIn", Order=6)]
		public bool TargetIncomingRepositoryLoggedIn { get; set; }
		[DataMember(Name="targetIncomingRepositoryId", Order=7)]
		public string TargetIncomingRepositoryId { get; set; }
		[DataMember(Name="targetIncomingRepositoryUrl", Order=8)]
		public string TargetIncomingRepositoryUrl { get; set; }
		[DataMember(Name="targetIncomingWorkspaceItemId", Order=9)]
		public string TargetIncomingWorkspaceItemId { get; set; }
		[DataMember(Name="targetIncomingWorkspaceName", Order=10)]
		public string TargetIncomingWorkspaceName { get; set; }
		[DataMember(Name="targetIncomingWorkspaceType", Order=11)]
		public string TargetIncomingWorkspaceType { get; set; }
		[DataMember(Name="workspaceItemId", Order=12)]
		public string WorkspaceItemId { get; set; }
		[DataMember(Name="workspaceName", Order=13)]
		public string WorkspaceName { get; set; }
		/// <summary>
		/// The wire key is isStream, set by Name, so the property can be renamed without changing
		/// the payload.
		/// </summary>
		[DataMember(Name="isStream", Order=14)]
		public bool IsStream { get; set; }
		/// <summary>
		/// Order 15 places this array between the incoming and outgoing groups, so any new member
		/// needs an unused Order to keep the existing sequence.
		/// </summary>
		[DataMember(Name="flowTargetHierarchies", Order=15)]
		public com.ibm.team.filesystem.rest.client.core.ComponentHierarchyDTO[] FlowTargetHierarchies { get; set; }
		[DataMember(Name="targetOutgoingRepositoryLoggedIn", Order=16)]
		public bool TargetOutgoingRepositoryLoggedIn { get; set; }
		[DataMember(Name="targetOutgoingRepositoryId", Order=17)]
		public string TargetOutgoingRepositoryId { get; set; }
		[DataMember(Name="targetOutgoingRepositoryUrl", Order=18)]
		public string TargetOutgoingRepositoryUrl { get; set; }
		[DataMember(Name="targetOutgoingWorkspaceItemId", Order=19)]
		public string TargetOutgoingWorkspaceItemId { get; set; }
		[DataMember(Name="targetOutgoingWorkspaceName", Order=20)]
		public string TargetOutgoingWorkspaceName { get; set; }
		[DataMember(Name="targetOutgoingWorkspaceType", Order=21)]
		public string TargetOutgoingWorkspaceType { get; set; }
		/// <summary>
		/// A nested ContributorNameDTO, null when the key is absent.
		/// </summary>
		[DataMember(Name="targetOutgoingWorkspaceLockedBy", Order=22)]
		public com.ibm.team.filesystem.rest.client.locks.ContributorNameDTO TargetOutgoingWorkspaceLockedBy { get; set; }
	}
}
