using System.Runtime.Serialization;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// One folder node of a change tree. Changes holds the file changes directly under Path, while
/// FolderChange describes the folder itself and can be null.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class ChangeFolderSyncDTO : Value{
/// <summary>
/// The ID of this node in the change tree hierarchy
/// </summary>

[DataMember(Name="id", Order = 1)]
public int Id { get; set; }
/// <summary>
/// the file changes contained in this folder
/// </summary>

[DataMember(Name="changes", Order = 2)]
public ChangeSyncDTO[] Changes { get; set; }
/// <summary>
/// the folder change for this folder
/// </summary>

[DataMember(Name="folderChange", Order = 3)]
public ChangeSyncDTO FolderChange { get; set; }
/// <summary>
/// the path of the folder that this change tree represent
/// </summary>

[DataMember(Name="path", Order = 4)]
public string Path { get; set; }
}
}
