using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using System.Xml.Serialization;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.client;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// One change set as seen during synchronization. The Order values fix the element order for XML,
/// so renumbering or inserting members shifts the data contract and breaks matching with the other
/// side.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class ChangeSetSyncDTO : Value{
/// <summary>
/// The author of this changes's item ID
/// </summary>

[DataMember(Name="authorContributorItemId", Order = 1)]
public string AuthorContributorItemId { get; set; }
/// <summary>
/// IEditableChangeSet#getAuthor().getName()
/// </summary>

[DataMember(Name="authorContributorName", Order = 2)]
public string AuthorContributorName { get; set; }
/// <summary>
/// this change's comment
/// </summary>

[DataMember(Name="changeSetComment", Order = 3)]
public string ChangeSetComment { get; set; }
/// <summary>
/// This changes's item ID
/// </summary>

[DataMember(Name="changeSetItemId", Order = 4)]
public string ChangeSetItemId { get; set; }
/// <summary>
/// the root folder of the tree
/// </summary>

[DataMember(Name="changes", Order = 5)]
public ChangeFolderSyncDTO[] Changes { get; set; }
/// <summary>
/// this change set's parent component's item ID
/// </summary>

[DataMember(Name="componentItemId", Order = 6)]
public string ComponentItemId { get; set; }
/// <summary>
/// this change set's parent component
/// </summary>

[DataMember(Name="componentName", Order = 7)]
public string ComponentName { get; set; }
/// <summary>
/// number of known changes that are not displayable to the user
/// </summary>

[DataMember(Name="hiddenChanges", Order = 8)]
public int HiddenChanges { get; set; }
/// <summary>
/// ID for tracking and resolving purposes
/// </summary>

[DataMember(Name="id", Order = 9)]
public int Id { get; set; }
/// <summary>
/// number of changes that are not accessible to the user
/// </summary>

[DataMember(Name="inaccessibleChanges", Order = 10)]
public int InaccessibleChanges { get; set; }
/// <summary>
/// is this change set "active"? true = yes, false = suspended
/// </summary>

[DataMember(Name="isActive", Order = 11)]
public bool IsActive { get; set; }
/// <summary>
/// The date of the most recent file change represented by this change set or
/// its descendants
/// </summary>

[DataMember(Name="lastChangeDate", Order = 12)]
public long LastChangeDate { get; set; }
/// <summary>
/// The date of the most recent file change represented by this change set or
/// its descendants
/// </summary>

[DataMember(Name="lastChangeFormattedDate", Order = 13)]
public string LastChangeFormattedDate { get; set; }
/// <summary>
/// oslc links
/// </summary>

[DataMember(Name="oslcLinks", Order = 14)]
public OslcLinkDTO[] OslcLinks { get; set; }
/// <summary>
/// the repository id for the change set
/// </summary>

[DataMember(Name="repositoryId", Order = 15)]
public string RepositoryId { get; set; }
/// <summary>
/// the repository url for the change set
/// </summary>

[DataMember(Name="repositoryUrl", Order = 16)]
public string RepositoryUrl { get; set; }
/// <summary>
/// work items
/// </summary>

[DataMember(Name="workItems", Order = 17)]
public WorkItemSyncDTO[] WorkItems { get; set; }
/// <summary>
/// the source of the data
/// </summary>

[DataMember(Name="source", Order = 18)]
public ChangeSetSourceDTO Source { get; set; }
/// <summary>
/// the source of the data
/// </summary>

[DataMember(Name="originalSource", Order = 19)]
public ChangeSetSourceDTO OriginalSource { get; set; }
/// <summary>
/// is the change set linked to a change set in the other direction?
/// </summary>
[DataMember(Name="linkedToChangeSetInOtherDirection", Order = 20)]
public bool LinkedToChangeSetInOtherDirection { get; set; }
/// <summary>
/// the subcomponents this change set adds or removes
/// </summary>
[DataMember(Name="subComponentInfo", Order = 21)]
public SubComponentSyncDTO[] SubComponentInfo { get; set; }
/// <summary>
/// the names of the iterations the change set's work items are planned for
/// </summary>
[DataMember(Name="plannedFor", Order = 22)]
public string[] PlannedFor { get; set; }
}
}
