/*
 * Serializable item holding an OAuth consumer key, its secret type, a Trusted flag and the secret,
 * which is typed as Content rather than string; it shares IOAuthConsumerRegistrationHandle with
 * its handle class.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class OAuthConsumerRegistration : SimpleItem, IOAuthConsumerRegistrationHandle
    {
        [DataMemberAttribute(Name="key", Order=1)]
        public string Key { get; set; }
        [DataMemberAttribute(Name="secretType", Order=2)]
        public OAuthSecretType SecretType { get; set; }
        [DataMemberAttribute(Name="trusted", Order=3)]
        public bool Trusted { get; set; }
        [DataMemberAttribute(Name="secret", Order=4)]
        public Content Secret { get; set; }
    }

}
