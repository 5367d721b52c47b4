/*
 * Ties a resource, as a fullPath string and a ShareableDTO, to an array of CompactOslcLinksDTO,
 * each a link type id and target URI. Its member layout matches ResourceIncomingLinksDTO.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class ResourceLinksDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="fullPath", Order=1)]
        public string FullPath { get; set; }
        [DataMember(Name="path", Order=2)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO Path { get; set; }
        [DataMember(Name="oslcLinks", Order=3)]
        public CompactOslcLinksDTO[] OslcLinks { get; set; }
    }
}
