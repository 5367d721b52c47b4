using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.client;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// Baseline sets are documented as empty, not null, on a problem, unlike GetBaselinesDTO; an empty
/// array is ambiguous between none found and failure.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class GetBaselineSetsDTO : Value{
/// <summary>
/// The baseline sets found in the repository
/// </summary>
/// <remarks>
/// empty if there is a problem
/// </remarks>

[DataMember(Name="baselineSets", Order = 1)]
public BaselineSetDTO[] BaselineSets { get; set; }
}
}
