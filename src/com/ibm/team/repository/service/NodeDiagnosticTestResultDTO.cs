/*
 * Holds one node's share of a diagnostic test result: error and warning flags, execution time and
 * duration, status, and the node's id. DiagnosticTestResultDTO embeds these in NodesResults; the
 * members share names with its own but use Orders 1 to 6 here.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class NodeDiagnosticTestResultDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="error", Order=1)]
    public bool Error {
      get;
      set;
    }
    [DataMember(Name="warning", Order=2)]
    public bool Warning {
      get;
      set;
    }
    [DataMember(Name="executionTime", Order=3)]
    public string ExecutionTime {
      get;
      set;
    }
    [DataMember(Name="executionDuration", Order=4)]
    public int ExecutionDuration {
      get;
      set;
    }
    [DataMember(Name="status", Order=5)]
    public string Status {
      get;
      set;
    }
    [DataMember(Name="nodeID", Order=6)]
    public string NodeID {
      get;
      set;
    }
  }
}
