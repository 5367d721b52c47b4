/*
 * Repeats the fileName and share members of FileErrorDTO without deriving from it, and adds an
 * array of InvalidPropertyDTO. ResourcePropertyChangeResultDTO lists these under its
 * propertyFailures member.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class PropertyFailureDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="fileName", Order=1)]
        public com.ibm.team.filesystem.rest.client.core.PathDTO FileName { get; set; }
        [DataMember(Name="share", Order=2)]
        public com.ibm.team.filesystem.rest.client.core.ShareDTO Share { get; set; }
        [DataMember(Name="invalidProperties", Order=3)]
        public InvalidPropertyDTO[] InvalidProperties { get; set; }
    }
}
