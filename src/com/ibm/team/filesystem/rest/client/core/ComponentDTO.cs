using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular component.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <seealso cref="IWorkspaceRestService#componentHierarchy(WorkspaceHandleDTO workspaceRef)">
/// Description of each component DTO
/// <li>name : name of the component 
/// <li>itemId : item Id of the component
/// </ul>
/// @noinstantiate This class is not intended to be instantiated by clients.
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ComponentDTO : Value 
{
    /// <summary>
    /// WorkspaceComponentDTO derives from this class, so changing these members or their Order also
    /// changes that type's wire format.
    /// </summary>
    [DataMember(Name="itemId", Order=1)]
    public string ItemId { get; set; }

    [DataMember(Name="name", Order=2)]
    public string Name { get; set; }
}
}
