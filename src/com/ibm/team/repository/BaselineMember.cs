/*
 * Pins one auditable item to a state: an item handle plus the state identifier string recorded for
 * it.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class BaselineMember : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="item", Order=1)]
        public IAuditableHandle Item { get; set; }
        [DataMember(Name="stateId", Order=2)]    
        public string StateId { get; set; }
    }
}
