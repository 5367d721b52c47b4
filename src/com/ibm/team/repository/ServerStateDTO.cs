/*
 * Holds a server state id and the last state-change message, nested in
 * ServerDescription.ServerState; both strings stay null when absent.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class ServerStateDTO : Value
    {
        [DataMemberAttribute(Name="serverStateId", Order=1)]
        public string ServerStateId { get; set; }
        [DataMemberAttribute(Name="lastStateChangeMessage", Order=2)]
        public string LastStateChangeMessage { get; set; }
    }
}
