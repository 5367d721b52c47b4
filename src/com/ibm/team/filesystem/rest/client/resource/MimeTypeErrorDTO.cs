/*
 * Adds a mimeType string to FileErrorDTO, serialized after the base fileName and share members.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class MimeTypeErrorDTO : FileErrorDTO
    {
        [DataMember(Name="mimeType", Order=1)]
        public string MimeType { get; set; }
    }
}
