using  com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.conflict
{
/// <summary>
/// Remote object that provides state of resolveWithProposed request.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.conflict")]
public class ResolveWithProposedResultDTO : Value 
{
    /// <summary>
    /// When Cancelled is true the remaining members may be unset, so check it before reading the
    /// lists or dilemmas.
    /// </summary>
    [DataMember(Name="cancelled", Order=1)]
    public bool Cancelled { get; set; }

    [DataMember(Name="outOfSyncShares", Order=2)]
    public ShareDTO[] OutOfSyncShares { get; set; }

    [DataMember(Name="missingRequiredChanges", Order=3)]
    public ConflictedChangeDTO[] MissingRequiredChanges { get; set; }

    /// <summary>
    /// Each dilemma is null when the server raised no such question for this request.
    /// </summary>
    [DataMember(Name="sandboxUpdateDilemma", Order=4)]
    public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }

    [DataMember(Name="updateDilemma", Order=5)]
    public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
}
}
