/*
 * Pairs an array of IgnoreRuleDTO with a PathDTO under inheritsFrom; ResourcePropertiesDTO carries
 * one of these as its ignoreReason member. Either may be null when absent.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class IgnoreReasonDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="rules", Order=1)]
        public com.ibm.team.filesystem.rest.client.ignores.IgnoreRuleDTO[] Rules { get; set; }
        [DataMember(Name="inheritsFrom", Order=2)]
        public com.ibm.team.filesystem.rest.client.core.PathDTO InheritsFrom { get; set; }
    }
}
