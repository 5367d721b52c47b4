using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{

/// <summary>
/// Describes a connection from a workspace or a stream to a component or a baseline.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <seealso cref="IWorkspaceRestService#workspaceComponents(WorkspaceHandleDTO workspaceRef)">
/// Description of each ConnectionDescriptor2DTO
/// <li>contextItemId : Item id of workspace or stream who owns the component
/// <li>isWorkspaceContext : Boolean to indicate whether the context is workspace or stream
/// <li>repositoryId : UUID of repository
/// </ul>
/// @noinstantiate This class is not intended to be instantiated by clients.
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ConnectionDescriptor2DTO : Value 
{
    /// <summary>
    /// Item id of the workspace or stream that owns the component; IsWorkspaceContext tells which
    /// of the two it is.
    /// </summary>
    [DataMember(Name="contextItemId", Order=1)]
    public string ContextItemId { get; set; }

    [DataMember(Name="isWorkspaceContext", Order=2)]
    public bool IsWorkspaceContext { get; set; }

    /// <summary>
    /// Repository UUID only; there is no URL member, unlike ConnectionDescriptorDTO.
    /// </summary>
    [DataMember(Name="repositoryId", Order=3)]
    public string RepositoryId { get; set; }
}
}
