/*
 * Adds workspace-specific state to a component's item id and name: the active and current change
 * sets, the baseline, read scope, root folder, owner and lock holder. The serializer writes
 * base-class members first, so itemId and name come before these members, whose Order values
 * restart at 1.
 */
using  com.ibm.team.filesystem.rest.client.locks;
using  com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// A component in a workspace.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class WorkspaceComponentDTO : ComponentDTO 
{
    [DataMember(Name="activeChangeSetIds", Order=1)]
    public string[] ActiveChangeSetIds { get; set; }

    [DataMember(Name="baseline", Order=2)]
    public BaselineDTO Baseline { get; set; }

    [DataMember(Name="readScope", Order=3)]
    public ReadScopeDTO ReadScope { get; set; }

    [DataMember(Name="rootFolder", Order=4)]
    public string RootFolder { get; set; }

    [DataMember(Name="owner", Order=5)]
    public IAuditableHandle Owner { get; set; }

    [DataMember(Name="currentChangeSetId", Order=6)]
    public string CurrentChangeSetId { get; set; }

    /// <summary>
    /// Also false when the member is absent, so an unreported value and a reported false look the
    /// same.
    /// </summary>
    [DataMember(Name="atBaseline", Order=7)]
    public bool AtBaseline { get; set; }

    [DataMember(Name="lockedBy", Order=8)]
    public ContributorNameDTO LockedBy { get; set; }
}
}
