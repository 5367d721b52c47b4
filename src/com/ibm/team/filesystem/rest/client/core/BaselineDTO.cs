/*
 * Describes one baseline as a flat data contract. It carries the baseline's item id, numeric id
 * and name, its component and repository, its creator and last modifier, timestamps, comment and
 * tags, and an optional hierarchy tree. The Name arguments fix the wire names, so renaming a
 * property is harmless, but changing a Name string or an Order breaks exchange with the other
 * side.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular Baseline.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <created>May 16, 2008</created>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class BaselineDTO : Value 
{
    [DataMember(Name="comment", Order=1)]
    public string Comment { get; set; }

    [DataMember(Name="componentItemId", Order=2)]
    public string ComponentItemId { get; set; }

    /// <summary>
    /// The timestamps are raw long values passed through unconverted, and a missing member reads as
    /// 0.
    /// </summary>
    [DataMember(Name="creationDate", Order=3)]
    public long CreationDate { get; set; }

    [DataMember(Name="creatorContributorItemId", Order=4)]
    public string CreatorContributorItemId { get; set; }

    [DataMember(Name="creatorContributorName", Order=5)]
    public string CreatorContributorName { get; set; }

    [DataMember(Name="id", Order=6)]
    public int Id { get; set; }

    [DataMember(Name="itemId", Order=7)]
    public string ItemId { get; set; }

    [DataMember(Name="modifiedDate", Order=8)]
    public long ModifiedDate { get; set; }

    [DataMember(Name="modifierContributorItemId", Order=9)]
    public string ModifierContributorItemId { get; set; }

    [DataMember(Name="modifierContributorName", Order=10)]
    public string ModifierContributorName { get; set; }

    [DataMember(Name="name", Order=11)]
    public string Name { get; set; }

    [DataMember(Name="repositoryId", Order=12)]
    public string RepositoryId { get; set; }

    [DataMember(Name="repositoryURL", Order=13)]
    public string RepositoryURL { get; set; }

    /// <summary>
    /// Null when the payload omits it. The nested type repeats several of this class's fields, such
    /// as comment, dates and contributors, so the same data may appear in either place.
    /// </summary>
    [DataMember(Name="hierarchy", Order=14)]
    public BaselineHierarchyDTO Hierarchy { get; set; }

    [DataMember(Name="componentName", Order=15)]
    public string ComponentName { get; set; }

    [DataMember(Name="tags", Order=16)]
    public string Tags { get; set; }
}
}
