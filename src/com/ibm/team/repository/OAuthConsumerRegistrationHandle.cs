/*
 * Empty handle that shares IOAuthConsumerRegistrationHandle with the full
 * OAuthConsumerRegistration item.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class OAuthConsumerRegistrationHandle : SimpleItemHandle, IOAuthConsumerRegistrationHandle
    {
    }

}
