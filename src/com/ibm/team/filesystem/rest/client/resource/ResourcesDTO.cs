/*
 * Wraps an array of ResourcePropertiesDTO under resourceProperties; the array is null, not empty,
 * when the member is missing.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class ResourcesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="resourceProperties", Order=1)]
        public ResourcePropertiesDTO[] ResourceProperties { get; set; }
    }
}
