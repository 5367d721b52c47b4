using System.Runtime.Serialization;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// A description made of an ordered array of sections; the array stays null when absent.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class DescriptionSyncDTO : Value{
/// <summary>
/// sections of the comment
/// </summary>
/// <remarks>
/// list of sections
/// </remarks>

[DataMember(Name="items", Order = 1)]
public DescriptionItemSyncDTO[] Items { get; set; }
}
}
