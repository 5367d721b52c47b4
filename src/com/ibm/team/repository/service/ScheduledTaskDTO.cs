/*
 * Reports a scheduled task: the same capitalized TaskId, State and StackTrace members as
 * PostOutermostTransactionTaskDTO, plus a long FixedDelay and the user id the task runs as.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class ScheduledTaskDTO : global::com.ibm.team.repository.dtos.Value {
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
    /// <summary>
    /// FixedDelay is a long with no unit stated here, and it is 0 when the member is absent from
    /// the input.
    /// </summary>
    [DataMember(Name="FixedDelay", Order=4)]
    public long FixedDelay {
      get;
      set;
    }
    [DataMember(Name="RunAsUserId", Order=5)]
    public string RunAsUserId {
      get;
      set;
    }
  }
}
