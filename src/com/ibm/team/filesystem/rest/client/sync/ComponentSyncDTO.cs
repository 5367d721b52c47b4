using System.Runtime.Serialization;
using System.Xml.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.rest.client.patch;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// Full synchronization state of one component across local, incoming-target and outgoing-target
/// workspaces. With fifty members, renumbering any Order shifts the XML contract for all later
/// members.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class ComponentSyncDTO : Value{
/// <summary>
/// is this component "local"?
/// </summary>

[DataMember(Name="local", Order = 1)]
public bool Local { get; set; }
/// <summary>
/// The component's name
/// </summary>

[DataMember(Name="componentName", Order = 2)]
public string ComponentName { get; set; }
/// <summary>
/// The component's ID.
/// </summary>

[DataMember(Name="componentItemId", Order = 3)]
public string ComponentItemId { get; set; }
/// <summary>
/// what is the local component's current outgoing change set?
/// </summary>

[DataMember(Name="currentOutgoingChangeSetItemId", Order = 4)]
public string CurrentOutgoingChangeSetItemId { get; set; }
/// <summary>
/// the id to use for other api's
/// </summary>

[DataMember(Name="id", Order = 5)]
public int Id { get; set; }
/// <summary>
/// incoming baselines not yet accepted into this component
/// </summary>

[DataMember(Name="incomingBaselines", Order = 6)]
public BaselineSyncDTO[] IncomingBaselines { get; set; }
/// <summary>
/// incoming changesets that are after our basis on the incoming stream
/// </summary>

[DataMember(Name="incomingChangeSetsAfterBasis", Order = 7)]
public ChangeSetSyncDTO[] IncomingChangeSetsAfterBasis { get; set; }
/// <summary>
/// outgoing baselines not yet accepted into the outgoing component
/// </summary>

[DataMember(Name="outgoingBaselines", Order = 8)]
public BaselineSyncDTO[] OutgoingBaselines { get; set; }
/// <summary>
/// outgoing changesets that are after our basis on the incoming stream
/// </summary>

[DataMember(Name="outgoingChangeSetsAfterBasis", Order = 9)]
public ChangeSetSyncDTO[] OutgoingChangeSetsAfterBasis { get; set; }
/// <summary>
/// is this component fully loaded?
/// </summary>

[DataMember(Name="loaded", Order = 10)]
public bool Loaded { get; set; }
/// <summary>
/// is this the component's private component ?
/// </summary>

[DataMember(Name="privateType", Order = 11)]
public bool PrivateType { get; set; }
/// <summary>
/// replaced by a new, remote component inclusion?
/// </summary>

[DataMember(Name="replaced", Order = 12)]
public bool Replaced { get; set; }
/// <summary>
/// replaced by a new, local component inclusion?
/// </summary>

[DataMember(Name="replacedLocal", Order = 13)]
public bool ReplacedLocal { get; set; }
/// <summary>
/// suspended outgoing changesets
/// </summary>

[DataMember(Name="suspended", Order = 14)]
public ChangeSetSyncDTO[] Suspended { get; set; }
/// <summary>
/// local repository's id
/// </summary>

[DataMember(Name="localRepositoryId", Order = 15)]
public string LocalRepositoryId { get; set; }
/// <summary>
/// local repository's url
/// </summary>

[DataMember(Name="localRepositoryUrl", Order = 16)]
public string LocalRepositoryUrl { get; set; }
/// <summary>
/// local repository's user is logged in?
/// </summary>

[DataMember(Name="localRepositoryLoggedIn", Order = 17)]
public bool LocalRepositoryLoggedIn { get; set; }
/// <summary>
/// local repository's workspace id
/// </summary>

[DataMember(Name="localWorkspaceItemId", Order = 18)]
public string LocalWorkspaceItemId { get; set; }
/// <summary>
/// local repository's workspace's name
/// </summary>

[DataMember(Name="localWorkspaceName", Order = 19)]
public string LocalWorkspaceName { get; set; }
/// <summary>
/// is the component an addition?
/// </summary>

[DataMember(Name="localAddedType", Order = 20)]
public bool LocalAddedType { get; set; }
/// <summary>
/// is the component a removal?
/// </summary>

[DataMember(Name="localRemovedType", Order = 21)]
public bool LocalRemovedType { get; set; }
/// <summary>
/// the local workspace is a stream
/// </summary>

[DataMember(Name="islocalStream", Order = 22)]
public bool IslocalStream { get; set; }
/// <summary>
/// Target Incoming's repository's id
/// </summary>

[DataMember(Name="targetIncomingRepositoryId", Order = 23)]
public string TargetIncomingRepositoryId { get; set; }
/// <summary>
/// Target Incoming's repository's Url
/// </summary>

[DataMember(Name="targetIncomingRepositoryUrl", Order = 24)]
public string TargetIncomingRepositoryUrl { get; set; }
/// <summary>
/// Target Incoming's repository's user is logged in?
/// </summary>

[DataMember(Name="targetIncomingRepositoryLoggedIn", Order = 25)]
public bool TargetIncomingRepositoryLoggedIn { get; set; }
/// <summary>
/// Target Incoming's workspace's id
/// </summary>

[DataMember(Name="targetIncomingWorkspaceItemId", Order = 26)]
public string TargetIncomingWorkspaceItemId { get; set; }
/// <summary>
/// Target Incoming's workspace's name
/// </summary>

[DataMember(Name="targetIncomingWorkspaceName", Order = 27)]
public string TargetIncomingWorkspaceName { get; set; }
/// <summary>
/// is the component a target incoming addition?
/// </summary>

[DataMember(Name="targetAddedType", Order = 28)]
public bool TargetAddedType { get; set; }
/// <summary>
/// is the component a target incoming removal?
/// </summary>

[DataMember(Name="targetRemovedType", Order = 29)]
public bool TargetRemovedType { get; set; }
/// <summary>
/// the target incomig workspace is a stream
/// </summary>

[DataMember(Name="isTargetIncomingStream", Order = 30)]
public bool IsTargetIncomingStream { get; set; }
/// <summary>
/// unresolved incoming file system conflicts
/// </summary>

[DataMember(Name="unresolved", Order = 31)]
public UnresolvedFolderSyncDTO[] Unresolved { get; set; }
/// <summary>
/// link connecting to the download url for the current "accept patch" for
/// thiscomponent, if any.
/// </summary>

[DataMember(Name="currentPatch", Order = 32)]
public CurrentPatchDTO CurrentPatch { get; set; }
/// <summary>
/// How large is the cross-component accept queue that's waiting on this
/// component component for content (or everything)
/// </summary>

[DataMember(Name="acceptQueueSize", Order = 33)]
public long AcceptQueueSize { get; set; }
/// <summary>
/// local baseline
/// </summary>

[DataMember(Name="localBaseline", Order = 34)]
public BaselineSyncDTO LocalBaseline { get; set; }
/// <summary>
/// what is our remote stream's last known incoming baseline?
/// </summary>

[DataMember(Name="remoteIncomingBaseline", Order = 35)]
public BaselineSyncDTO RemoteIncomingBaseline { get; set; }
/// <summary>
/// target change for the incoming
/// </summary>

[DataMember(Name="targetIncoming", Order = 36)]
public bool TargetIncoming { get; set; }
/// <summary>
/// target change for the outgoing
/// </summary>

[DataMember(Name="targetOutgoing", Order = 37)]
public bool TargetOutgoing { get; set; }
/// <summary>
/// target outgoing repo id
/// </summary>

[DataMember(Name="targetOutgoingRepositoryId", Order = 38)]
public string TargetOutgoingRepositoryId { get; set; }
/// <summary>
/// target outgoing repo url
/// </summary>

[DataMember(Name="targetOutgoingRepositoryUrl", Order = 39)]
public string TargetOutgoingRepositoryUrl { get; set; }
/// <summary>
/// target outgoing repo loggedin
/// </summary>

[DataMember(Name="targetOutgoingRepositoryLoggedIn", Order = 40)]
public bool TargetOutgoingRepositoryLoggedIn { get; set; }
/// <summary>
/// target outgoing workspace item id
/// </summary>

[DataMember(Name="targetOutgoingWorkspaceItemId", Order = 41)]
public string TargetOutgoingWorkspaceItemId { get; set; }
/// <summary>
/// target outgoing workspace name
/// </summary>

[DataMember(Name="targetOutgoingWorkspaceName", Order = 42)]
public string TargetOutgoingWorkspaceName { get; set; }
/// <summary>
/// target outgoing workspace locked by
/// </summary>

[DataMember(Name="targetOutgoingLockedBy", Order = 43)]
public ContributorNameDTO TargetOutgoingLockedBy { get; set; }
/// <summary>
/// target outgoing workspace is a stream
/// </summary>

[DataMember(Name="isTargetOutgoingStream", Order = 44)]
public bool IsTargetOutgoingStream { get; set; }
/// <summary>
/// what is our remote stream's last known outgoing baseline?
/// </summary>

[DataMember(Name="remoteOutgoingBaseline", Order = 45)]
public BaselineSyncDTO RemoteOutgoingBaseline { get; set; }
/// <summary>
/// at local baseline
/// </summary>

[DataMember(Name="atLocalBaseline", Order = 46)]
public bool AtLocalBaseline { get; set; }
/// <summary>
/// incoming target at incoming baseline
/// </summary>

[DataMember(Name="incomingTargetAtIncomingBaseline", Order = 47)]
public bool IncomingTargetAtIncomingBaseline { get; set; }
/// <summary>
/// outgoing target at outgoing baseline
/// </summary>

[DataMember(Name="outgoingTargetAtOutgoingBaseline", Order = 48)]
public bool OutgoingTargetAtOutgoingBaseline { get; set; }
/// <summary>
/// our incoming target is scoped to the incoming target
/// </summary>

[DataMember(Name="isScopedToCurrentIncomingTarget", Order = 49)]
public bool IsScopedToCurrentIncomingTarget { get; set; }
/// <summary>
/// our outgoing target is scoped to the outgoing target
/// </summary>

[DataMember(Name="isScopedToCurrentOutgoingTarget", Order = 50)]
public bool IsScopedToCurrentOutgoingTarget { get; set; }
}
}
