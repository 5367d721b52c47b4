/*
 * Wraps an array of ShareableDTO under paths; as with the other wrappers here, an absent member
 * leaves the array null.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class SandboxPathsResultDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="paths", Order=1)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] Paths { get; set; }
    }
}
