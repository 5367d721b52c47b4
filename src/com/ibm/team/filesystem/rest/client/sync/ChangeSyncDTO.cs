using System.Runtime.Serialization;
using System.Xml.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.dtos;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// One versionable change. The add, delete, modify, move and noop flags are separate bools, so
/// nothing here enforces that only one is set; a move can also carry a content change.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class ChangeSyncDTO : Value{
/// <summary>
/// Does this change correspond to the addition of a file, folder or symlink?
/// </summary>

[DataMember(Name="addType", Order = 1)]
public bool AddType { get; set; }
/// <summary>
/// ID of the resulting state
/// </summary>

[DataMember(Name="afterStateId", Order = 2)]
public string AfterStateId { get; set; }
/// <summary>
/// ID of the state we were before
/// </summary>

[DataMember(Name="beforeStateId", Order = 3)]
public string BeforeStateId { get; set; }
/// <summary>
/// this change is a content change
/// </summary>

[DataMember(Name="contentChange", Order = 4)]
public bool ContentChange { get; set; }
/// <summary>
/// Does this change correspond to the deletion of a file, folder or symlink?
/// </summary>

[DataMember(Name="deleteType", Order = 5)]
public bool DeleteType { get; set; }
/// <summary>
/// the id of this change
/// </summary>

[DataMember(Name="id", Order = 6)]
public int Id { get; set; }
/// <summary>
/// the current merge state of this change
/// </summary>

[DataMember(Name="lastMergeState", Order = 7)]
public string LastMergeState { get; set; }
/// <summary>
/// the change set containing this change is missing details
/// </summary>

[DataMember(Name="missingDetails", Order = 8)]
public bool MissingDetails { get; set; }
/// <summary>
/// Does this change correspond to a file modification?
/// </summary>

[DataMember(Name="modifyType", Order = 9)]
public bool ModifyType { get; set; }
/// <summary>
/// Does this change correspond to a move (but not some variety of rename) of
/// a file, folder or symlink? If a change corresponds to a move (but not
/// rename), then the change's <code>getBeforeState()</code>'s path won't
/// have a parent folder with the same ID as the change's
/// <code>getParentItem()</code>.
/// </summary>

[DataMember(Name="moveType", Order = 10)]
public bool MoveType { get; set; }
/// <summary>
/// available for moves
/// </summary>

[DataMember(Name="newPathHint", Order = 11)]
public string NewPathHint { get; set; }
/// <summary>
/// this change has no changes
/// </summary>

[DataMember(Name="noopType", Order = 12)]
public bool NoopType { get; set; }
/// <summary>
/// same as path, but with an actual name
/// </summary>

[DataMember(Name="pathHint", Order = 13)]
public string PathHint { get; set; }
/// <summary>
/// Is this item involved in a pending file system conflict
/// </summary>

[DataMember(Name="potentialConflict", Order = 14)]
public bool PotentialConflict { get; set; }
/// <summary>
/// this change is a property change
/// </summary>

[DataMember(Name="propertyChange", Order = 15)]
public bool PropertyChange { get; set; }
/// <summary>
/// available for content changes
/// </summary>

[DataMember(Name="startLine", Order = 16)]
public int StartLine { get; set; }
/// <summary>
/// ID of the versionable that we're tracking the history of
/// </summary>

[DataMember(Name="versionableItemId", Order = 17)]
public string VersionableItemId { get; set; }
/// <summary>
/// the type of the versionable, as returned by IVersionable.getType()
/// </summary>

[DataMember(Name="versionableItemType", Order = 18)]
public string VersionableItemType { get; set; }
/// <summary>
/// the name of the versionable, as returned by
/// IVersionableHandle.getName()
/// </summary>

[DataMember(Name="versionableName", Order = 19)]
public string VersionableName { get; set; }
/// <summary>
/// parent item ID before
/// </summary>

[DataMember(Name="beforeParentItemId", Order = 20)]
public string BeforeParentItemId { get; set; }
/// <summary>
/// parent item ID after
/// </summary>

[DataMember(Name="afterParentItemId", Order = 21)]
public string AfterParentItemId { get; set; }
/// <summary>
/// merge states
/// </summary>

[DataMember(Name="mergeStates", Order = 22)]
public string[] MergeStates { get; set; }
}
}
