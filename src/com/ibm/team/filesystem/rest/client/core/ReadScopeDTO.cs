using  com.ibm.team.filesystem.rest;
using  com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of the read scope used to share or incoming changeset.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ReadScopeDTO : Value 
{
    /// <summary>
    /// Handle the read scope defers to; null when the scope stands alone.
    /// </summary>
    [DataMember(Name="defersTo", Order=1)]
    public IAuditableHandle DefersTo { get; set; }

    [DataMember(Name="readScope", Order=2)]
    public string ReadScope { get; set; }
}
}
