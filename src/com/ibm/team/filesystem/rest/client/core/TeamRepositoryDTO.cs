/*
 * Reports one registered repository connection. It carries the repository's identity and URI, the
 * signed-in user and contributor, a connection timeout, the last error text, and two sets of
 * independent boolean flags for login state and error state. Nothing in the class ties the flags
 * together, so do not assume exactly one of each set is true. Any flag missing from the payload
 * reads as false.
 */
using  com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular ITeamRepository.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <created>May 8, 2007</created>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class TeamRepositoryDTO : Value 
{
    [DataMember(Name="connectionTimeout", Order=1)]
    public int ConnectionTimeout { get; set; }

    [DataMember(Name="errorStateAuth", Order=2)]
    public bool ErrorStateAuth { get; set; }

    [DataMember(Name="errorStateIO", Order=3)]
    public bool ErrorStateIO { get; set; }

    [DataMember(Name="errorStateNone", Order=4)]
    public bool ErrorStateNone { get; set; }

    [DataMember(Name="lastError", Order=5)]
    public string LastError { get; set; }

    [DataMember(Name="name", Order=6)]
    public string Name { get; set; }

    [DataMember(Name="repositoryId", Order=7)]
    public string RepositoryId { get; set; }

    [DataMember(Name="repositoryItemIdId", Order=8)]
    public string RepositoryItemIdId { get; set; }

    [DataMember(Name="repositoryURI", Order=9)]
    public string RepositoryURI { get; set; }

    [DataMember(Name="stateLoggedIn", Order=10)]
    public bool StateLoggedIn { get; set; }

    [DataMember(Name="stateLoggingIn", Order=11)]
    public bool StateLoggingIn { get; set; }

    [DataMember(Name="stateLoggedOut", Order=12)]
    public bool StateLoggedOut { get; set; }

    [DataMember(Name="stateLoggingOut", Order=13)]
    public bool StateLoggingOut { get; set; }

    [DataMember(Name="userId", Order=14)]
    public string UserId { get; set; }

    /// <summary>
    /// Unlike the other members, this wire name starts with a capital letter. Names are matched
    /// exactly, so it must stay as written for the member to bind.
    /// </summary>
    [DataMember(Name="ContributorItemIdLoggedInContributor", Order=15)]
    public string ContributorItemIdLoggedInContributor { get; set; }
}
}
