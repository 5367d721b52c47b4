using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular baseline set.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <created>May 16, 2008</created>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class BaselineSetDTO : Value 
{
    /// <summary>
    /// Holds item ids only; the baselines themselves must be fetched separately.
    /// </summary>
    [DataMember(Name="baselineItemIds", Order=1)]
    public string[] BaselineItemIds { get; set; }

    [DataMember(Name="comment", Order=2)]
    public string Comment { get; set; }

    [DataMember(Name="creatorContributorItemId", Order=3)]
    public string CreatorContributorItemId { get; set; }

    /// <summary>
    /// Raw long date, to be converted the same way as the other date members.
    /// </summary>
    [DataMember(Name="creationDate", Order=4)]
    public long CreationDate { get; set; }

    [DataMember(Name="itemId", Order=5)]
    public string ItemId { get; set; }

    [DataMember(Name="modifiedDate", Order=6)]
    public long ModifiedDate { get; set; }

    [DataMember(Name="modifierContributorItemId", Order=7)]
    public string ModifierContributorItemId { get; set; }

    [DataMember(Name="name", Order=8)]
    public string Name { get; set; }

    /// <summary>
    /// Workspace that owns this baseline set; a renamed wire key here breaks deserialization of the
    /// owner.
    /// </summary>
    [DataMember(Name="ownerWorkspaceItemId", Order=9)]
    public string OwnerWorkspaceItemId { get; set; }

    [DataMember(Name="repositoryId", Order=10)]
    public string RepositoryId { get; set; }

    [DataMember(Name="repositoryURL", Order=11)]
    public string RepositoryURL { get; set; }
}
}
