/*
 * Describes one diagnostic test run: its identity and text, error and warning flags, timing,
 * status, progress, a disabled flag and per-node results in NodeDiagnosticTestResultDTO. Every
 * member is an independent settable property, so no combination of values is rejected here.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class DiagnosticTestResultDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="id", Order=1)]
    public string Id {
      get;
      set;
    }
    [DataMember(Name="title", Order=2)]
    public string Title {
      get;
      set;
    }
    [DataMember(Name="description", Order=3)]
    public string Description {
      get;
      set;
    }
    /// <summary>
    /// Error and Warning are separate bools, so both can be true at once. Like the other value-type
    /// members, each defaults to false when absent from the input.
    /// </summary>
    [DataMember(Name="error", Order=4)]
    public bool Error {
      get;
      set;
    }
    [DataMember(Name="warning", Order=5)]
    public bool Warning {
      get;
      set;
    }
    [DataMember(Name="executionTime", Order=6)]
    public string ExecutionTime {
      get;
      set;
    }
    [DataMember(Name="executionDuration", Order=7)]
    public int ExecutionDuration {
      get;
      set;
    }
    [DataMember(Name="status", Order=8)]
    public string Status {
      get;
      set;
    }
    [DataMember(Name="currentProgress", Order=9)]
    public int CurrentProgress {
      get;
      set;
    }
    [DataMember(Name="disabled", Order=10)]
    public bool Disabled {
      get;
      set;
    }
    /// <summary>
    /// Each entry repeats the error, warning, timing and status members for one node, identified by
    /// its NodeID string.
    /// </summary>
    [DataMember(Name="nodesResults", Order=11)]
    public global::com.ibm.team.repository.service.@internal.dto.NodeDiagnosticTestResultDTO[] NodesResults {
      get;
      set;
    }
    [DataMember(Name="nodeScopedTest", Order=12)]
    public bool NodeScopedTest {
      get;
      set;
    }
  }
}
