using System.Xml.Serialization;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.client;
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// One server-side conflict on a versionable. ConflictType gives the overall direction, and
/// ConflictTypeOutgoing and ConflictTypeProposed give each side's type; all are free strings with
/// no checked set of values.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class ConflictSyncDTO : Value{
/// <summary>
/// The versionable's common ancestor state ID.
/// </summary>

[DataMember(Name="commonAncestorVersionableStateId", Order = 1)]
public string CommonAncestorVersionableStateId { get; set; }
/// <summary>
/// conflict type: incoming, outgoing, or bi directional
/// </summary>

[DataMember(Name="conflictType", Order = 2)]
public string ConflictType { get; set; }
/// <summary>
/// the type of conflict on the outgoing side
/// </summary>

[DataMember(Name="conflictTypeOutgoing", Order = 3)]
public string ConflictTypeOutgoing { get; set; }
/// <summary>
/// the type of conflict on the incoming side
/// </summary>

[DataMember(Name="conflictTypeProposed", Order = 4)]
public string ConflictTypeProposed { get; set; }
/// <summary>
/// does this conflict need content?
/// </summary>

[DataMember(Name="contentConflict", Order = 5)]
public bool ContentConflict { get; set; }
/// <summary>
/// conflict tracking id
/// </summary>

[DataMember(Name="id", Order = 6)]
public int Id { get; set; }
/// <summary>
/// The item type (file, floder, symlink)
/// </summary>

[DataMember(Name="kind", Order = 7)]
public string Kind { get; set; }
/// <summary>
/// the versionable's name.
/// </summary>

[DataMember(Name="name", Order = 8)]
public string Name { get; set; }
/// <summary>
/// A hint as to the new path of a file if it was a conflicting move.
/// </summary>

[DataMember(Name="newPathHint", Order = 9)]
public string NewPathHint { get; set; }
/// <summary>
/// The currently selected versionable state ID at the time that the conflict
/// was first created.
/// </summary>

[DataMember(Name="originalSelectedContributorVersionableStateId", Order = 10)]
public string OriginalSelectedContributorVersionableStateId { get; set; }
/// <summary>
/// An approximation of the path of the conflicting item, although
/// potentially with some items in the path having their name replaced with
/// their (possibly conflicting) ID.
/// </summary>

[DataMember(Name="pathHint", Order = 11)]
public string PathHint { get; set; }
/// <summary>
/// Was a file conflict involving properties
/// </summary>

[DataMember(Name="propertyConflict", Order = 12)]
public bool PropertyConflict { get; set; }
/// <summary>
/// The versionable's proposed contributor version.
/// </summary>

[DataMember(Name="proposedContributorVersionableStateId", Order = 13)]
public string ProposedContributorVersionableStateId { get; set; }
/// <summary>
/// The versionable's selected contributor version.
/// </summary>

[DataMember(Name="selectedContributorVersionableStateId", Order = 14)]
public string SelectedContributorVersionableStateId { get; set; }
/// <summary>
/// The conflicting versionable's item ID.
/// </summary>

[DataMember(Name="versionableItemId", Order = 15)]
public string VersionableItemId { get; set; }
/// <summary>
/// The type of object that this conflicting versionable is (e.g.
/// FileItemType).
/// </summary>

[DataMember(Name="versionableItemType", Order = 16)]
public string VersionableItemType { get; set; }
/// <summary>
/// Most likely parent, available for conflict types where we have a notion of
/// parent.
/// </summary>

[DataMember(Name="parentItemId", Order = 17)]
public string ParentItemId { get; set; }
}
}
