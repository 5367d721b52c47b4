using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.client;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// Result of a baseline query: workspace history entries plus repository baselines.
/// BaselinesInRepository is documented as null on a problem, so null does not mean there are no
/// baselines.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class GetBaselinesDTO : Value{
/// <summary>
/// The history entries in the workspace
/// </summary>
/// <remarks>
/// this will be the baselines in the workspace
/// </remarks>

[DataMember(Name="baselineHistoryEntriesInWorkspace", Order = 1)]
public BaselineHistoryEntryDTO[] BaselineHistoryEntriesInWorkspace { get; set; }
/// <summary>
/// The baselines found in the repository
/// </summary>
/// <remarks>
/// null if there is a problem
/// </remarks>

[DataMember(Name="baselinesInRepository", Order = 2)]
public BaselineDTO[] BaselinesInRepository { get; set; }
/// <summary>
/// The totalEntries for paged requests
/// </summary>
/// <remarks>
/// for paged requests this gives the total number of available entries
/// for listing (may be higher than the given invocation did not request)
/// </remarks>

[DataMember(Name="totalEntries", Order = 3)]
public long TotalEntries { get; set; }
}
}
