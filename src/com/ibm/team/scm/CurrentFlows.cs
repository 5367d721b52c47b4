/*
 * Holds four flow references as strings: the current and default flows in both the accept and
 * deliver directions. The strings are passed through unchanged; nothing here links them to
 * FlowEntry objects or checks that they match.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class CurrentFlows : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="currentAcceptFlow", Order=1)]
        public string CurrentAcceptFlow
        {
            get;
            set;
        }

        [DataMember(Name="currentDeliverFlow", Order=2)]
        public string CurrentDeliverFlow
        {
            get;
            set;
        }

        [DataMember(Name="defaultAcceptFlow", Order=3)]
        public string DefaultAcceptFlow
        {
            get;
            set;
        }

        [DataMember(Name="defaultDeliverFlow", Order=4)]
        public string DefaultDeliverFlow
        {
            get;
            set;
        }

    }

}
