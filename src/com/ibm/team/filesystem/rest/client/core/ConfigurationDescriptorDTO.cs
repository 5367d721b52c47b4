using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular  configuration
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ConfigurationDescriptorDTO : Value 
{
    /// <summary>
    /// Same wire keys as ConfigurationDescriptor2DTO, but the connection type here includes
    /// RepositoryURL.
    /// </summary>
    [DataMember(Name="componentItemId", Order=1)]
    public string ComponentItemId { get; set; }

    [DataMember(Name="connection", Order=2)]
    public ConnectionDescriptorDTO Connection { get; set; }
}
}
