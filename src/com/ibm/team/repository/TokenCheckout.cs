/*
 * ExternalLicenseCheckout subtype that adds a 64-bit token count, serialized after all base
 * members.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class TokenCheckout : ExternalLicenseCheckout
    {
        [DataMemberAttribute(Name="count", Order=1)]
        public long Count { get; set; }
    }

}
