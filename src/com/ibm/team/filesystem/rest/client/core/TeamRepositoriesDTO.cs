using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides a set of registered team repositories.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// <p>
/// </summary>
/// <created>September 6, 2007</created>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class TeamRepositoriesDTO : Value 
{
    /// <summary>
    /// May be null or empty when no repositories are registered.
    /// </summary>
    [DataMember(Name="repositories", Order=1)]
    public TeamRepositoryDTO[] Repositories { get; set; }
}
}
