/*
 * Base contract adding one internalId string, written before the members of any subclass such as
 * ContributorIdentity.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class Helper : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="internalId", Order=1)]    
        public string InternalId { get; set; }
    }
}
