/*
 * Two booleans serialized as autoCheckin and autoCheckinDefault; because bool is a value type,
 * either flag missing from the input reads as false.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class CheckinPolicyDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="autoCheckin", Order=1)]
        public bool AutoCheckin { get; set; }
        [DataMember(Name="autoCheckinDefault", Order=2)]
        public bool AutoCheckinDefault { get; set; }
    }
}
