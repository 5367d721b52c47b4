/*
 * Holds one string serialized as type; ResourcePropertiesDTO carries it as symlinkProperties.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class SymlinkPropertiesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="type", Order=1)]
        public string Type { get; set; }
    }
}
