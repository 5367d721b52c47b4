/*
 * Pairs a pattern string with an encoding, MIME type and line delimiter, plus builtIn and
 * ignoreCase flags. The type only carries these values, and both flags read false when absent from
 * the input.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class MagicDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="pattern", Order=1)]
        public string Pattern { get; set; }
        [DataMember(Name="encoding", Order=2)]
        public string Encoding { get; set; }
        [DataMember(Name="mimeType", Order=3)]
        public string MimeType { get; set; }
        [DataMember(Name="lineDelimiter", Order=4)]
        public string LineDelimiter { get; set; }
        [DataMember(Name="builtIn", Order=5)]
        public bool BuiltIn { get; set; }
        [DataMember(Name="ignoreCase", Order=6)]
        public bool IgnoreCase { get; set; }
    }
}
