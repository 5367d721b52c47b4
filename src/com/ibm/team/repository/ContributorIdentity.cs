/*
 * Extends Helper with an id and a state identifier; the inherited internalId serializes before
 * both.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class ContributorIdentity : Helper
    {
        [DataMember(Name="id", Order=1)]
        public string Id { get; set; }
        [DataMember(Name="stateId", Order=2)]    
        public string StateId { get; set; }
    }
}
