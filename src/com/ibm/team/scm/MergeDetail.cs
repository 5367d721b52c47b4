/*
 * Wraps a single detail string so that arrays of merge details can be carried, as Conflict does in
 * its item-specific merge details.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class MergeDetail : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="detail", Order=1)]
        public string Detail
        {
            get;
            set;
        }

    }

}
