/*
 * Wraps an array of OslcFileLinkDTO under relatedArtifacts; the array is null rather than empty
 * when the member is absent.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class RelatedArtifactsDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="relatedArtifacts", Order=1)]
        public OslcFileLinkDTO[] RelatedArtifacts { get; set; }
    }
}
