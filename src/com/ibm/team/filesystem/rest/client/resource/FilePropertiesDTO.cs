/*
 * Holds a content type, line delimiter, executable flag and encoding, each paired with an
 * original-prefixed member of the same type. Members 1 to 4 and 5 to 8 mirror each other, so each
 * of the first four can be compared with its counterpart to see which properties differ.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class FilePropertiesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="contentType", Order=1)]
        public string ContentType { get; set; }
        [DataMember(Name="lineDelimiter", Order=2)]
        public string LineDelimiter { get; set; }
        /// <summary>
        /// Executable and OriginalExecutable are bools, so they read false when missing rather than
        /// null.
        /// </summary>
        [DataMember(Name="executable", Order=3)]
        public bool Executable { get; set; }
        [DataMember(Name="encoding", Order=4)]
        public string Encoding { get; set; }
        [DataMember(Name="originalContentType", Order=5)]
        public string OriginalContentType { get; set; }
        [DataMember(Name="originalLineDelimiter", Order=6)]
        public string OriginalLineDelimiter { get; set; }
        [DataMember(Name="originalExecutable", Order=7)]
        public bool OriginalExecutable { get; set; }
        [DataMember(Name="originalEncoding", Order=8)]
        public string OriginalEncoding { get; set; }
    }
}
