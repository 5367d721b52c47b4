using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular  configuration.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <seealso cref="IWorkspaceRestService#workspaceComponents(WorkspaceHandleDTO workspaceRef)">
/// Description of each ConfigurationDescriptor2DTO
/// <li>connectionDescriptor2 : Describes connection details
/// <li>componentItemId : Item id of the component
/// </ul>
/// @noinstantiate This class is not intended to be instantiated by clients.
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ConfigurationDescriptor2DTO : Value 
{
    /// <summary>
    /// The "2" variant pairs with ConnectionDescriptor2DTO, which carries no repository URL; use
    /// the non-2 types when the URL is needed.
    /// </summary>
    [DataMember(Name="componentItemId", Order=1)]
    public string ComponentItemId { get; set; }

    [DataMember(Name="connection", Order=2)]
    public ConnectionDescriptor2DTO Connection { get; set; }
}
}
