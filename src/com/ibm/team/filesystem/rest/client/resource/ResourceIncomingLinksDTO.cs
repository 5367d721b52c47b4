/*
 * Ties a resource, given both as a fullPath string and as a ShareableDTO, to an array of
 * IncomingFileLinkDTO. Its first two members match those of ResourceLinksDTO and
 * ResourcePropertiesDTO.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class ResourceIncomingLinksDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="fullPath", Order=1)]
        public string FullPath { get; set; }
        [DataMember(Name="path", Order=2)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO Path { get; set; }
        [DataMember(Name="oslcIncomingLinks", Order=3)]
        public IncomingFileLinkDTO[] OslcIncomingLinks { get; set; }
    }
}
