using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular IShareable.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <created>September 7, 2007</created>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ShareableDTO : Value 
{
    /// <summary>
    /// RelativePath is relative to SandboxPath.
    /// </summary>
    [DataMember(Name="relativePath", Order=1)]
    public PathDTO RelativePath { get; set; }

    [DataMember(Name="sandboxPath", Order=2)]
    public string SandboxPath { get; set; }
}
}
