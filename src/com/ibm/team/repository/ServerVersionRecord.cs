/*
 * Auditable record of a vertical id and its version strings; it shares IServerVersionRecordHandle
 * with ServerVersionRecordHandle.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class ServerVersionRecord : Auditable, IServerVersionRecordHandle
    {
        [DataMemberAttribute(Name="verticalVersion", Order=1)]
        public string VerticalVersion { get; set; }
        [DataMemberAttribute(Name="verticalId", Order=2)]
        public string VerticalId { get; set; }
    }

}
