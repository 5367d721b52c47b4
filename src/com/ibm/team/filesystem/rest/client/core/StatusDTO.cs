using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{

/// <summary>
/// Remote object that provides state of a particular status object returned from a service.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class StatusDTO : Value 
{
    /// <summary>
    /// Children nest statuses to any depth; Code and Severity values are defined by the server.
    /// </summary>
    [DataMember(Name="children", Order=1)]
    public StatusDTO[] Children { get; set; }

    [DataMember(Name="code", Order=2)]
    public int Code { get; set; }

    /// <summary>
    /// Null when the status carries no exception.
    /// </summary>
    [DataMember(Name="exception", Order=3)]
    public ExceptionDTO Exception { get; set; }

    [DataMember(Name="message", Order=4)]
    public string Message { get; set; }

    [DataMember(Name="pluginId", Order=5)]
    public string PluginId { get; set; }

    [DataMember(Name="severity", Order=6)]
    public int Severity { get; set; }
}
}
