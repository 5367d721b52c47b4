using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.repository.client;
using System.Xml.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.common;
namespace com.ibm.team.filesystem.rest.client.sync{
/// <summary>
/// Groups component identifiers into added, changed and removed lists. Each list stays null when
/// its field is absent, and nothing here stops one identifier appearing in more than one list.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
public class CESyncDTO : Value{
/// <summary>
/// the list of components added
/// </summary>

[DataMember(Name="addedComponents", Order = 1)]
public string[] AddedComponents { get; set; }
/// <summary>
/// the list of components changed
/// </summary>

[DataMember(Name="changedComponents", Order = 2)]
public string[] ChangedComponents { get; set; }
/// <summary>
/// the list of components removed
/// </summary>

[DataMember(Name="removedComponents", Order = 3)]
public string[] RemovedComponents { get; set; }
}
}
