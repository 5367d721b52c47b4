/*
 * Holds a baseline's change sets as string entries in a data contract, serialized under the member
 * name changeSets.
 */
using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using System.Xml.Serialization;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.client;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// Changing this namespace or the member name changes the serialized form, so existing data would
/// no longer match.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class CEBaselineSyncDTO : Value{
/// <summary>
/// the change sets in the baseline
/// </summary>

[DataMember(Name="changeSets", Order = 1)]
public string[] ChangeSets { get; set; }
}
}
