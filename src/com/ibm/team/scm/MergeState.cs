/*
 * Pairs a state string with an integer kind; the kind's values are not defined or checked in this
 * class.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class MergeState : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="state", Order=1)]
        public string State
        {
            get;
            set;
        }

        [DataMember(Name="kind", Order=2)]
        public int Kind
        {
            get;
            set;
        }

    }

}
