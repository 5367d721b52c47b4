using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.client;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// Outcome of merging a patch. SomeHunksFailed and SomeHunksMatched are separate flags, so both may
/// be true when some hunks matched and others found no context.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class MergePatchDTO : Value{
/// <summary>
/// some conflict hunks, but no context matches
/// </summary>

[DataMember(Name="someHunksFailed", Order = 1)]
public bool SomeHunksFailed { get; set; }
/// <summary>
/// did we find some conflict hunks that we could make some context match for
/// the original version?
/// </summary>

[DataMember(Name="someHunksMatched", Order = 2)]
public bool SomeHunksMatched { get; set; }
}
}
