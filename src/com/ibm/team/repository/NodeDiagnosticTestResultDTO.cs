/*
 * Serializable result of a node diagnostic test: error and warning flags, a status text and the
 * node id, plus an execution time and an execution duration.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class NodeDiagnosticTestResultDTO : Value
    {
        [DataMemberAttribute(Name="error", Order=1)]
        public bool Error { get; set; }
        [DataMemberAttribute(Name="warning", Order=2)]
        public bool Warning { get; set; }
        /// <summary>
        /// ExecutionTime travels as unparsed text, while ExecutionDuration is a plain int whose
        /// unit this class does not fix.
        /// </summary>
        [DataMemberAttribute(Name="executionTime", Order=3)]
        public string ExecutionTime { get; set; }
        [DataMemberAttribute(Name="executionDuration", Order=4)]
        public int ExecutionDuration { get; set; }
        [DataMemberAttribute(Name="status", Order=5)]
        public string Status { get; set; }
        [DataMemberAttribute(Name="nodeID", Order=6)]
        public string NodeID { get; set; }
    }

}
