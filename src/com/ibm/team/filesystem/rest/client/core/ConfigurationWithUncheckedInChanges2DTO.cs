using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// @noinstantiate  This class is not intended to be instantiated, awaiting a specific use
/// @noextend This class is not intended to be subclassed by clients.
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ConfigurationWithUncheckedInChanges2DTO : Value 
{
    /// <summary>
    /// Number of changes not yet checked in for this configuration; zero means none are pending.
    /// </summary>
    [DataMember(Name="changeCount", Order=1)]
    public int ChangeCount { get; set; }

    [DataMember(Name="configuration", Order=2)]
    public ConfigurationDescriptor2DTO Configuration { get; set; }
}
}
