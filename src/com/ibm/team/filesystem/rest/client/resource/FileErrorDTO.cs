/*
 * Pairs a PathDTO file name with a ShareDTO. LineDelimiterErrorDTO and MimeTypeErrorDTO derive
 * from it, so these two members serialize before the members those subclasses add.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class FileErrorDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="fileName", Order=1)]
        public com.ibm.team.filesystem.rest.client.core.PathDTO FileName { get; set; }
        [DataMember(Name="share", Order=2)]
        public com.ibm.team.filesystem.rest.client.core.ShareDTO Share { get; set; }
    }
}
