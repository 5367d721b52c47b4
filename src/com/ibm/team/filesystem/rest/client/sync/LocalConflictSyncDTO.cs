using System.Runtime.Serialization;
using System.Xml.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// One local conflict found during replay. The attributes, content, deletion and move flags are
/// independent bools, and several may be true together.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class LocalConflictSyncDTO : Value{
/// <summary>
/// the file system resource name
/// </summary>

[DataMember(Name="name", Order = 1)]
public string Name { get; set; }
/// <summary>
/// the file system resource path
/// </summary>

[DataMember(Name="localPath", Order = 2)]
public string LocalPath { get; set; }
/// <summary>
/// the item involved in the conflict
/// </summary>

[DataMember(Name="versionableItemId", Order = 3)]
public string VersionableItemId { get; set; }
/// <summary>
/// the versionable item content type
/// </summary>

[DataMember(Name="versionableItemType", Order = 4)]
public string VersionableItemType { get; set; }
/// <summary>
/// true if the conflict is because of an attributes change 
/// </summary>

[DataMember(Name="attributesType", Order = 5)]
public bool AttributesType { get; set; }
/// <summary>
/// true if the conflict is because of an bi content change 
/// </summary>

[DataMember(Name="contentType", Order = 6)]
public bool ContentType { get; set; }
/// <summary>
/// true if the conflict is because of deletion edit/change or delete/edit
/// change 
/// </summary>

[DataMember(Name="deletionType", Order = 7)]
public bool DeletionType { get; set; }
/// <summary>
/// true if the conflict is because of an bi-move 
/// </summary>

[DataMember(Name="moveType", Order = 8)]
public bool MoveType { get; set; }
/// <summary>
/// the file system file sandbox path
/// </summary>

[DataMember(Name="sandboxPath", Order = 9)]
public string SandboxPath { get; set; }
/// <summary>
/// the possible path that was changed during replay
/// </summary>

[DataMember(Name="pathHint", Order = 10)]
public string PathHint { get; set; }
/// <summary>
/// the common ancestor of item version that is in conflict
/// </summary>

[DataMember(Name="commonAncestorVersionableStateId", Order = 11)]
public string CommonAncestorVersionableStateId { get; set; }
/// <summary>
/// the selected version of the item version that is in conflict
/// </summary>

[DataMember(Name="proposedContributorVersionableStateId", Order = 12)]
public string ProposedContributorVersionableStateId { get; set; }
/// <summary>
/// the conflict id
/// </summary>

[DataMember(Name="id", Order = 13)]
public int Id { get; set; }
/// <summary>
/// the type of the outgoing conflict
/// </summary>

[DataMember(Name="conflictTypeOutgoing", Order = 14)]
public string ConflictTypeOutgoing { get; set; }
/// <summary>
/// the type of the proposed/incoming conflict
/// </summary>

[DataMember(Name="conflictTypeProposed", Order = 15)]
public string ConflictTypeProposed { get; set; }
/// <summary>
/// the DeletedDuringReplayConflict conflict type
/// </summary>

[DataMember(Name="deletedDuringReplayVersionableItemId", Order = 16)]
public string DeletedDuringReplayVersionableItemId { get; set; }
}
}
