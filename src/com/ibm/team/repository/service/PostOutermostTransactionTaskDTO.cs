/*
 * Reports a task's id, its TaskStates value and its stack trace text. Its wire names start with
 * capitals, and data-contract names are case-sensitive, so readers must match "TaskId", "State"
 * and "StackTrace" exactly.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class PostOutermostTransactionTaskDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="TaskId", Order=1)]
    public string TaskId {
      get;
      set;
    }
    [DataMember(Name="State", Order=2)]
    public global::com.ibm.team.repository.service.@internal.dto.TaskStates State {
      get;
      set;
    }
    [DataMember(Name="StackTrace", Order=3)]
    public string StackTrace {
      get;
      set;
    }
  }
}
