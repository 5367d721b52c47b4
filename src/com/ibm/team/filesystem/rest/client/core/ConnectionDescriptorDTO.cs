using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular  connection
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ConnectionDescriptorDTO : Value 
{
    /// <summary>
    /// IsWorkspaceContext tells whether ContextItemId names a workspace or a stream.
    /// </summary>
    [DataMember(Name="contextItemId", Order=1)]
    public string ContextItemId { get; set; }

    [DataMember(Name="isWorkspaceContext", Order=2)]
    public bool IsWorkspaceContext { get; set; }

    [DataMember(Name="repositoryId", Order=3)]
    public string RepositoryId { get; set; }

    /// <summary>
    /// Extra member missing from ConnectionDescriptor2DTO; keep its Order after the shared members.
    /// </summary>
    [DataMember(Name="repositoryURL", Order=4)]
    public string RepositoryURL { get; set; }
}
}
