using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular baseline hierarcy tree which is bound to concrete component baseline.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <seealso cref="IWorkspaceRestService#createSnapshot(WorkspaceHandleDTO baseRef, SnapshotDescriptorDTO snapshotDescriptor, SubmonitorDTO monitorRef, com.ibm.team.workitem.common.WorkItemOperation operation)">
/// Description of each BaselineHierarchyDTO
/// <li>comment: Comment describtion of the baseline
/// <li>creationDate: Creation date of baseline
/// <li>creatorContributorItemId: ItemId of the Contributor who create the baseline
/// <li>creatorContributorName: UserId of the Contributor who created the baseline
/// <li>modifiedDate: Modified date of the baseline
/// <li>modifierContributorItemId: ItemId of the Contributor who last modified the baseline
/// <li>modifierContributorName: UserId of the Contributor who last modified the baseline
/// </ul>
/// @noinstantiate This class is not intended to be instantiated by clients.
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class BaselineHierarchyDTO : HierarchyDTO 
{
    /// <summary>
    /// Subbaselines nest the same type, so the tree can be deep; when InCycle or
    /// BranchContainsCycles is set, walking it recursively may not end.
    /// </summary>
    [DataMember(Name="subbaselines", Order=1)]
    public BaselineHierarchyDTO[] Subbaselines { get; set; }

    /// <summary>
    /// Member Order restarts at 1 here because the members of the HierarchyDTO base class are
    /// ordered within their own class.
    /// </summary>
    [DataMember(Name="comment", Order=2)]
    public string Comment { get; set; }

    [DataMember(Name="creationDate", Order=3)]
    public long CreationDate { get; set; }

    [DataMember(Name="creatorContributorItemId", Order=4)]
    public string CreatorContributorItemId { get; set; }

    [DataMember(Name="creatorContributorName", Order=5)]
    public string CreatorContributorName { get; set; }

    [DataMember(Name="modifiedDate", Order=6)]
    public long ModifiedDate { get; set; }

    [DataMember(Name="modifierContributorItemId", Order=7)]
    public string ModifierContributorItemId { get; set; }

    [DataMember(Name="modifierContributorName", Order=8)]
    public string ModifierContributorName { get; set; }

    [DataMember(Name="repositoryId", Order=9)]
    public string RepositoryId { get; set; }

    [DataMember(Name="repositoryURL", Order=10)]
    public string RepositoryURL { get; set; }

    /// <summary>
    /// ItemId and Id repeat the BaselineDTO fields so a tree node can be matched to its baseline
    /// without another request.
    /// </summary>
    [DataMember(Name="itemId", Order=11)]
    public string ItemId { get; set; }

    [DataMember(Name="id", Order=12)]
    public int Id { get; set; }

    [DataMember(Name="componentName", Order=13)]
    public string ComponentName { get; set; }
}
}
