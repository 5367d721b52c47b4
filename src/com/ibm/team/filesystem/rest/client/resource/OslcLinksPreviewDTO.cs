/*
 * Three strings describing a linked resource: icon URI, resource URI and title, serialized in that
 * order. Both URIs are plain strings, so deserialization neither parses nor validates them.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class OslcLinksPreviewDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="resourceIconUri", Order=1)]
        public string ResourceIconUri { get; set; }
        [DataMember(Name="resourceUri", Order=2)]
        public string ResourceUri { get; set; }
        [DataMember(Name="resourceTitle", Order=3)]
        public string ResourceTitle { get; set; }
    }
}
