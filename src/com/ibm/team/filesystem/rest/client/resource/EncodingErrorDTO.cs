/*
 * Reports an encoding problem for one ShareableDTO, with flags for malformed content and an
 * unknown encoding, the encoding and predecessor encoding as strings, and atomicCommit and
 * directionProvided flags. Members serialize under their DataMember names in Order 1 to 7, and the
 * four bools read false when absent.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class EncodingErrorDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="shareable", Order=1)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO Shareable { get; set; }
        [DataMember(Name="malformedContent", Order=2)]
        public bool MalformedContent { get; set; }
        [DataMember(Name="unknownEncoding", Order=3)]
        public bool UnknownEncoding { get; set; }
        [DataMember(Name="encoding", Order=4)]
        public string Encoding { get; set; }
        [DataMember(Name="predecessorEncoding", Order=5)]
        public string PredecessorEncoding { get; set; }
        [DataMember(Name="atomicCommit", Order=6)]
        public bool AtomicCommit { get; set; }
        [DataMember(Name="directionProvided", Order=7)]
        public bool DirectionProvided { get; set; }
    }
}
