/*
 * Baseline record with a name, an owner handle and an array of BaselineMember entries, each
 * pairing an item handle with a state identifier.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class AuditableBaseline : Auditable, IAuditableBaselineHandle
    {
        [DataMember(Name="name", Order=1)]    
        public string Name { get; set; }
        [DataMember(Name="owner", Order=2)]
        public IContributorHandle Owner { get; set; }
        [DataMember(Name="members", Order=3)]    
        public BaselineMember[] Members { get; set; }
    }
}
