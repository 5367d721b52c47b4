using System.Runtime.Serialization;
using System.Xml.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.client;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// One locally detected change in a sandbox. The addition, attributes, content, deletion and move
/// flags are independent bools, and moves carry both OriginalPath and ResultingPath.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class LocalChangeSyncDTO : Value{
/// <summary>
/// addition type change
/// </summary>

[DataMember(Name="additionType", Order = 1)]
public bool AdditionType { get; set; }
/// <summary>
/// attributes type change
/// </summary>

[DataMember(Name="attributesType", Order = 2)]
public bool AttributesType { get; set; }
/// <summary>
/// content type change
/// </summary>

[DataMember(Name="contentType", Order = 3)]
public bool ContentType { get; set; }
/// <summary>
/// deletion change
/// </summary>

[DataMember(Name="deletionType", Order = 4)]
public bool DeletionType { get; set; }
/// <summary>
/// The ID of this node in the change tree hierarchy
/// </summary>

[DataMember(Name="id", Order = 5)]
public int Id { get; set; }
/// <summary>
/// move type change
/// </summary>

[DataMember(Name="moveType", Order = 6)]
public bool MoveType { get; set; }
/// <summary>
/// the file system resource name
/// </summary>

[DataMember(Name="name", Order = 7)]
public string Name { get; set; }
/// <summary>
/// the original path to the resource
/// </summary>

[DataMember(Name="originalPath", Order = 8)]
public string OriginalPath { get; set; }
/// <summary>
/// the path to the resource
/// </summary>

[DataMember(Name="path", Order = 9)]
public string Path { get; set; }
/// <summary>
/// the resulting path
/// </summary>

[DataMember(Name="resultingPath", Order = 10)]
public string ResultingPath { get; set; }
/// <summary>
/// the path to the SandboxItem
/// </summary>

[DataMember(Name="sandboxPath", Order = 11)]
public string SandboxPath { get; set; }
/// <summary>
/// The ID of the target versionable
/// </summary>

[DataMember(Name="targetVersionableItemId", Order = 12)]
public string TargetVersionableItemId { get; set; }
/// <summary>
/// The ID of the target versionable state
/// </summary>

[DataMember(Name="targetVersionableStateId", Order = 13)]
public string TargetVersionableStateId { get; set; }
/// <summary>
/// the versionable type value (from IVersionable#getType()
/// </summary>

[DataMember(Name="versionableItemType", Order = 14)]
public string VersionableItemType { get; set; }
}
}
