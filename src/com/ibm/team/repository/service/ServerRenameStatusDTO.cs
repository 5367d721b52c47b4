/*
 * Reports a server rename's progress: a result message, an int percentage, a ServerRenameState, a
 * name and two StatusCode members.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class ServerRenameStatusDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="resultMessage", Order=1)]
    public string ResultMessage {
      get;
      set;
    }
    /// <summary>
    /// No range is enforced on this percentage.
    /// </summary>
    [DataMember(Name="percentComplete", Order=2)]
    public int PercentComplete {
      get;
      set;
    }
    /// <summary>
    /// Result and ServerRenameResult share the StatusCode type but are separate members with
    /// separate wire names, so setting one leaves the other unchanged.
    /// </summary>
    [DataMember(Name="result", Order=3)]
    public global::com.ibm.team.repository.service.@internal.dto.StatusCode Result {
      get;
      set;
    }
    [DataMember(Name="state", Order=4)]
    public global::com.ibm.team.repository.service.@internal.dto.ServerRenameState State {
      get;
      set;
    }
    [DataMember(Name="name", Order=5)]
    public string Name {
      get;
      set;
    }
    [DataMember(Name="serverRenameResult", Order=6)]
    public global::com.ibm.team.repository.service.@internal.dto.StatusCode ServerRenameResult {
      get;
      set;
    }
  }
}
