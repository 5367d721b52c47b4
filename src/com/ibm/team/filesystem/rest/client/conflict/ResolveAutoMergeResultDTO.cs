/*
 * Carries the outcome of an auto-merge resolve back from the service as a data contract. It holds
 * a cancel flag, the number of conflicts resolved, arrays of out-of-sync shares, configurations
 * with unchecked-in changes, missing required changes and missing storage mergers, and up to three
 * dilemma objects. Every member is optional on the wire, so absent arrays and dilemmas arrive as
 * null and absent scalars as false or zero.
 */
using  com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.conflict
{
/// <summary>
/// Remote object that provides state of ChangeSet resolution.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.conflict")]
public class ResolveAutoMergeResultDTO : Value 
{
    [DataMember(Name="cancelled", Order=1)]
    public bool Cancelled { get; set; }

    [DataMember(Name="outOfSyncShares", Order=2)]
    public ShareDTO[] OutOfSyncShares { get; set; }

    [DataMember(Name="configurationsWithUncheckedInChanges", Order=3)]
    public ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }

    [DataMember(Name="missingRequiredChanges", Order=4)]
    public ConflictedChangeDTO[] MissingRequiredChanges { get; set; }

    [DataMember(Name="missingStorageMergers", Order=5)]
    public FailedMergeDTO[] MissingStorageMergers { get; set; }

    /// <summary>
    /// Reads 0 both when nothing was resolved and when the member is missing, so check Cancelled
    /// and the arrays as well.
    /// </summary>
    [DataMember(Name="numberConflictsResolved", Order=6)]
    public int NumberConflictsResolved { get; set; }

    [DataMember(Name="sandboxUpdateDilemma", Order=7)]
    public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }

    [DataMember(Name="commitDilemma", Order=8)]
    public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }

    [DataMember(Name="updateDilemma", Order=9)]
    public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
}
}
