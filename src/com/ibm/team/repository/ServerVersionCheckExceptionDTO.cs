/*
 * Carries a URI with server and client version strings; it is a Value subtype rather than a
 * System.Exception, so it is serialized as data and never thrown.
 */
namespace com.ibm.team.repository
{
    using System;
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class ServerVersionCheckExceptionDTO : Value
    {
        [DataMemberAttribute(Name="uri", Order=1)]
        public string Uri { get; set; }
        [DataMemberAttribute(Name="serverVersion", Order=2)]
        public string ServerVersion { get; set; }
        [DataMemberAttribute(Name="clientVersion", Order=3)]
        public string ClientVersion { get; set; }
    }

}
