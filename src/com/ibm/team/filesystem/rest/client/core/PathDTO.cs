using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a path in a repository.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// <p>
/// </summary>
/// <created>September 7, 2007</created>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class PathDTO : Value 
{
    /// <summary>
    /// A path is a list of segments with no separator stored, so joining them is up to the reader.
    /// </summary>
    [DataMember(Name="segments", Order=1)]
    public string[] Segments { get; set; }
}
}
