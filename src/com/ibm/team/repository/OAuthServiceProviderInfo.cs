/*
 * Serializable OAuth provider description: a realm, the request-token, authorize-user and
 * access-token URLs, and a consumer key and secret, all held as strings.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class OAuthServiceProviderInfo : Value
    {
        [DataMemberAttribute(Name="realm", Order=1)]
        public string Realm { get; set; }
        [DataMemberAttribute(Name="accessTokenURL", Order=2)]
        public string AccessTokenURL { get; set; }
        [DataMemberAttribute(Name="requestTokenURL", Order=3)]
        public string RequestTokenURL { get; set; }
        [DataMemberAttribute(Name="consumerKey", Order=4)]
        public string ConsumerKey { get; set; }
        /// <summary>
        /// Unlike OAuthConsumerRegistration.Secret, which is typed as Content, this consumer secret
        /// is a plain string member.
        /// </summary>
        [DataMemberAttribute(Name="consumerSecret", Order=5)]
        public string ConsumerSecret { get; set; }
        [DataMemberAttribute(Name="authorizeUserURL", Order=6)]
        public string AuthorizeUserURL { get; set; }
    }

}
