using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular change set.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <created>October 31, 2008</created>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ChangeSetDTO : Value 
{
    /// <summary>
    /// Author and Component are nested objects rather than ids; either may be null if the server
    /// omits them.
    /// </summary>
    [DataMember(Name="author", Order=1)]
    public ContributorDTO Author { get; set; }

    [DataMember(Name="comment", Order=2)]
    public string Comment { get; set; }

    [DataMember(Name="component", Order=3)]
    public ComponentDTO Component { get; set; }

    [DataMember(Name="itemId", Order=4)]
    public string ItemId { get; set; }

    /// <summary>
    /// Raw long; treat it with the same unit and epoch as the other date members.
    /// </summary>
    [DataMember(Name="lastChangeDate", Order=5)]
    public long LastChangeDate { get; set; }
}
}
