/*
 * Adds a lineDelimiter string to FileErrorDTO; base members serialize first, so Order 1 here
 * doesn't clash with theirs.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class LineDelimiterErrorDTO : FileErrorDTO
    {
        [DataMember(Name="lineDelimiter", Order=1)]
        public string LineDelimiter { get; set; }
    }
}
