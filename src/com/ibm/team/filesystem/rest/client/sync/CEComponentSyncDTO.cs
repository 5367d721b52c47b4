using System.Runtime.Serialization;
using com.ibm.team.repository.client;
using com.ibm.team.repository.dtos;
using System.Xml.Serialization;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.rest.client.locks;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// Change set and baseline identifiers for one component. Either array stays null when its field is
/// absent, so readers must check before iterating.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class CEComponentSyncDTO : Value{
/// <summary>
/// the change sets on the component
/// </summary>

[DataMember(Name="changeSets", Order = 1)]
public string[] ChangeSets { get; set; }
/// <summary>
/// the baselines on the component
/// </summary>

[DataMember(Name="baselines", Order = 2)]
public string[] Baselines { get; set; }
}
}
