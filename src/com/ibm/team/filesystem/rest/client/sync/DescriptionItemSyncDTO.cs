using System.Runtime.Serialization;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// One category/value section of a description. The Value property shares its name with the base
/// class Value, so unqualified Value inside this class means the property.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class DescriptionItemSyncDTO : Value{
/// <summary>
/// category
/// </summary>
/// <remarks>
/// category
/// </remarks>

[DataMember(Name="category", Order = 1)]
public string Category { get; set; }
/// <summary>
/// content of the section
/// </summary>
/// <remarks>
/// content of the section
/// </remarks>

[DataMember(Name="value", Order = 2)]
public string Value { get; set; }
}
}
