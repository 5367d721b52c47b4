using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.conflict
{
/// <summary>
/// Remote object that provides results of evaluating resolve with proposed on a set of ConflictedChangeDTO.
/// Returned from IConflictRestService.evaluateResolveWithProposed()
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.conflict")]
public class ResolveWithProposedEvaluationDTO : Value 
{
    /// <summary>
    /// Both lists name conflicted changes that block resolving with the proposed state; either may
    /// be null when none apply.
    /// </summary>
    [DataMember(Name="needContentToRemoved", Order=1)]
    public ConflictedChangeDTO[] NeedContentToRemoved { get; set; }

    [DataMember(Name="needParentForResolution", Order=2)]
    public ConflictedChangeDTO[] NeedParentForResolution { get; set; }
}
}
