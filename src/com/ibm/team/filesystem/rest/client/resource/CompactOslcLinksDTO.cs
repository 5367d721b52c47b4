/*
 * Pairs a link type id with a target URI, both strings; ResourceLinksDTO holds an array of these
 * under its oslcLinks member.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class CompactOslcLinksDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="linkTypeId", Order=1)]
        public string LinkTypeId { get; set; }
        [DataMember(Name="targetUri", Order=2)]
        public string TargetUri { get; set; }
    }
}
