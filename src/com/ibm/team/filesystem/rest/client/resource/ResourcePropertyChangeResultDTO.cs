/*
 * Reports the outcome of a property change: a cancelled flag, BackupInShedDTO entries, and
 * separate failure arrays grouped by kind. Line delimiter and MIME type failures use FileErrorDTO
 * subclasses, property failures use PropertyFailureDTO, and executable and OSLC link failures list
 * only the ShareableDTO affected.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class ResourcePropertyChangeResultDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="cancelled", Order=1)]
        public bool Cancelled { get; set; }
        [DataMember(Name="lineDelimiterFailures", Order=2)]
        public LineDelimiterErrorDTO[] LineDelimiterFailures { get; set; }
        [DataMember(Name="backedUpToShed", Order=3)]
        public com.ibm.team.filesystem.rest.client.changeset.BackupInShedDTO[] BackedUpToShed { get; set; }
        [DataMember(Name="propertyFailures", Order=4)]
        public PropertyFailureDTO[] PropertyFailures { get; set; }
        [DataMember(Name="mimeTypeFailures", Order=5)]
        public MimeTypeErrorDTO[] MimeTypeFailures { get; set; }
        /// <summary>
        /// These two arrays carry no reason text, only which shareables are listed.
        /// </summary>
        [DataMember(Name="executableFailures", Order=6)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] ExecutableFailures { get; set; }
        [DataMember(Name="oslcLinksFailures", Order=7)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] OslcLinksFailures { get; set; }
    }
}
