/*
 * Records one changed item as its handle plus the prior and after state identifiers, both kept as
 * plain strings.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class BaselineMemberComparison : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="item", Order=1)]
        public IAuditableHandle Item { get; set; }
        [DataMember(Name="priorStateId", Order=2)]    
        public string PriorStateId { get; set; }
        [DataMember(Name="afterStateId", Order=3)]    
        public string AfterStateId { get; set; }
    }
}
